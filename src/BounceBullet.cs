/*
 * Keeps a bouncing bullet flying at constant speed, letting physics reflect its direction while
 * each collision spends one bounce. The empty FixedUpdate stops the base class forcing velocity
 * back to its forward axis. Damage, knockback and crate handling follow the base class.
 */
using UnityEngine;

public class BounceBullet : Bullet
{
    [SerializeField]
    int bounceCount;

    protected override void FixedUpdate()
    {
    }

    private void LateUpdate()
    {
        // Physics has already reflected the velocity after a bounce, so this only restores the
        // magnitude; a velocity of (0, 3, 4) with speed 100 becomes (0, 60, 80).
        Vector3 vel = body.velocity;

        vel = vel.normalized * speed;

        body.velocity = vel;
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("KillOnTouch"))
        {
            Destroy(gameObject);
            return;
        }
        // Every non-killing contact spends a bounce, including walls, characters and crates.
        bounceCount--;
        // The last bounce destroys the bullet at the end of the frame, after a hit below lands.
        if (bounceCount <= 0)
            Destroy(gameObject);
        if (collision.rigidbody)
        {
            Rigidbody body = collision.rigidbody;

            CharacterPart part = body.GetComponent<CharacterPart>();
            BombCrate bCrate = body.GetComponent<BombCrate>();
            if (part != null)
            {
                int strength = 15;
                // The knockback is 1500 units along the bullet's transform forward.
                Vector3 knockBacker = strength * transform.forward * 100;

                // call body take damge
                part.TakeDamage(damage, shooter, knockBacker);
                // destroy bullet
                Destroy(gameObject);
            }
            else if (bCrate != null)
            {
                bCrate.Blow(shooter);
            }

        }
    }
}
