// Stand-in for Unity's player loop: lifecycle calls in Unity's order, coroutines, destruction and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Drives frames by hand. Each Frame call steps Time, runs Start for behaviours that are awake
    /// and not yet started, then Update, then due coroutines, and only then destroys what Destroy
    /// queued, so a destroyed object still tests true until its frame ends. Lifecycle methods are
    /// found by reflection on the concrete type, cached per type and name, and every callback runs
    /// under Guard. GameObjects flagged as assets never join the behaviour list, so they get no
    /// callbacks.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static MethodInfo FindMethod(Type type, string name, params Type[] args)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, Members | BindingFlags.DeclaredOnly, null, args, null);
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        internal static void Call(MonoBehaviour b, string name, params object[] args)
        {
            var m = FindMethod(b.GetType(), name, args.Select(a => a.GetType()).ToArray());
            if (m != null) Guard(() => m.Invoke(b, args));
        }

        /// <summary>Runs a callback as Unity does: an exception is reported and the game goes on.</summary>
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.Error.WriteLine("error: " + e);
            }
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (!go.isAsset && c is MonoBehaviour m) behaviours.Add(m);
            return c;
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour m) || m.awoken || m.destroyed) return;
            m.awoken = true;
            Call(m, "Awake");
            if (m.enabled && m.gameObject.activeInHierarchy && !m.destroyed) Call(m, "OnEnable");
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            foreach (var t in go.transform.SelfAndDescendants(false).ToList())
                foreach (var m in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (nowActive) Awaken(m);
            if (nowActive) return;
            foreach (var t in AllBelow(go.transform))
                foreach (var m in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (m.awoken && m.enabled) Call(m, "OnDisable");
                    Coroutine.StopAll(m);
                }
        }

        // Objects whose own flag is set, below a node that has just gone inactive.
        static IEnumerable<Transform> AllBelow(Transform t)
        {
            yield return t;
            foreach (var c in t.children.ToList())
                if (c.gameObject.activeSelf)
                    foreach (var d in AllBelow(c)) yield return d;
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
                return;
            }
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) go.SetActive(false);
                foreach (var t in go.transform.SelfAndDescendants().ToList())
                    foreach (var c in t.gameObject.components.ToList()) DestroyComponent(c);
                foreach (var t in go.transform.SelfAndDescendants().ToList())
                {
                    t.gameObject.destroyed = true;
                    Disposals.Run(t.gameObject);
                }
                go.transform.SetParent(null);
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m && m.awoken && m.enabled && m.gameObject.activeInHierarchy) Call(m, "OnDisable");
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour m)
            {
                Coroutine.StopAll(m);
                if (m.awoken) Call(m, "OnDestroy");
                behaviours.Remove(m);
            }
            c.destroyed = true;
        }

        /// <summary>One frame: Start where due, Update, coroutines, then the frame's destructions.</summary>
        internal static void Frame()
        {
            Time.Advance();
            foreach (var b in behaviours.ToList())
                if (!b.destroyed && !b.started && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in behaviours.ToList())
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Call(b, "Update");
            Coroutine.Tick();
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            Input.EndFrame();
        }

        internal static void Broadcast(string name, params object[] args)
        {
            foreach (var b in behaviours.ToList())
                if (!b.destroyed && b.awoken && b.isActiveAndEnabled) Call(b, name, args);
        }

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original is Component oc ? oc.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source.transform, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            if (parent != null) copy.SetParent(parent, false);
            if (copy.gameObject.activeInHierarchy) HierarchyActiveChanged(copy.gameObject, true);
            return (T)map[original];
        }

        static Transform CopyTree(Transform source, Dictionary<Object, Object> map)
        {
            // Every copy, the root included, takes its source's name unchanged, unlike Unity,
            // which appends "(Clone)" to the root of an instantiated copy.
            var go = new GameObject(source.name, false, source is RectTransform);
            if (!source.gameObject.activeSelf) go.SetActive(false);
            map[source.gameObject] = go;
            map[source] = go.transform;
            foreach (var c in source.gameObject.components.Skip(1))
            {
                var copy = CreateComponent(go, c.GetType());
                ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
                map[c] = copy;
            }
            foreach (var child in source.children)
                CopyTree(child, map).SetParent(go.transform, false);
            return go.transform;
        }

        /// <summary>Copies what Unity serializes, pointing references inside the copied tree at the copies.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Members | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    var value = f.GetValue(from);
                    if (value is UnityEventBase e) value = e.CopyPersistent(o => Remap(o, map));
                    else if (value is Object o) value = Remap(o, map);
                    else if (value is IList list && list.GetType().IsGenericType)
                    {
                        var copy = (IList)Activator.CreateInstance(list.GetType());
                        foreach (var item in list) copy.Add(item is Object io ? Remap(io, map) : item);
                        value = copy;
                    }
                    else if (value is Array array)
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object io) copy.SetValue(Remap(io, map), i);
                        value = copy;
                    }
                    f.SetValue(to, value);
                }
        }

        static Object Remap(Object o, Dictionary<Object, Object> map) => o is not null && map.TryGetValue(o, out var c) ? c : o;

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            // Only these types count, so a field of a [Serializable] class or struct, or of a type
            // such as Quaternion or Rect, keeps its default in the copy, where Unity would copy
            // it.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || typeof(UnityEventBase).IsAssignableFrom(t)
                || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color);
        }
    }

    /// <summary>What AddTo ties to a GameObject: disposed when the object is destroyed.</summary>
    internal static class Disposals
    {
        static readonly Dictionary<GameObject, List<IDisposable>> byObject = new Dictionary<GameObject, List<IDisposable>>();

        internal static void Add(GameObject go, IDisposable d)
        {
            if (!byObject.TryGetValue(go, out var list)) byObject[go] = list = new List<IDisposable>();
            list.Add(d);
        }

        internal static void Run(GameObject go)
        {
            if (go is null || !byObject.TryGetValue(go, out var list)) return;
            byObject.Remove(go);
            foreach (var d in list) d.Dispose();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every operation reports itself finished at once, so a coroutine waiting on one resumes
        /// on the next frame, unlike Unity, where isDone stays false until the work completes.
        /// </summary>
        public virtual bool isDone => true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly MonoBehaviour owner;
        object waitingOn;
        float resumeTime;
        int frame;
        internal bool done;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            running.Add(c);
            c.Advance();
            return c;
        }

        internal void Stop()
        {
            done = true;
            running.Remove(this);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running.Where(c => c.owner == owner).ToList()) c.Stop();
        }

        void Advance()
        {
            while (!done)
            {
                bool moved = false;
                Engine.Guard(() => moved = stack.Peek().MoveNext());
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var current = stack.Peek().Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                waitingOn = current;
                frame = Time.frameCount;
                if (current is WaitForSeconds w) resumeTime = Time.time + w.seconds;
                return;
            }
        }

        bool Ready()
        {
            if (Time.frameCount <= frame) return false;
            switch (waitingOn)
            {
                case WaitForSeconds _: return Time.time >= resumeTime - 0.0001f;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal static void Tick()
        {
            foreach (var c in running.ToList())
                if (!c.done && c.Ready()) c.Advance();
        }
    }
}
