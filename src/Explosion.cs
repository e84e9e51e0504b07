/*
 * Applies a one-shot blast: it pushes nearby rigidbodies, damages character parts with linear
 * falloff, sets off nearby bomb crates and shakes the camera. Call SetDamager before Explode so
 * that damage and chained crates are credited to the right character.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particle;

    private CharacterInformation damager;

    public AudioSource source;
    public float radius;
    public float force;
    public float damage;
    public float screenShakeForce;

    void Start () {
    }

    public void SetDamager(CharacterInformation info, float damage)
    {
        damager = info;
        this.damage = damage;
    }

    public void Explode()
    {
        if (PersistenData.Sound)
        {
            source.Play();
        }

        // Detaching keeps the effect alive if its parent is destroyed. The object removes itself
        // after 5 s.
        transform.parent = null;
        Destroy(gameObject, 5);
        particle.Play();

        Collider[] cols = Physics.OverlapSphere(transform.position, radius);
        foreach (Collider col in cols)
        {
            Rigidbody rig = col.gameObject.GetComponent<Rigidbody>();
            if (rig != null)
            {
                // Heavier bodies get more push, scaled by mass / 500 and kept between 0.01 and 1.
                // A body of mass 100 gets 20% of the force, and one of mass 1000 gets all of it.
                float ratio = Mathf.Clamp(rig.mass / 500, .01f, 1);
                rig.AddExplosionForce(force * ratio, transform.position, radius, 1.0f, ForceMode.Impulse);
            }


            CharacterPart cp = col.gameObject.GetComponent<CharacterPart>();
            if (cp && damage > 0)
            {
                // Falloff is measured to the part's transform, not to its collider. With radius 5
                // at distance 2 the ratio is 0.6. Anything past the radius gets 0.
                float ratio = Mathf.Clamp01((radius - Vector3.Distance(transform.position, cp.transform.position)) / radius);
                float dam = damage * ratio;

                // Each overlapping part collider is damaged separately, so a character with
                // several parts in range is hit several times.
                cp.TakeDamage(dam, damager, Vector3.zero);
            }

            BombCrate bc = col.gameObject.GetComponent<BombCrate>();
            if(bc != null)
            {
                // Crates in range are blown with the same damager, which can chain explosions.
                bc.Blow(damager);
            }
        }

        CameraShakeController.Instance.AddShake(Vector3.up * screenShakeForce);
    }
}
