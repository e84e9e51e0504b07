// Stand-in for Unity's ConfigurableJointMotion.
namespace UnityEngine
{
    public enum ConfigurableJointMotion
    {
        Locked,
        Free,
    }
}
