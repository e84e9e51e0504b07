// Stand-in for Unity's LayerMask; the only name looked up is layer 0's, "Default".
namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int value) => new LayerMask { mask = value };

        public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : -1;

        public static string LayerToName(int layer) => layer == 0 ? "Default" : "";
    }
}
