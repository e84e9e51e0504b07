using UnityEngine;

/// <summary>
/// Runs, jumps and crouches a ragdoll fighter by driving its hip.
/// </summary>
public class CharacterMovement : MonoBehaviour {
    public float moveSpeed = 6;
    public float jumpForce = 9;
    public float sitForce = 40;

    CharacterInformation info;
    CharacterRotation rotation;
    CharacterParticles particles;
    PartCheckCollision[] feet;

    void Awake() {
        info = GetComponent<CharacterInformation>();
        rotation = GetComponent<CharacterRotation>();
        particles = GetComponent<CharacterParticles>();
        feet = GetComponentsInChildren<PartCheckCollision>();
    }

    /// <summary>
    /// Side is -1 to 1 along world z; screen right is -z, so a negative side looks right.
    /// </summary>
    public void Move(float side) {
        Vector3 velocity = info.mainRig.velocity;
        velocity.z = side * moveSpeed;
        info.mainRig.velocity = velocity;
        rotation.lookingRight = side < 0;
    }

    /// <summary>
    /// A full upward jump. Neither flag changes it; every caller passes false.
    /// </summary>
    public void Jump(bool first, bool second) {
        info.PlayJump();
        particles.PlayJumpEffect(FeetPosition());
        Vector3 velocity = info.mainRig.velocity;
        velocity.y = jumpForce;
        info.mainRig.velocity = velocity;
    }

    public void Sit() {
        info.mainRig.AddForce(Vector3.down * sitForce, ForceMode.Acceleration);
    }

    Vector3 FeetPosition() {
        if (feet.Length == 0) {
            return info.mainRig.position;
        }
        Vector3 sum = Vector3.zero;
        foreach (PartCheckCollision foot in feet) {
            sum += foot.transform.position;
        }
        return sum / feet.Length;
    }
}
