// Stand-in for UnityEngine.Object: the base of every engine object, with Unity's fake null (a
// destroyed object compares equal to null and tests false), Instantiate, Destroy and the finds.
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        public virtual string name { get; set; } = "";

        private bool IsAlive => !destroyed;

        public static implicit operator bool(Object exists) => (object)exists != null && exists.IsAlive;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || !a.IsAlive;
            bool bNull = (object)b == null || !b.IsAlive;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive;

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Copies the object and its whole hierarchy as Unity's serializer does; the copy is a
        /// root at the given position and rotation.</summary>
        /// <summary>A copy where the original stands, as a root.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var copy = (T)Engine.Clone(original, out GameObject copyRoot);
            Engine.Activate(copyRoot);
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Instantiate(original, position, rotation, null);

        /// <summary>The same, as a child of parent.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = (T)Engine.Clone(original, out GameObject copyRoot);
            copyRoot.transform.SetParent(parent, false);
            copyRoot.transform.SetPositionAndRotation(position, rotation);
            Engine.Activate(copyRoot);
            return copy;
        }

        /// <summary>A copy as a child of parent, its local pose that of the original.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copy = (T)Engine.Clone(original, out GameObject copyRoot);
            copyRoot.transform.SetParent(parent, false);
            Engine.Activate(copyRoot);
            return copy;
        }

        /// <summary>Destroys the object at the end of the frame, or after t seconds.</summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.ScheduleDestroy(obj, t);

        /// <summary>Keeps the object's root through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target is Component component ? component.gameObject : target as GameObject;
            if (gameObject != null) gameObject.transform.root.gameObject.keepOnLoad = true;
        }

        /// <summary>Destroys the object at once, not at the end of the frame.</summary>
        public static void DestroyImmediate(Object obj) => Engine.DestroyImmediate(obj);

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object =>
            Engine.LiveComponents(includeInactive).OfType<T>().FirstOrDefault();

        public static Object FindObjectOfType(Type type) => Engine.LiveComponents(false).FirstOrDefault(type.IsInstanceOfType);

        /// <summary>The live components of type T, or the live objects when T is GameObject.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
            typeof(T) == typeof(GameObject)
                ? Engine.LiveComponents(includeInactive).OfType<Transform>().Select(t => t.gameObject).OfType<T>().ToArray()
                : Engine.LiveComponents(includeInactive).OfType<T>().ToArray();
    }
}
