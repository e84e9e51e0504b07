/*
 * Shakes the camera physically. AddShake pushes its Rigidbody, and FixedUpdate applies a strong
 * torque that swings its forward axis back toward world right. A single instance is kept in
 * Instance; any later copy destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraShakeController : MonoBehaviour
{
    static CameraShakeController _instance;
    public static CameraShakeController Instance { get { return _instance; } }
    public MenuVisualEffectController menuVisualEffect;

    Rigidbody rig;
    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
    }
    private void Start()
    {
        rig = GetComponent<Rigidbody>();
        rig.maxAngularVelocity = 10000f;
    }
    private void FixedUpdate()
    {
        // In slowed time, velocity and spin lose 5% per physics step so shakes fade.
        if (Time.timeScale < 1)
        {
            rig.velocity = rig.velocity * 0.95f;
            rig.angularVelocity = rig.angularVelocity * 0.95f;
        }
        float angle = Vector3.Angle(transform.forward, Vector3.right);
        Vector3 axis = Vector3.Cross(transform.forward, Vector3.right);
        rig.AddTorque(axis * angle * 100000 * Time.fixedDeltaTime, ForceMode.Acceleration);
    }
    public void AddShake(Vector3 direction)
    {
        if (menuVisualEffect.visualObject.activeSelf)
        {
            return;
        }
        // Net scale is 0.05. Then x is dropped while the length is kept, so a purely x direction
        // gives no push.
        direction = direction * 0.01f;
        direction = direction * 5f;
        float m = direction.magnitude;
        direction.x = 0;
        direction = direction.normalized * m;
        // Above speed 0.1, the push is divided by ten times the speed; speed 0.5 gives a factor of
        // 0.2, so repeated shakes don't pile up.
        float magnitude = 1;
        if(rig.velocity.magnitude > 0)
        {
            if(rig.velocity.magnitude * 10 > 1)
            {
                magnitude = 1 / (rig.velocity.magnitude * 10);
            }
        }
        rig.AddForce(direction * magnitude * 100, ForceMode.VelocityChange);
    }
}
