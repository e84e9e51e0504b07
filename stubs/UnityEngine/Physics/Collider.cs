// Stand-in for Unity's Collider: an axis-aligned world box that Physics tests for contacts.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public PhysicMaterial material;

        // The nearest Rigidbody on this object or above it.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual void GetBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }
    }
}
