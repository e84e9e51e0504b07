// Stand-in for Unity's JointProjectionMode (kept, not acted on).
namespace UnityEngine
{
    public enum JointProjectionMode
    {
        PositionAndRotation,
    }
}
