/*
 * A bouncing projectile: hitting a character part sets off its own explosion, and hitting a bomb
 * crate blows up the crate instead. Objects tagged KillOnTouch remove it without an explosion.
 */
using UnityEngine;

public class Grenade : Bullet
{
    [SerializeField]
    int bounceCount;

    [SerializeField]
    private Explosion explode;

    protected override void FixedUpdate()
    {
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("KillOnTouch"))
        {
            Destroy(gameObject);
            return;
        }
        // Every hit counts, but the count is only checked on surfaces without a rigidbody. With
        // bounceCount 2, the second such hit explodes.
        bounceCount--;

        if (collision.rigidbody)
        {
            Rigidbody body = collision.rigidbody;

            CharacterPart part = body.GetComponent<CharacterPart>();
            BombCrate bCrate = body.GetComponent<BombCrate>();
            if (part != null)
            {
                Boom();
            }
            else if (bCrate != null)
            {
                bCrate.Blow(shooter);
            }
        }
        else if (bounceCount <= 0)
        {
            Boom();
        }
    }

    void Boom()
    {
        // do explode
        explode.SetDamager(shooter, damage);
        explode.transform.parent = null;
        explode.Explode();

        Destroy(explode.gameObject, 4);
        Destroy(gameObject);
    }
}
