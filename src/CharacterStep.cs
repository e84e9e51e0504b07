/*
 * Drives a physics run cycle. While running and grounded within the last 0.1 s, it torques the
 * legs in opposite directions around the hip's right axis and pushes both arms forward. The torque
 * direction flips once the legs spread past legAngle and at least switchTime has passed, which
 * gives alternating strides. Starting and stopping also swap the knee twist springs between stiff
 * and loose.
 */
using UnityEngine;

public class CharacterStep : MonoBehaviour {
    [SerializeField]
    Rigidbody leftLeg, rightLeg, leftElbow, leftHand, rightElbow, rightHand;
    [SerializeField]
    CharacterJoint leftKnee, rightKnee;

    [SerializeField]
    float torque, force;

    [SerializeField]
    CharacterInformation info;

    [SerializeField]
    Transform hip;

    /// <summary>
    /// Seconds since the last stride switch.
    /// </summary>
    float counter;
    public float legAngle = 70;
    public float switchTime = 0.3f;
    [SerializeField]
    float side = 1;

    bool running;
    void Update () {
        // Death clears running, so the character stays still after revival until PlayRunAnimation
        // is called again.
        if (!info.isAlive) {
            running = false;
            return;
        }
        counter += Time.deltaTime;
        if (running && info.sinceGrounded < 0.1f) {
            // Multiplying by Time.deltaTime scales each push by frame length: torque 1000 at 0.02
            // s applies 20.
            leftLeg.AddTorque(hip.right * Time.deltaTime * side * torque, ForceMode.Acceleration);
            rightLeg.AddTorque(-hip.right * Time.deltaTime * side * torque, ForceMode.Acceleration);

            leftElbow.AddForce(hip.forward * Time.deltaTime * force, ForceMode.Acceleration);
            leftHand.AddForce(hip.forward * Time.deltaTime * force, ForceMode.Acceleration);
            rightElbow.AddForce(hip.forward * Time.deltaTime * force, ForceMode.Acceleration);
            rightHand.AddForce(hip.forward * Time.deltaTime * force, ForceMode.Acceleration);
        }

        // With legAngle 70 and switchTime 0.3, legs that are 75 degrees apart after 0.35 s flip
        // side and reset counter.
        if (Vector3.Angle(rightLeg.transform.up, leftLeg.transform.up) > legAngle && counter > switchTime && info.sinceGrounded < 0.1f && running) {
            side *= -1;
            counter = 0;
        }
    }

    public void PlayRunAnimation() {
        running = true;
        // While running, the knees get a stiffer, damped spring. Stopping sets spring 4 with no
        // damping.
        leftKnee.twistLimitSpring = new SoftJointLimitSpring() {
            spring = 40,
            damper = 5
        };
        rightKnee.twistLimitSpring = new SoftJointLimitSpring() {
            spring = 40,
            damper = 5
        };
    }

    public void StopRunAnimation() {
        running = false;
        leftKnee.twistLimitSpring = new SoftJointLimitSpring() {
            spring = 4,
            damper = 0
        };
        rightKnee.twistLimitSpring = new SoftJointLimitSpring() {
            spring = 4,
            damper = 0
        };
    }
}
