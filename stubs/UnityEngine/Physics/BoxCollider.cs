// Stand-in for Unity's BoxCollider; its world box is the rotated, scaled box's axis-aligned bounds.
using System;

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            // The box is centred on the transform's position; Unity's BoxCollider adds a center
            // offset, which this stub lacks.
            Vector3 c = t.position;
            Vector3 s = t.lossyScale;
            Quaternion r = t.rotation;
            Vector3 ax = r * new Vector3(size.x * s.x * 0.5f, 0f, 0f);
            Vector3 ay = r * new Vector3(0f, size.y * s.y * 0.5f, 0f);
            Vector3 az = r * new Vector3(0f, 0f, size.z * s.z * 0.5f);
            Vector3 e = new Vector3(
                MathF.Abs(ax.x) + MathF.Abs(ay.x) + MathF.Abs(az.x),
                MathF.Abs(ax.y) + MathF.Abs(ay.y) + MathF.Abs(az.y),
                MathF.Abs(ax.z) + MathF.Abs(ay.z) + MathF.Abs(az.z));
            min = c - e;
            max = c + e;
        }
    }
}
