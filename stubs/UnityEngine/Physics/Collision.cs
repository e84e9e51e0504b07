// Stand-in for Unity's Collision: what OnCollisionEnter/Stay/Exit receive about the other side.
namespace UnityEngine
{
    public class Collision
    {
        internal Collision(Collider collider, Rigidbody rigidbody, Vector3 relativeVelocity, ContactPoint contact)
        {
            this.collider = collider;
            this.rigidbody = rigidbody;
            this.relativeVelocity = relativeVelocity;
            contacts = new[] { contact };
        }

        /// <summary>
        /// Always the collider's object, unlike Unity, which gives the rigidbody's object when the
        /// collider has a rigidbody.
        /// </summary>
        public GameObject gameObject => collider.gameObject;
        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
    }
}
