/*
 * Gives a normalized aim direction from this transform toward a movable target, which is placed
 * either from joystick input or at a world position.
 */
using UnityEngine;

public class AimHelper : MonoBehaviour {
    public Transform aimTarget;
    public Transform aimPosition;
    public float aimAccuracy;
    public Vector3 Value {
        get {
            return (aimTarget.position - transform.position).normalized;
        }
    }
    public void JoystickAim(Vector2 value) {
        // Joystick x maps to negative local z and y maps to local y, putting the target
        // aimAccuracy units away in the local YZ plane; zero input puts it at the local origin.
        aimTarget.localPosition = (new Vector3(0, value.y, -value.x)).normalized * aimAccuracy;
    }

    public void TargetAim(Vector3 targetPosition) {
        aimTarget.position = targetPosition;
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.white;
        Gizmos.DrawLine(transform.position, aimTarget.transform.position);
    }
}
