// Stand-in for Unity's Camera: state and the orthographic world-to-screen mapping.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.OfType(typeof(Camera)))
                {
                    var cam = (Camera)c;
                    if (cam.enabled && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera")) return cam;
                }
                return null;
            }
        }

        /// <summary>
        /// Always orthographic here; Unity uses a perspective projection when the camera is not
        /// orthographic.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Rect r = rect;
            float pixelWidth = Screen.width * r.width, pixelHeight = Screen.height * r.height;
            float halfHeight = orthographicSize;
            float halfWidth = pixelHeight > 0f ? halfHeight * pixelWidth / pixelHeight : 0f;
            float x = r.x * Screen.width + (halfWidth > 0f ? (0.5f + d.x / (2f * halfWidth)) * pixelWidth : 0f);
            float y = r.y * Screen.height + (halfHeight > 0f ? (0.5f + d.y / (2f * halfHeight)) * pixelHeight : 0f);
            return new Vector3(x, y, d.z);
        }
    }
}
