// Stand-in for Unity's ForceMode: how AddForce and AddTorque read their vector.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange,
    }
}
