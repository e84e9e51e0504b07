/*
 * Moves a straight bullet in the plane where x is 0 and turns a collision into damage, a crate
 * blast or a hit effect. SetBullet must run right after spawning, because it sets the owner,
 * layer, direction and starting velocity that later steps use.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
    public Rigidbody body { get { return GetComponent<Rigidbody>(); } }
    public Vector3 moveDirection;
    public float speed = 100;

    public float damage;

    [SerializeField]
    protected CharacterInformation shooter;

    public ParticleSystem hitpar;

    public void SetBullet(float damage, CharacterInformation shooter)
    {
        // set weapon layer = shooter layer
        if (shooter != null)
            gameObject.layer = shooter.mainRig.gameObject.layer;

        this.shooter = shooter;

        // The spawn point and aim are flattened onto the x = 0 plane. For example, a forward of
        // (0.6, 0, 0.8) aims at (0, 0, 1) after LookAt.
        transform.position = new Vector3(0, transform.position.y, transform.position.z);
        Vector3 lookPoint = transform.position + transform.forward * 5;
        lookPoint.x = 0;

        transform.LookAt(lookPoint);

        
        this.damage = damage;
        // moveDirection is fixed here, so a later rotation of the transform does not change the
        // knockback direction.
        moveDirection = transform.forward;
        body.velocity = transform.forward * speed;
    }

    protected virtual void FixedUpdate()
    {
        // Setting velocity every physics step cancels gravity, drag and bounces, so the bullet
        // travels straight along its current forward.
        body.velocity = transform.forward * speed;
    }

    

    protected virtual void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.CompareTag("KillOnTouch"))
        {
            Destroy(gameObject);
            return;
        }
        // A hit on a weapon is ignored and the bullet survives, so guns do not stop shots.
        if (collision.rigidbody != null && collision.rigidbody.GetComponent<Weapon>() != null)
        {
            return;
        }
        float strength = 15;

        if (collision.rigidbody)
        {
            Rigidbody body = collision.rigidbody;

            CharacterPart part = body.GetComponent<CharacterPart>();
            BombCrate bCrate = body.GetComponent<BombCrate>();
            if (part != null)
            {
                Vector3 knockBacker = strength * moveDirection * 100;

                // call body take damge
                part.TakeDamage(damage, shooter, knockBacker);
            }
            else if(bCrate != null)
            {
                bCrate.Blow(shooter);
            }
            else if(hitpar != null)
            {
                // The effect is detached before the bullet is destroyed below so it can play out.
                // It is then removed after 1.1 s.
                hitpar.transform.parent = null;
                hitpar.Play();

                Destroy(hitpar.gameObject, 1.1f);
            }
        }
        else if (hitpar != null)
        {
            hitpar.transform.parent = null;
            hitpar.Play();

            Destroy(hitpar.gameObject, 1.1f);
        }

        // Apart from the two early returns above, any contact ends the bullet.
        Destroy(gameObject);
    }
}
