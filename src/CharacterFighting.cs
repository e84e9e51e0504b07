/*
 * Drives a ragdoll character's combat: holding, picking up and dropping a weapon, and punching
 * when empty-handed. The weapon field is the central state. Its presence (hasWeapon) decides
 * whether Update steers the weapon with forces and whether Attack shoots or punches. Each
 * CharacterPunch on the limbs reads and writes sincePunch, stopHit and isSwinging while a punch
 * coroutine runs. A second PickupWeapon while armed is ignored unless forcePick drops the current
 * weapon first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterFighting : MonoBehaviour
{
    public AimHelper aimHelper;

    private Weapon weapon;
    public bool hasWeapon => weapon != null;

    ConfigurableJoint holdWeaponJoint;

    [SerializeField]
    Rigidbody leftHand;
    [SerializeField]
    Rigidbody rightHand;
    [SerializeField]
    Rigidbody leftKnee;
    [SerializeField]
    Rigidbody rightKnee;
    [SerializeField]
    Rigidbody rightElbow;
    [SerializeField]
    Rigidbody torso;
    [SerializeField]
    Rigidbody rightArm;
    CharacterPunch leftHandPunch;
    CharacterPunch rightHandPunch;
    CharacterPunch leftKneePunch;

    public Transform holdPosition;

    [SerializeField]
    CharacterInformation info;

    public float sincePunch = 0;
    float punchCD;

    [HideInInspector]
    public float counter = 0;
    public bool stopHit = false;
    public bool isSwinging = false;
    public float punchForce;
    public float punchTime;
    public AnimationCurve punchCurve;

    public float rotationHoldForce = 500;
    public float positionHoldForce = 100;

    bool hitLeft = false;
    CharacterRotation rotation;

    public System.Action<bool> OnWeaponChange;
    void Awake()
	{
        leftHandPunch = leftHand.gameObject.GetComponent<CharacterPunch>();
        rightHandPunch = rightHand.gameObject.GetComponent<CharacterPunch>();
        leftKneePunch = leftKnee.gameObject.GetComponent<CharacterPunch>();
        rotation = GetComponent<CharacterRotation>();
    }

	// Update is called once per frame
	void Update()
	{
        if (hasWeapon)
        {
            // Mathf.Sign returns 1 for zero, so z is ±1. If aimTarget's local z is -3, the weapon
            // is held half a unit behind aimPosition along the character's forward axis.
            float z = Mathf.Sign(aimHelper.aimTarget.localPosition.z);
            HoldWeaponPosition(weapon.body, aimHelper.aimPosition.position + transform.forward * z * 0.5f, positionHoldForce);
            HoldWeaponRotation(weapon.body, aimHelper.Value, rotationHoldForce);
        }

        counter += Time.deltaTime;
        sincePunch += Time.deltaTime;
        punchCD += Time.deltaTime;
    }

    /// <summary>
    /// Acts as a spring with no damping term: the velocity change is proportional to the remaining
    /// gap. A gap of 0.2 with force 100 and a 0.02 s frame adds 0.4 units/s.
    /// </summary>
    void HoldWeaponPosition(Rigidbody rig, Vector3 position, float force)
    {
        Vector3 gap = position - rig.position;

        rig.AddForce(gap * force * Time.deltaTime, ForceMode.VelocityChange);
    }

    void HoldWeaponRotation(Rigidbody rig, Vector3 aimDir, float force)
    {
        // Turns the weapon's local right axis toward aimDir about the cross-product axis, scaled
        // by the angle in degrees (0–180). At exactly 180° the cross product is zero, so no torque
        // is applied.
        float angle = Vector3.Angle(rig.transform.right, aimDir);
        Vector3 cross = Vector3.Cross(rig.transform.right, aimDir);

        rig.AddTorque(cross * angle * force * Time.deltaTime, ForceMode.VelocityChange);
    }

    public void PickupWeapon(Weapon weapon, bool forcePick)
    {
        if (hasWeapon)
            if (forcePick) DropWeapon();
            else return;

        if(this.info == Game.instance.playerController.info)
        {
            Game.instance.dailyMission.AddMissionProgress(MissionType.PickUpWeapon, 1);
        }

        // Undoes the 1.25 scale that DropWeapon applies.
        weapon.transform.localScale = Vector3.one;

        weapon.body.angularDrag = 20;



        info.PlayPickup();

        this.weapon = weapon;
        this.weapon.owner = info;

        // The weapon is moved to holdPosition before AttachHand, because the joint anchor is
        // computed from the weapon's position at that moment.
        weapon.transform.position = holdPosition.position;

        // Moves the weapon's colliders onto the holder's torso layer while it is carried.
        SetWeaponLayer(torso.gameObject.layer, weapon);

        holdWeaponJoint = AttachHand(rightHand, this.weapon.body);

        // Keeps CharacterStayInDimension from snapping the held weapon back onto the plane each
        // frame. DropWeapon turns it back on.
        weapon.GetComponent<CharacterStayInDimension>().enabled = false;

        OnWeaponChange?.Invoke(true);
    }

    ConfigurableJoint AttachHand(Rigidbody startRig, Rigidbody endRig)
    {
        ConfigurableJoint joint = startRig.gameObject.AddComponent<ConfigurableJoint>();
        joint.angularXMotion = ConfigurableJointMotion.Free;
        joint.angularYMotion = ConfigurableJointMotion.Free;
        joint.angularZMotion = ConfigurableJointMotion.Free;

        joint.xMotion = ConfigurableJointMotion.Locked;
        joint.yMotion = ConfigurableJointMotion.Locked;
        joint.zMotion = ConfigurableJointMotion.Locked;
        joint.projectionMode = JointProjectionMode.PositionAndRotation;
        // Places the anchor at the weapon's current position in the hand's local space. Because
        // linear motion is locked and angular motion is free, the weapon stays at that offset but
        // can pivot, and HoldWeaponRotation steers its orientation.
        joint.anchor = startRig.transform.InverseTransformPoint(endRig.transform.position);
        joint.connectedBody = endRig;

        return joint;
    }

    public void DropWeapon()
    {
        if(hasWeapon)
        {
            weapon.owner = null;


            weapon.body.AddForce(Vector3.up * 10);
            weapon.body.AddTorque(Vector3.up * 1000);

            weapon.GetComponent<CharacterStayInDimension>().enabled = true;

            // After three seconds the colliders go back to layer 0, unless another character has
            // picked the weapon up in the meantime.
            StartCoroutine(FalseIgnorer(3, weapon));

            // The forces below are applied in the same call, after the joint is destroyed, so they
            // act on the freed weapon.
            if (holdWeaponJoint != null)
                Destroy(holdWeaponJoint);



            weapon.body.AddForce(Vector3.up * 50, ForceMode.Impulse);
            weapon.body.AddTorque(Vector3.right * 1000000, ForceMode.VelocityChange);
            weapon.body.angularDrag = 0;
            weapon.transform.localScale = Vector3.one * 1.25f;
            this.weapon = null;

            OnWeaponChange?.Invoke(false);
        }
    }

    IEnumerator FalseIgnorer(float delay, Weapon w)
	{
        yield return new WaitForSeconds(delay);

        // Going through the name and back resolves to layer 0. A weapon picked up again in the
        // meantime keeps its holder's layer.
        if (w.owner == null)
            SetWeaponLayer(LayerMask.NameToLayer(LayerMask.LayerToName(0)), w);
    }

    /// <summary>
    /// The LayerMask argument is converted implicitly to the int layer index that gameObject.layer
    /// expects. A null weapon is ignored.
    /// </summary>
    void SetWeaponLayer(LayerMask layer, Weapon w)
    {
        if (w == null) return;
        Collider[] cols = w.cols;
        foreach(var c in cols)
        {
            c.gameObject.layer = layer;
        }
    }

    public void Attack()
    {
        bool hasAttacked = false;
        if (!hasWeapon)
        {
            hasAttacked = DoPunch();
        }
        else
        {
            hasAttacked = DoShoot();
        }
        // Shakes the camera opposite the aim direction, and only when a punch started or Shoot
        // reported success.
        if(hasAttacked)
            CameraShakeController.Instance.AddShake(-(aimHelper.aimTarget.position - aimHelper.aimPosition.position).normalized);
    }

    bool DoPunch()
    {
        // Sets a 0.5 s cooldown. The punch coroutine resets sincePunch to zero as it begins.
        if (sincePunch < 0.5f) return false;

        // A character counts as airborne when it has been off the ground for more than 0.3 s or
        // jumped less than 0.4 s ago. Airborne characters strike with the left knee at multiplier
        // 3. Grounded characters alternate hands at multiplier 1.5, and hitLeft flips only on hand
        // punches.
        if (info.sinceGrounded > 0.3f || info.sinceJumped < 0.4f)
        {
            StartCoroutine(DoPunch(leftKnee, 3f, punchTime, punchCurve, leftKneePunch));
        }
        
        else
        {
            if (hitLeft)
            {
                StartCoroutine(DoPunch(leftHand, 1.5f, punchTime, punchCurve, leftHandPunch));
                
            }
            else
            {
                StartCoroutine(DoPunch(rightHand, 1.5f, punchTime, punchCurve, rightHandPunch));
                
            }

            hitLeft = !hitLeft;
        }

        return true;
    }

    /// <summary>
    /// Runs once per physics step while time goes from 0 to 1 over timeToPunch seconds. For
    /// example, with fixedDeltaTime 0.02 and timeToPunch 0.25, each step adds 0.08, giving about 13
    /// steps. The loop ends early if the character dies or a CharacterPunch sets stopHit.
    /// </summary>
    IEnumerator DoPunch(Rigidbody rig, float multiplier, float timeToPunch, AnimationCurve curve, CharacterPunch punchPart)
    {
        sincePunch = 0;

        float time = 0;

        punchPart.isSetPunch = true;

        bool wait = false;
        info.GetComponent<CharacterParticles>().PlayPunchEffect(rig.transform.position, aimHelper.aimTarget.position);
        info.PlaySwing();
        while (time < 1 && info.isAlive && !stopHit)
        {
            // isSwinging becomes true at the first step where the curve is positive and stays true
            // until the loop ends.
            if(curve.Evaluate(time) > 0 && !wait)
            {
                wait = true;
                isSwinging = true;
            }
            // The curve is sampled after time is advanced, so the value at t=0 only gates
            // isSwinging and never drives any force.
            time += Time.fixedDeltaTime / timeToPunch;

            Vector3 dir = aimHelper.Value.normalized;

            rig.AddForce(dir * Time.fixedDeltaTime * multiplier * punchForce * curve.Evaluate(time), ForceMode.VelocityChange);
            // The torso receives 3% of the limb's push, so the body follows the strike.
            torso.AddForce(dir * Time.fixedDeltaTime * multiplier * punchForce * 0.03f * curve.Evaluate(time), ForceMode.VelocityChange);
            
            // Damps the limb by 10% per step to keep the curve-driven push from accumulating.
            rig.velocity *= 0.9f;

            yield return new WaitForFixedUpdate();
        }

        // Clears the flags on any exit, including early ones, so the next punch starts fresh.
        stopHit = false;
        isSwinging = false;

        punchPart.isSetPunch = false;
    }

    bool DoShoot()
    {
        return weapon.Shoot(aimHelper.aimTarget.position);
    }
}
