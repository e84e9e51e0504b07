// Stand-in for Unity's Joint: the base of the joint components.
namespace UnityEngine
{
    public class Joint : Component
    {
        public Vector3 anchor;
        public Rigidbody connectedBody;
    }
}
