// Stand-ins for Unity's renderers: state only, nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        /// <summary>
        /// Always null and cannot be set, unlike Unity, where it gives the renderer's material.
        /// </summary>
        public Material sharedMaterial { get; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            set => System.Array.Resize(ref positions, value < 0 ? 0 : value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }
}
