// Stand-in for Unity's Object: names, Unity's null rule, Destroy, Instantiate and the Find functions.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        static bool IsAlive(Object o) => o is not null && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = IsAlive(a), aliveB = IsAlive(b);
            if (!aliveA || !aliveB) return aliveA == aliveB;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => IsAlive(o);

        /// <summary>
        /// Plain reference equality: unlike Unity's Equals, which follows the same null rule as ==,
        /// a destroyed object here does not equal null through Equals.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Engine.ScheduleDestroy(obj, t);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Engine.Clone(original, parent, false, default, default);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Engine.OfType(typeof(T)))
            {
                if (!c.destroyed && c.owner.activeInHierarchyFlag) return c as T;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (Component c in Engine.OfType(typeof(T)))
            {
                if (!c.destroyed && c.owner.activeInHierarchyFlag) found.Add(c as T);
            }
            return found.ToArray();
        }
    }
}
