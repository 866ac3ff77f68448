// Stand-in for the Unity player loop: the start (the player log and the start-up methods), the live objects, their messages in Unity's order (trigger enter and exit on each physics step), coroutines and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Scene DontDestroyScene = new Scene(-1, "DontDestroyOnLoad", -1);
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly object nextFrame = new object();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static List<Component> deferred;
        static Scene building;

        internal static Scene SceneForNewObjects => deferred != null ? building : SceneManager.GetActiveScene();

        public static void RunStartupMethods(Assembly assembly)
        {
            Debug.OpenLog();
            foreach (Type type in assembly.GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Every marked static method runs here, all at once and in type order,
                    // whatever RuntimeInitializeLoadType the attribute names; Unity runs each one
                    // at the stage its load type picks, such as before or after the first scene
                    // loads.
                    if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                    {
                        method.Invoke(null, null);
                    }
                }
            }
        }

        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            foreach (AsyncOperation operation in operations.ToArray())
            {
                operation.Step();
                if (operation.isDone)
                {
                    operations.Remove(operation);
                }
            }
            CallStart();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Triggers();
            }
            Broadcast("Update");
            ResumeCoroutines(false);
            Broadcast("LateUpdate");
            // OnGUI is sent once per frame here, while Unity calls it several times a frame, once
            // for each GUI event such as layout, repaint and input.
            Broadcast("OnGUI");
            ResumeCoroutines(true);
            foreach (Object target in pendingDestroy.ToArray())
            {
                pendingDestroy.Remove(target);
                DestroyNow(target);
            }
        }

        internal static AsyncOperation Queue(AsyncOperation operation)
        {
            operations.Add(operation);
            return operation;
        }

        internal static void Build(Scene scene, Action builder) => Batch(scene, builder, true);

        static void Batch(Scene scene, Action builder, bool fill)
        {
            if (deferred != null)
            {
                builder();
                return;
            }
            deferred = new List<Component>();
            building = scene;
            try
            {
                builder();
            }
            finally
            {
                List<Component> built = deferred;
                deferred = null;
                if (fill)
                {
                    built.ForEach(component => FillDefaults(component, component, 0));
                }
                built.ForEach(Wake);
            }
        }

        internal static void Added(Component component)
        {
            if (deferred != null)
            {
                deferred.Add(component);
                return;
            }
            FillDefaults(component, component, 0);
            Wake(component);
        }

        static void Wake(Component component)
        {
            if (component.gameObject.activeInHierarchy && !component.destroyed)
            {
                if (awoken.Add(component))
                {
                    Send(component, "Awake");
                }
                if (component is Behaviour { enabled: true })
                {
                    Send(component, "OnEnable");
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (nowActive)
                {
                    Wake(component);
                }
                else if (awoken.Contains(component))
                {
                    Disable(component);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActiveChanged(child.gameObject, nowActive);
                }
            }
        }

        static void Disable(Component component)
        {
            if (component is Behaviour { enabled: true })
            {
                Send(component, "OnDisable");
            }
            StopCoroutines(component);
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == (object)owner)
                {
                    coroutine.done = true;
                    coroutines.Remove(coroutine);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!awoken.Contains(behaviour))
            {
                Wake(behaviour);
            }
            else
            {
                Send(behaviour, behaviour.enabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Unload(Scene scene)
        {
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                DestroyNow(root);
            }
        }

        internal static void DestroyAtEndOfFrame(Object target)
        {
            if (!pendingDestroy.Contains(target))
            {
                pendingDestroy.Add(target);
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                for (int i = go.components.Count - 1; i >= 0; i--)
                {
                    DestroyNow(go.components[i]);
                }
                objects.Remove(go);
            }
            else if (target is Component component)
            {
                if (component.gameObject.activeInHierarchy && awoken.Contains(component))
                {
                    Disable(component);
                }
                if (awoken.Remove(component))
                {
                    Send(component, "OnDestroy");
                }
                started.Remove(component);
                component.gameObject.components.Remove(component);
            }
            target.destroyed = true;
        }

        internal static IEnumerable<T> FindAll<T>(bool includeInactive) where T : Object
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T found)
                {
                    yield return found;
                }
                foreach (Component component in go.components.ToArray())
                {
                    if (component is T match)
                    {
                        yield return match;
                    }
                }
            }
        }

        static IEnumerable<Behaviour> LiveBehaviours()
        {
            foreach (Behaviour behaviour in FindAll<Behaviour>(false))
            {
                if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy && awoken.Contains(behaviour))
                {
                    yield return behaviour;
                }
            }
        }

        static void CallStart()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Behaviour behaviour in LiveBehaviours())
                {
                    if (started.Add(behaviour))
                    {
                        any = true;
                        if (Send(behaviour, "Start") is IEnumerator routine)
                        {
                            StartCoroutine((MonoBehaviour)behaviour, routine);
                        }
                    }
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (Behaviour behaviour in LiveBehaviours())
            {
                if (started.Contains(behaviour))
                {
                    Send(behaviour, message);
                }
            }
        }

        /// <summary>
        /// Any enabled trigger paired with any other enabled live collider counts here, with no
        /// Rigidbody needed, and contact is judged only by Overlaps at the other collider's
        /// transform position; Unity sends trigger messages only when one of the two colliders has
        /// a Rigidbody, and it tests the collider shapes.
        /// </summary>
        static void Triggers()
        {
            var now = new HashSet<(Collider, Collider)>();
            var colliders = new List<Collider>(FindAll<Collider>(false));
            foreach (Collider trigger in colliders.FindAll(collider => collider.enabled && collider.isTrigger))
            {
                foreach (Collider other in colliders)
                {
                    if (other != trigger && other.enabled && trigger.Overlaps(other.transform.position, 0f))
                    {
                        now.Add((trigger, other));
                    }
                }
            }
            foreach ((Collider trigger, Collider other) in now)
            {
                if (!touching.Contains((trigger, other)))
                {
                    SendTrigger(trigger, "OnTriggerEnter", other);
                    SendTrigger(other, "OnTriggerEnter", trigger);
                }
            }
            foreach ((Collider trigger, Collider other) in touching)
            {
                if (!now.Contains((trigger, other)))
                {
                    SendTrigger(trigger, "OnTriggerExit", other);
                    SendTrigger(other, "OnTriggerExit", trigger);
                }
            }
            touching = now;
        }

        static void SendTrigger(Collider target, string message, Collider other)
        {
            foreach (Component component in target.gameObject.components.ToArray())
            {
                // Only enabled, live behaviours receive the message here, while Unity also sends
                // trigger messages to disabled MonoBehaviours.
                MethodInfo method = component is Behaviour { enabled: true } && !component.destroyed ? component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Collider) }, null) : null;
                try
                {
                    method?.Invoke(component, new object[] { other });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        static object Send(Component target, string message)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = target.GetType(); method == null && type.Assembly != typeof(Engine).Assembly; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            try
            {
                return method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutines.Contains(coroutine) && Ready(coroutine, endOfFrame))
                {
                    Advance(coroutine);
                }
            }
        }

        static bool Ready(Coroutine coroutine, bool endOfFrame)
        {
            switch (coroutine.waitingOn)
            {
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case WaitForSeconds _:
                    return !endOfFrame && coroutine.resumeAt <= Time.time;
                case Coroutine inner:
                    return !endOfFrame && inner.done;
                case AsyncOperation operation:
                    return !endOfFrame && operation.isDone;
                default:
                    return !endOfFrame && coroutine.resumeAt < Time.frameCount;
            }
        }

        static void Advance(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
                foreach (Coroutine waiting in coroutines.ToArray())
                {
                    if (waiting.waitingOn == coroutine)
                    {
                        Advance(waiting);
                    }
                }
                return;
            }
            coroutine.waitingOn = coroutine.routine.Current;
            switch (coroutine.waitingOn)
            {
                case WaitForSeconds seconds:
                    coroutine.resumeAt = Time.time + seconds.seconds;
                    break;
                case WaitForEndOfFrame _:
                case Coroutine _:
                case AsyncOperation _:
                    break;
                case IEnumerator nested:
                    coroutine.waitingOn = StartCoroutine(coroutine.owner, nested);
                    break;
                default:
                    coroutine.waitingOn = nextFrame;
                    coroutine.resumeAt = Time.frameCount;
                    break;
            }
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original is Component component)
            {
                var copy = (GameObject)Clone(component.gameObject, parent, worldPositionStays);
                return copy.components[component.gameObject.components.IndexOf(component)];
            }
            var remap = new Dictionary<Object, Object>();
            if (!(original is GameObject source))
            {
                Object asset = original.Copy();
                CopyFields(original, asset, typeof(Object), remap, 0);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var pairs = new List<(Component, Component)>();
            GameObject clone = null;
            Batch(SceneManager.GetActiveScene(), () =>
            {
                clone = CloneTree(source, parent, remap, pairs);
                clone.name = source.name + "(Clone)";
                if (parent == null || worldPositionStays)
                {
                    clone.transform.SetPositionAndRotation(source.transform.position, source.transform.rotation);
                }
                pairs.ForEach(pair => CopyFields(pair.Item1, pair.Item2, typeof(Component), remap, 0));
            }, false);
            return clone;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> remap, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { active = source.active, layer = source.layer, hideFlags = source.hideFlags };
            remap[source] = go;
            if (source.transform.GetType() != typeof(Transform))
            {
                go.AddComponent(source.transform.GetType());
                pairs.Add((source.transform, go.transform));
            }
            remap[source.transform] = go.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components)
            {
                if (!(component is Transform))
                {
                    Component copy = go.AddComponent(component.GetType());
                    remap[component] = copy;
                    pairs.Add((component, copy));
                }
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                CloneTree(child.gameObject, go.transform, remap, pairs);
            }
            return go;
        }

        static readonly object Skip = new object();

        static void CopyFields(object source, object target, Type stop, Dictionary<Object, Object> remap, int depth)
        {
            for (Type type = target.GetType(); type != stop && type != typeof(object) && type != null; type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Engine).Assembly;
                if (type == typeof(Transform) || type == typeof(Component) || type == typeof(Object))
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine || !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                    {
                        object value = CopyValue(field.GetValue(source), remap, engine, depth);
                        if (value != Skip)
                        {
                            field.SetValue(target, value);
                        }
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> remap, bool engine, int depth)
        {
            if (value == null || value is string)
            {
                return value;
            }
            if (value is Object o)
            {
                return remap.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Delegate call && call.Target is Object target && remap.TryGetValue(target, out Object targetCopy))
            {
                return Delegate.CreateDelegate(call.GetType(), targetCopy, call.Method);
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType && type.Assembly == typeof(Engine).Assembly)
            {
                return value;
            }
            if (value is Array array)
            {
                var arrayCopy = (Array)array.Clone();
                for (int i = 0; array.Rank == 1 && i < array.Length; i++)
                {
                    arrayCopy.SetValue(CopyValue(array.GetValue(i), remap, true, depth + 1), i);
                }
                return arrayCopy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, remap, true, depth + 1));
                }
                return list;
            }
            if (engine && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                return Activator.CreateInstance(type, value);
            }
            if (depth < 10 && IsPlainSerializable(type))
            {
                object copy = type.IsValueType ? value : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, typeof(object), remap, depth + 1);
                return copy;
            }
            return engine ? value : Skip;
        }

        static object FillDefaults(object target, Component owner, int depth)
        {
            for (Type type = target.GetType(); type.Assembly != typeof(Engine).Assembly && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    object value = field.GetValue(target);
                    if (value == null)
                    {
                        value = DefaultFor(field.FieldType, field.Name, depth == 0 ? owner : null, depth);
                        if (value != null)
                        {
                            field.SetValue(target, value);
                        }
                    }
                    else if (field.FieldType.IsValueType && IsPlainSerializable(field.FieldType) && depth < 7)
                    {
                        field.SetValue(target, FillDefaults(value, owner, depth + 1));
                    }
                }
            }
            return target;
        }

        static object DefaultFor(Type type, string fieldName, Component owner, int depth)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            // For a top-level field, an unset reference of an engine GameObject or component type
            // gets a new child object named after the field, with that component added; in Unity
            // an unassigned reference field stays null.
            if (owner != null && type.Assembly == typeof(Engine).Assembly && !type.IsAbstract && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                var placeholder = new GameObject(fieldName);
                placeholder.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject))
                {
                    return placeholder;
                }
                return type == typeof(Transform) ? placeholder.transform : placeholder.AddComponent(type);
            }
            if (depth < 7 && !type.IsValueType && IsPlainSerializable(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                return FillDefaults(Activator.CreateInstance(type), owner, depth + 1);
            }
            return null;
        }

        static bool IsPlainSerializable(Type type) => type.IsDefined(typeof(SerializableAttribute), false) && !type.IsPrimitive && !type.IsEnum && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly;
    }
}
