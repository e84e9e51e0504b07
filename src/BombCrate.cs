/*
 * Explodes the crate either when Blow is called or, with auto set, once explodeAfter counts down
 * to zero. Start sets damage to 75 and passes it, with a radius of 6, to the child Explosion.
 */
using UnityEngine;

public class BombCrate : MonoBehaviour
{
    private Explosion explode;
    public float damage;

    public bool auto;
    public float explodeAfter;

    void Start()
    {
        damage = 75;
        explode = GetComponentInChildren<Explosion>();
        explode.radius = 6;
        explode.damage = damage;
    }

    void Update()
    {
        if(auto)
        {
            explodeAfter -= Time.deltaTime;
            if (explodeAfter <= 0)
                Blow(null);
        }
    }

    public void Blow(CharacterInformation shooter)
    {
        GetComponent<Collider>().enabled = false;
        // do explode
        if (explode != null)
        {
            explode.SetDamager(shooter, damage);
            // Detaching lets the explosion outlive the crate destroyed below.
            explode.transform.parent = null;
            explode.Explode();

            Destroy(explode.gameObject, 4);
        }

        Destroy(gameObject);
    }
}
