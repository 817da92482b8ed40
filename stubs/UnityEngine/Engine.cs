// Host side of the Unity stand-in; Unity has no such class. It plays the engine's part: it keeps the
// live objects, sends the scripts' messages in Unity's order, runs coroutines and invokes, copies
// objects as Unity's serializer does and destroys them at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Each message goes to the behaviours in the order they were added to the list; nothing here
    /// stands for Unity's script execution order settings, which can put one script ahead of
    /// another.
    /// </summary>
    public static class Engine
    {
        private static readonly List<GameObject> liveObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, double due, int frame)> invokes =
            new List<(MonoBehaviour, string, double, int)>();
        private static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // ---------------------------------------------------------------- host calls

        /// <summary>One frame: Start, the fixed steps due (FixedUpdate, physics and its messages),
        /// Update, invokes and coroutines, LateUpdate, visibility, end-of-frame coroutines, deferred
        /// destroys and scene loads.</summary>
        public static void Step(float deltaTime = 0.02f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.unscaledTime += deltaTime;
            Time.frameDeltaTime = deltaTime * Time.timeScale;
            Time.timeNow += Time.frameDeltaTime;

            RunStarts();
            // Unity limits the fixed steps of one frame through Time.maximumDeltaTime, but this
            // loop runs every fixed step that is due, however long the frame was.
            while (Time.fixedTimeNow + Time.fixedDeltaTime <= Time.timeNow + 1e-6)
            {
                Time.fixedTimeNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    SendAll("FixedUpdate");
                    Physics2D.Simulate(Time.fixedDeltaTime);
                    ResumeCoroutines(typeof(WaitForFixedUpdate));
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            RunStarts();
            SendAll("Update");
            RunInvokes();
            ResumeCoroutines(null);
            SendAll("LateUpdate");
            Renderer.UpdateVisibility();
            ResumeCoroutines(typeof(WaitForEndOfFrame));
            RunDestroys();
            if (SceneManagement.SceneManager.LoadPending()) RunDestroys();
        }

        /// <summary>Steps frames of 0.02 s until that much time has passed.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / 0.02f - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>A GameObject outside any scene, as a prefab asset is: it gets no messages, no find
        /// finds it, and Instantiate makes live copies of it.</summary>
        public static GameObject NewPrefab(string name) => new GameObject(name, true);

        /// <summary>Destroys every object (with OnDisable and OnDestroy) and resets the clock.</summary>
        public static void Reset()
        {
            // Objects made by the OnDisable and OnDestroy of those destroyed go in the next pass.
            for (int pass = 0; pass < 10 && liveObjects.Count > 0; pass++)
                foreach (GameObject gameObject in liveObjects.Where(o => o.transform.parent == null).ToList())
                    DestroyNow(gameObject);
            liveObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Physics2D.Reset();
            Input.Reset();
        }

        // ---------------------------------------------------------------- objects

        internal static void Register(GameObject gameObject) => liveObjects.Add(gameObject);

        internal static void Added(MonoBehaviour behaviour)
        {
            if (behaviour.owner.isPrefab) return;
            behaviours.Add(behaviour);
            Sync(behaviour);
        }

        internal static IEnumerable<Component> LiveComponents(bool includeInactive) =>
            liveObjects.ToList().Where(o => includeInactive ? !o.destroyed : o.activeInHierarchy).SelectMany(o => o.components.ToList());

        /// <summary>Brings a behaviour's Awake, OnEnable and OnDisable in line with its state.</summary>
        internal static void Sync(MonoBehaviour behaviour)
        {
            if (behaviour.destroyed || behaviour.owner.isPrefab) return;
            if (behaviour.owner.activeInHierarchy && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            bool shouldEnable = !behaviour.destroyed && behaviour.awoken && behaviour.isActiveAndEnabled;
            if (shouldEnable && !behaviour.enableSent)
            {
                behaviour.enableSent = true;
                Send(behaviour, "OnEnable");
            }
            else if (!shouldEnable && behaviour.enableSent)
            {
                behaviour.enableSent = false;
                Send(behaviour, "OnDisable");
            }
            if (!behaviour.owner.activeInHierarchy) StopAllCoroutines(behaviour);
        }

        internal static void SyncHierarchy(GameObject gameObject)
        {
            if (gameObject.isPrefab) return;
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) Sync(behaviour);
        }

        /// <summary>Destroys every object that DontDestroyOnLoad doesn't keep, as a scene load does.</summary>
        internal static void DestroyScene()
        {
            foreach (GameObject gameObject in liveObjects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
                DestroyNow(gameObject);
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target != null) destroys.Add((target, Time.timeNow + delay));
        }

        private static void RunDestroys()
        {
            foreach (var pending in destroys.Where(d => d.due <= Time.timeNow + 1e-6).ToList())
            {
                destroys.Remove(pending);
                DestroyNow(pending.target);
            }
        }

        internal static void DestroyImmediate(Object target) => DestroyNow(target);

        private static void DestroyNow(Object target)
        {
            if (target == null) return;
            if (target is GameObject gameObject)
            {
                var tree = gameObject.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                var scripts = tree.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
                foreach (MonoBehaviour behaviour in scripts) Disable(behaviour);
                foreach (MonoBehaviour behaviour in scripts) Forget(behaviour);
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                foreach (GameObject member in tree)
                {
                    foreach (Component component in member.components) component.destroyed = true;
                    member.destroyed = true;
                    liveObjects.Remove(member);
                }
            }
            else if (target is Component component)
            {
                if (component is MonoBehaviour behaviour)
                {
                    Disable(behaviour);
                    Forget(behaviour);
                }
                component.owner.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void Disable(MonoBehaviour behaviour)
        {
            if (!behaviour.enableSent) return;
            behaviour.enableSent = false;
            Send(behaviour, "OnDisable");
        }

        private static void Forget(MonoBehaviour behaviour)
        {
            if (behaviour.awoken) Send(behaviour, "OnDestroy");
            behaviours.Remove(behaviour);
            coroutines.RemoveAll(c => c.owner == (object)behaviour);
            invokes.RemoveAll(i => i.owner == (object)behaviour);
        }

        // ---------------------------------------------------------------- Instantiate

        /// <summary>Copies the hierarchy of the original as a new root that gets no message yet. Each
        /// component is created new, then its serialized fields are copied; references into the
        /// original hierarchy are pointed at their copies.</summary>
        internal static Object Clone(Object original, out GameObject copyRoot)
        {
            GameObject sourceRoot = original is Component component ? component.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component source, Component copy)>();
            copyRoot = CopyTree(sourceRoot, null, map, pairs);
            copyRoot.name = sourceRoot.name + "(Clone)";
            foreach (var (source, copy) in pairs) CopyFields(source, copy, typeof(Object), map);
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map,
            List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, true) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            foreach (Component part in source.components)
            {
                Component partCopy = part == (object)source.transform && part.GetType() == typeof(Transform)
                    ? copy.transform
                    : copy.AttachNew(part.GetType());
                map[part] = partCopy;
                pairs.Add((part, partCopy));
            }
            copy.transform.CopyPose(source.transform);
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Transform child in source.transform) CopyTree(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        /// <summary>Makes a copy live: it is registered and, if active, gets Awake and OnEnable.</summary>
        internal static void Activate(GameObject root)
        {
            var tree = root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            foreach (GameObject gameObject in tree)
            {
                gameObject.isPrefab = false;
                liveObjects.Add(gameObject);
                behaviours.AddRange(gameObject.components.OfType<MonoBehaviour>());
            }
            SyncHierarchy(root);
        }

        private static void CopyFields(object source, object copy, Type stopAt, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != null && type != stopAt && type != typeof(object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(field)) field.SetValue(copy, CopyValue(field.GetValue(source), map));
        }

        /// <summary>Unity's serializer gives a script's serialized string fields "" where they hold null.</summary>
        internal static void EmptyStrings(MonoBehaviour behaviour)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.FieldType == typeof(string) && IsSerialized(field) && field.GetValue(behaviour) == null) field.SetValue(behaviour, "");
        }

        private static bool IsSerialized(FieldInfo field) =>
            !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField))) &&
            IsSerializable(field.FieldType);

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableElement(type.GetGenericArguments()[0]);
            return IsSerializableElement(type);
        }

        private static bool IsSerializableElement(Type type) =>
            type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) ||
            (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType && !type.IsAbstract &&
             !typeof(Delegate).IsAssignableFrom(type) && type.Namespace?.StartsWith("System") != true);

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                // Unity's serializer gives a serialized array, list or serializable class a new
                // empty value where the field holds null, but here null is copied as null.
                case null:
                    return null;
                case Object asset:
                    return map.TryGetValue(asset, out object copy) ? copy : asset;
                case string:
                    return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Namespace == "UnityEngine")) return value;
            // A serializable class or struct: a new instance with its serialized fields copied.
            object instance = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
                ? RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
            CopyFields(value, instance, null, map);
            return instance;
        }

        // ---------------------------------------------------------------- messages

        private static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            messages[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the named message on a behaviour, if it has one; one that returns an
        /// IEnumerator is started as a coroutine. An exception is logged, as Unity does.</summary>
        internal static void Send(MonoBehaviour behaviour, string name, object argument = null)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), name);
            if (method == null) return;
            object result;
            try
            {
                result = method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return;
            }
            if (result is IEnumerator routine) StartCoroutine(behaviour, routine);
        }

        /// <summary>Sends a message to every script of an active object, disabled ones included.</summary>
        internal static void SendToObject(GameObject gameObject, string name, object argument)
        {
            if (!gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                if (!behaviour.destroyed) Send(behaviour, name, argument);
        }

        private static void SendAll(string name)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
                if (!behaviour.destroyed && behaviour.enableSent && behaviour.started) Send(behaviour, name);
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (behaviour.destroyed || behaviour.started || !behaviour.enableSent) continue;
                behaviour.started = true;
                Send(behaviour, "Start");
            }
        }

        // ---------------------------------------------------------------- invokes

        internal static void Invoke(MonoBehaviour owner, string method, float delay) =>
            invokes.Add((owner, method, Time.timeNow + delay, Time.frameCount));

        internal static void CancelInvoke(MonoBehaviour owner) => invokes.RemoveAll(i => i.owner == (object)owner);

        private static void RunInvokes()
        {
            foreach (var invoke in invokes.ToList())
            {
                if (invoke.due > Time.timeNow + 1e-6 || invoke.frame == Time.frameCount || !invokes.Remove(invoke)) continue;
                Send(invoke.owner, invoke.method);
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        /// <summary>Stops the coroutine. As in Unity, an IEnumerator that it yielded runs as a coroutine
        /// of its own, which goes on to its end.</summary>
        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine == null) return;
            Finish(coroutine);
            if (coroutine.stack.Count < 2) return;
            IEnumerator[] nested = coroutine.stack.Reverse().Skip(1).ToArray();
            var child = new Coroutine(coroutine.owner, nested[0])
                { waitingFor = coroutine.waitingFor, resumeAt = coroutine.resumeAt, frame = coroutine.frame };
            foreach (IEnumerator routine in nested.Skip(1)) child.stack.Push(routine);
            coroutines.Add(child);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == (object)owner).ToList()) Finish(coroutine);
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        /// <summary>Runs the coroutine to its next wait; a yielded IEnumerator runs to its end first.</summary>
        private static void Advance(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(coroutine);
                    return;
                }
                if (!more)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0) Finish(coroutine);
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitingFor = top.Current;
                coroutine.frame = Time.frameCount;
                if (top.Current is WaitForSeconds wait) coroutine.resumeAt = Time.timeNow + wait.seconds;
                return;
            }
        }

        /// <summary>Resumes the coroutines whose wait ends at this point of the frame: after a fixed
        /// step (phase WaitForFixedUpdate), at the end of the frame (WaitForEndOfFrame), or after
        /// Update (phase null) for the other waits.</summary>
        private static void ResumeCoroutines(Type phase)
        {
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.done || PhaseOf(coroutine.waitingFor) != phase) continue;
                if (phase == null && coroutine.frame == Time.frameCount) continue;
                bool ready = coroutine.waitingFor switch
                {
                    WaitForSeconds _ => coroutine.resumeAt <= Time.timeNow + 1e-6,
                    Coroutine other => other.done,
                    _ => true
                };
                if (ready) Advance(coroutine);
            }
        }

        private static Type PhaseOf(object wait) => wait is WaitForFixedUpdate || wait is WaitForEndOfFrame ? wait.GetType() : null;
    }
}
