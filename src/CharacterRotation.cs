/*
 * Turns the hip about the world up axis so that the character faces +Z when lookingRight and -Z
 * otherwise.
 */
using UnityEngine;

public class CharacterRotation : MonoBehaviour
{
    public bool lookingRight;

    Vector3 targetPosition = Vector3.zero;

    public float rotationForce;

    [SerializeField]
    Rigidbody hip;

    // Update is called once per frame
    void Update()
    {
        if (lookingRight)
        {
            targetPosition = hip.position + Vector3.forward * 10;
        }
        else
        {
            targetPosition = hip.position - Vector3.forward * 10;
        }

        // The target's local x is its sideways offset from the hip. A target to the hip's right
        // gives a positive offset, and the negated torque turns the hip toward it until the offset
        // reaches zero.
        float offset = hip.transform.InverseTransformPoint(targetPosition).x;

        hip.AddTorque(Vector3.up * Time.deltaTime * rotationForce * -offset, ForceMode.VelocityChange);
    }
}
