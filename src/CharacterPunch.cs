/*
 * Turns a limb collision into damage while that limb's punch coroutine is active. Hitting
 * something without a rigidbody ends the punch early, and hitting a CharacterPart deals fixed
 * damage with an aim-directed push.
 */
using UnityEngine;

public class CharacterPunch : MonoBehaviour
{
    public AimHelper aimHelper;
    public float forceMultiplier = 1;
    
    CharacterFighting fighting;
    CharacterInformation info;

    public bool isSetPunch = false;
    void Awake()
	{
        fighting = GetComponentInParent<CharacterFighting>();
        info = GetComponentInParent<CharacterInformation>();
	}

    private void OnCollisionEnter(Collision collision)
    {
        Vector3 relVelocity = collision.relativeVelocity;
        // Ignores contacts slower than 5 units/s relative speed.
        if (relVelocity.magnitude < 5) return;
        // Here && binds tighter than ||. The hit is dropped if more than 0.2 s have passed since
        // the punch began with punchTime under 1, if punchTime is over 1 and the swing has not
        // started, or if this limb is not the one punching.
        if (fighting.sincePunch > 0.2f && fighting.punchTime < 1 || fighting.punchTime > 1 && !fighting.isSwinging || !isSetPunch) return;

        if (!collision.rigidbody)
        {
            // Hitting static geometry stops the swing and restarts the cooldown.
            fighting.stopHit = true;
            fighting.sincePunch = 0;
            return;
        }

        if (!info.isAlive) return;


        float damage = 15;

        Rigidbody rig = collision.rigidbody;

        CharacterPart part = rig.GetComponent<CharacterPart>();
        // Equals 1125 × forceMultiplier × aim vector. With multiplier 1 and a unit aim, the
        // impulse is 1125.
        Vector3 force = damage * forceMultiplier * aimHelper.Value * 75;
        if (part != null)
        {
            part.TakeDamage(damage, info, force);
        }

    }
}
