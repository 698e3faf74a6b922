// Stand-in for Unity's prefabs: builds a view from its JSON tree under Resources and binds its fields as the inspector did.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Views
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Type ComponentType(string name)
        {
            if (!types.TryGetValue(name, out var type))
                types[name] = type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t))
                    ?? throw new ArgumentException("no component type " + name);
            return type;
        }

        /// <summary>Builds the view as an asset: nothing in it wakes until it is instantiated.</summary>
        internal static GameObject Build(string viewName, string json)
        {
            var specs = new List<(Component component, JObject spec)>();
            var listeners = new List<(GameObject go, string eventName, string target)>();
            var root = Node(JObject.Parse(json), null, viewName, specs, listeners);
            foreach (var (component, spec) in specs) Bind(component, spec, root.transform);
            foreach (var (go, eventName, target) in listeners) Listen(go, eventName, target, root.transform);
            return root;
        }

        static GameObject Node(JObject node, Transform parent, string name, List<(Component, JObject)> specs,
            List<(GameObject, string, string)> listeners)
        {
            var go = new GameObject(name ?? (string)node["name"], true, true);
            if (parent != null) go.transform.SetParent(parent, false);
            if (node["active"]?.Value<bool>() == false) go.SetActive(false);
            foreach (var entry in node["components"] ?? new JArray())
            {
                var spec = entry as JObject ?? new JObject { ["type"] = entry };
                var type = ComponentType((string)spec["type"]);
                specs.Add((typeof(Transform).IsAssignableFrom(type) ? go.transform : Engine.CreateComponent(go, type), spec));
            }
            if (node["text"] != null)
                (go.GetComponent<UI.Text>() ?? (UI.Text)Engine.CreateComponent(go, typeof(UI.Text))).text = (string)node["text"];
            foreach (var eventName in new[] { "onClick", "onValueChanged", "onEndEdit" })
                if (node[eventName] != null) listeners.Add((go, eventName, (string)node[eventName]));
            foreach (JObject child in node["children"] ?? new JArray())
            {
                var copies = child["copies"]?.Value<int>();
                if (copies == null) Node(child, go.transform, null, specs, listeners);
                else
                    for (int i = 0; i < copies; i++) Node(child, go.transform, (string)child["name"] + i, specs, listeners);
            }
            return go;
        }

        static void Bind(Component component, JObject spec, Transform root)
        {
            var type = component.GetType();
            foreach (var prop in spec.Properties().Where(p => p.Name != "type"))
            {
                var field = Field(type, prop.Name);
                var property = field == null ? type.GetProperty(prop.Name) : null;
                var target = field?.FieldType ?? property?.PropertyType ?? throw new ArgumentException($"{type.Name} has no {prop.Name}");
                object value = prop.Value.Type == JTokenType.String && !target.IsAssignableFrom(typeof(string))
                    ? Reference(target, Find(root, (string)prop.Value) ?? Nearest(component.transform, root, (string)prop.Value))
                    : prop.Value.ToObject(target);
                if (field != null) field.SetValue(component, value);
                else property.SetValue(component, value);
            }
            if (type.Assembly == typeof(Views).Assembly) return;
            // Each serialized field that is still null or an empty list is filled from the nearest
            // object named like the field, and a Sprite field gets a new Sprite named after it.
            // Unity's prefab instantiation matches nothing by name, so a field left unassigned in
            // the inspector stays null there, and a serialized list or array stays empty.
            for (var t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(Engine.Members | BindingFlags.DeclaredOnly))
                {
                    if (!Engine.IsSerialized(f) || f.GetCustomAttribute<HideInInspector>() != null || spec[f.Name] != null) continue;
                    if (f.GetValue(component) != null && !(f.GetValue(component) is IList l && l.Count == 0)) continue;
                    if (f.FieldType == typeof(Sprite)) { f.SetValue(component, new Sprite(f.Name)); continue; }
                    var needs = typeof(Component).IsAssignableFrom(f.FieldType) ? f.FieldType : null;
                    var value = Reference(f.FieldType, Nearest(component.transform, root, f.Name, needs));
                    if (value != null) f.SetValue(component, value);
                    else if (!f.FieldType.IsValueType && f.FieldType != typeof(string))
                        Debug.LogWarning($"view {root.name}: {type.Name}.{f.Name} is not bound");
                }
        }

        static FieldInfo Field(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Engine.Members | BindingFlags.DeclaredOnly) ?? t.GetField("m_" + char.ToUpper(name[0]) + name.Substring(1), Engine.Members | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : t;

        static Transform Find(Transform root, string path) => path.Contains('/') ? root.Find(path) : null;

        /// <summary>The nearest object of that name: the component's own subtree first, then the whole view.</summary>
        static Transform Nearest(Transform from, Transform root, string name, Type needs = null)
        {
            bool fits(Transform t) => t.name == name && (needs == null || t.gameObject.GetComponent(needs) != null);
            return Breadth(from).FirstOrDefault(fits) ?? Breadth(root).FirstOrDefault(fits);
        }

        static IEnumerable<Transform> Breadth(Transform start)
        {
            var queue = new Queue<Transform>(new[] { start });
            while (queue.Count > 0)
            {
                var t = queue.Dequeue();
                yield return t;
                foreach (var c in t.children) queue.Enqueue(c);
            }
        }

        static object Reference(Type type, Transform t)
        {
            if (t == null) return null;
            if (type == typeof(GameObject)) return t.gameObject;
            if (typeof(Component).IsAssignableFrom(type)) return t.gameObject.GetComponent(type);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var element = Element(type);
                var items = t.children.Select(c => Reference(element, c)).Where(o => o != null).ToList();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
            return null;
        }

        /// <summary>A persistent listener, as the inspector wired it: "Type.Method", on this node, an ancestor or anywhere in the view.</summary>
        static void Listen(GameObject go, string eventName, string target, Transform root)
        {
            // Unity stores each persistent listener with one fixed target object. Here the target
            // is looked up by component type, first on the node and its ancestors and then
            // breadth-first through the whole view, so when the view holds two components of that
            // type, the nearer one is chosen.
            var parts = target.Split('.');
            var type = ComponentType(parts[0]);
            Component component = null;
            for (var t = go.transform; t != null && component == null; t = t.parent) component = t.gameObject.GetComponent(type);
            component ??= Breadth(root).Select(t => t.gameObject.GetComponent(type)).FirstOrDefault(c => c != null);
            MethodInfo method = null;
            for (var t = type; method == null && t != null; t = t.BaseType)
                method = t.GetMethods(Engine.Members | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length <= 1);
            var evt = go.components.Select(c => c.GetType().GetProperty(eventName)?.GetValue(c)).OfType<UnityEventBase>().First();
            evt.AddPersistent(component, method);
        }
    }
}
