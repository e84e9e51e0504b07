// Stand-in for Unity's SphereCollider; its world box bounds the scaled sphere.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            float r = radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
            // Always centred on the transform; Unity's SphereCollider also applies its center
            // offset, which this stub lacks.
            Vector3 c = t.position;
            Vector3 e = new Vector3(r, r, r);
            min = c - e;
            max = c + e;
        }
    }
}
