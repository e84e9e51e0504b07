// Stand-in for Unity's Component.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        /// <summary>
        /// Still answers after destruction; Unity throws MissingReferenceException.
        /// </summary>
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        internal override string GetName() => owner.name;
        internal override void SetName(string value) => owner.name = value;

        public bool CompareTag(string tag) => owner.CompareTag(tag);

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }
}
