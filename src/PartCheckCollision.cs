using UnityEngine;

/// <summary>
/// On each foot: reports standing on level geometry, and walls touched, to the fighter.
/// </summary>
public class PartCheckCollision : MonoBehaviour {
    public bool isGrounded;
    public Vector3 collisionPosition;

    CharacterInformation info;

    void Awake() {
        info = GetComponentInParent<CharacterInformation>();
    }

    void OnCollisionEnter(Collision collision) {
        CheckContact(collision);
    }

    void OnCollisionStay(Collision collision) {
        CheckContact(collision);
    }

    void OnCollisionExit(Collision collision) {
        isGrounded = false;
    }

    /// <summary>
    /// Only level geometry (no Rigidbody) counts: an upward normal is ground, a sideways one a wall.
    /// </summary>
    void CheckContact(Collision collision) {
        if (collision.rigidbody != null) {
            return;
        }
        ContactPoint contact = collision.contacts[0];
        if (contact.normal.y > 0.5f) {
            isGrounded = true;
            collisionPosition = contact.point;
        } else if (Mathf.Abs(contact.normal.y) < 0.5f) {
            info.wallNormal = contact.normal;
            info.sinceWall = 0;
        }
    }
}
