// Stand-in for Unity's GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool activeSelfFlag = true;
        internal bool activeInHierarchyFlag = true;
        string objectName;

        public GameObject(string name)
        {
            objectName = name;
            Engine.objects.Add(this);
            Engine.Attach(this, new Transform());
        }

        // An empty object for Instantiate, which fills in its components.
        internal GameObject(GameObject original)
        {
            objectName = original.objectName;
            tag = original.tag;
            layer = original.layer;
            activeSelfFlag = original.activeSelfFlag;
            activeInHierarchyFlag = false;
            Engine.objects.Add(this);
        }

        internal override string GetName() => objectName;
        internal override void SetName(string value) => objectName = value;

        public Transform transform => transformComponent;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeInHierarchyFlag && !destroyed;

        /// <summary>
        /// Any string is compared here, unlike Unity, which reports an error for a tag that is not
        /// defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Engine.UpdateActivity(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Engine.Attach(this, c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            foreach (Transform child in transformComponent.children)
            {
                if (!child.owner.activeSelfFlag) continue;
                T found = child.owner.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            CollectInChildren(found);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found)
        {
            foreach (Component c in components)
            {
                if (c is T t) found.Add(t);
            }
            foreach (Transform child in transformComponent.children)
            {
                if (child.owner.activeSelfFlag) child.owner.CollectInChildren(found);
            }
        }

        /// <summary>
        /// Every object up the chain is searched, active or not, unlike Unity's
        /// GetComponentInParent, which by default skips inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transformComponent; t != null; t = t.parentTransform)
            {
                T found = t.owner.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, false, null);

        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, true, value);
    }
}
