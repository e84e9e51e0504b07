// Stand-in for Unity's Rigidbody: a body that Physics.Step moves.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;

        // A limb's pose under its parent, taken the first time it is stepped; fields, so a copy keeps it.
        internal bool hasRest;
        internal Vector3 restLocalPosition;
        internal Quaternion restLocalRotation;

        public Vector3 position
        {
            get => transform.position;
        }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += Change(force, mode);
        }

        // The stand-in's inertia is the mass about every axis.
        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (!isKinematic) angularVelocity += Change(torque, mode);
        }

        // Pushes away from the centre (moved down by upwardsModifier), fading to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
            float upwardsModifier, ForceMode mode)
        {
            Vector3 p = position;
            float distance = Vector3.Distance(p, explosionPosition);
            if (explosionRadius > 0f && distance >= explosionRadius) return;
            float fade = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 dir = p - (explosionPosition - Vector3.up * upwardsModifier);
            dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
            AddForce(dir * explosionForce * fade, mode);
        }

        Vector3 Change(Vector3 v, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.fixedDeltaTime / m);
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / m;
                default: return v;
            }
        }
    }
}
