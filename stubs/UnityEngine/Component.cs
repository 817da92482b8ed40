// Stand-in for UnityEngine.Component: what is attached to a GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [System.NonSerialized] internal GameObject owner;

        /// <summary>
        /// This still answers after the component is destroyed, where Unity throws a
        /// MissingReferenceException.
        /// </summary>
        public GameObject gameObject => owner;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public Transform transform => owner.transform;

        public string tag
        {
            get => owner.tag;
            set => owner.tag = value;
        }

        public T GetComponent<T>() => owner.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);

        public T[] GetComponents<T>() => owner.GetComponents<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        public bool CompareTag(string tag) => owner.CompareTag(tag);

        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
    }
}
