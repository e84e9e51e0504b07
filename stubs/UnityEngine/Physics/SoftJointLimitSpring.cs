// Stand-in for Unity's SoftJointLimitSpring.
namespace UnityEngine
{
    public struct SoftJointLimitSpring
    {
        public float spring { get; set; }
        public float damper { get; set; }
    }
}
