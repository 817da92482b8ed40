// Stand-in for UnityEngine.GameObject: active state, tag, layer and components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's FindGameObjectWithTag throws for a tag that is not defined and its Find reads a '/'
    /// in the name as a path through the hierarchy; here a tag only has to match, and a name must
    /// equal the whole string. Unity's SendMessage logs an error by default when no script has the
    /// method, but here nothing is logged.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        internal bool keepOnLoad;
        private bool activeSelfState = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false)
        {
            Engine.Register(this);
        }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            isPrefab = prefab;
            AttachNew(typeof(Transform));
        }

        public Transform transform { get; internal set; }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf => activeSelfState;

        /// <summary>Active itself and under active parents; a prefab asset never is.</summary>
        public bool activeInHierarchy =>
            !isPrefab && !destroyed && activeSelfState && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            if (activeSelfState == value) return;
            activeSelfState = value;
            Engine.SyncHierarchy(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Calls the method on every script of the object, as a message.</summary>
        public void SendMessage(string methodName, object value) => Engine.SendToObject(this, methodName, value);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(require.m_Type) == null) AddComponent(require.m_Type);
            Component component = AttachNew(type);
            if (component is MonoBehaviour behaviour) Engine.Added(behaviour);
            return component;
        }

        /// <summary>Creates and attaches a component without sending it any message.</summary>
        internal Component AttachNew(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            if (component is MonoBehaviour behaviour) Engine.EmptyStrings(behaviour);
            if (component is Transform newTransform)
            {
                Transform old = transform;
                transform = newTransform;
                if (old != null)
                {
                    newTransform.Replace(old);
                    components.Remove(old);
                    old.destroyed = true;
                }
                components.Insert(0, component);
            }
            else
            {
                components.Add(component);
            }
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject gameObject, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return;
            found.AddRange(gameObject.components.OfType<T>());
            foreach (Transform child in gameObject.transform) Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>The first active object with the tag.</summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.LiveComponents(false).OfType<Transform>().Select(t => t.gameObject).FirstOrDefault(o => o.CompareTag(tag));

        /// <summary>The active objects with the tag.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.LiveComponents(false).OfType<Transform>().Select(t => t.gameObject).Where(o => o.CompareTag(tag)).ToArray();

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name) =>
            Engine.LiveComponents(false).OfType<Transform>().Select(t => t.gameObject).FirstOrDefault(o => o.name == name);

        public T GetComponentInParent<T>()
        {
            for (Transform current = transform; current != null; current = current.parent)
                if (current.gameObject.TryGetComponent(out T component)) return component;
            return default;
        }
    }
}
