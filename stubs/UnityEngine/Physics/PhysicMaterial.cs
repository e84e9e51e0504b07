// Stand-in for Unity's PhysicMaterial: only bounciness (averaged with the other side's, as Unity's default).
namespace UnityEngine
{
    public class PhysicMaterial
    {
        public float bounciness;
    }
}
