/*
 * Handles each body part's collisions and routes damage from that part to the parent
 * CharacterHealth. A kill-zone touch deals lethal damage and plays the fall-out effect, oriented
 * by the zone's name. Touching an unowned weapon while empty-handed picks it up. TakeDamage passes
 * the isHead flag through as the headshot flag and pushes the part.
 */
using UnityEngine;

public class CharacterPart : MonoBehaviour
{
    public float multiplier = 1;
    public float physicsMultiplier = 1;
    public float weakness = 1;


    public float gunHp = 1;

    float maxHp;
    float currentGunHp;

    CharacterFighting fighting;
    Rigidbody rig;

    Vector3 lastVelocity;

    public bool isGun;

    public CharacterPart[] parts;

    CharacterHealth health;

    [SerializeField]
    bool isHead;

    // Start is called before the first frame update
    void Start()
    {
        fighting = GetComponentInParent<CharacterFighting>();
        health = GetComponentInParent<CharacterHealth>();
        rig = GetComponent<Rigidbody>();

        // Raises the angular velocity limit to 30 rad/s so limbs can spin fast under punch and
        // hold torques.
        rig.maxAngularVelocity = 30;
    }

    private void OnEnable()
    {
        currentGunHp = gunHp;
    }

    void LateUpdate()
	{
        lastVelocity = rig.velocity;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!health.GetComponent<CharacterInformation>().isAlive) return;

        if (collision.gameObject.CompareTag("KillOnTouch"))
        {
            // 1000 is above the 500 threshold, so the 0.1 s damage gap in CharacterHealth does not
            // block it. Zones not named Left, Right, Top or Bottom deal damage without an effect.
            health.TakeDamage(1000, null, false);

            Vector3 contactPoint = collision.contacts[0].point;
            if(collision.gameObject.name.Equals("Left"))
            {
                health.GetComponent<CharacterParticles>().PlayFalloutEffect(contactPoint, new Vector3(180, 0, 0));
            }
            else if (collision.gameObject.name.Equals("Right"))
            {
                health.GetComponent<CharacterParticles>().PlayFalloutEffect(contactPoint, new Vector3(0, 0, 0));
            }
            else if (collision.gameObject.name.Equals("Top"))
            {
                health.GetComponent<CharacterParticles>().PlayFalloutEffect(contactPoint, new Vector3(90, 0, 0));
            }
            else if (collision.gameObject.name.Equals("Bottom"))
            {
                health.GetComponent<CharacterParticles>().PlayFalloutEffect(contactPoint, new Vector3(-90, 0, 0));
            }

            return;
        }
        if(collision.rigidbody != null)
        {
            Weapon w = collision.rigidbody.gameObject.GetComponent<Weapon>();
            // Only an unowned weapon is taken, and forcePick is false, so an armed character keeps
            // its current weapon.
            if(w != null && !fighting.hasWeapon && !w.owner)
            {
                fighting.PickupWeapon(w, false);
            }
        }
    }

    public void TakeDamage(float damage, CharacterInformation info, Vector3 force)
    {
        health.TakeDamage(damage, info, isHead);
        // The impulse and the particle effect happen even when CharacterHealth rejects the damage.
        rig.AddForce(force, ForceMode.Impulse);

        health.GetComponent<CharacterParticles>().PlayTakeDamageEffect(transform.position, force);
    }
}
