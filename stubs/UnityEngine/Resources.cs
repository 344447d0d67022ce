// Stand-in for the Unity engine (UnityEngine): serialized fields, Instantiate's copy, and Resources.Load of the
// prefab views (Resources/<path>.json, a tree of nodes {"name", "active", "components": {"Type": {field: value}}, "children"}).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, const or [NonSerialized].</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    // Auto-property backing fields are always skipped, even when marked [field:
                    // SerializeField], which Unity does serialize.
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute)))
                    {
                        continue;
                    }
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || IsEngineType(t))
                    {
                        yield return f;
                    }
                }
            }
        }

        internal static FieldInfo FindField(Type type, string name)
        {
            return SerializedFields(type).FirstOrDefault(f => f.Name == name);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsSerializable && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        /// <summary>As Unity's serializer leaves a script's fields: strings empty, arrays and lists empty, [Serializable] classes made.</summary>
        internal static void InitDefaults(object obj)
        {
            if (IsEngineType(obj.GetType()))
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (f.GetValue(obj) != null || IsEngineType(f.DeclaringType))
                {
                    continue;
                }
                Type t = f.FieldType;
                if (t == typeof(string))
                {
                    f.SetValue(obj, "");
                }
                else if (t.IsArray)
                {
                    f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(obj, Activator.CreateInstance(t));
                }
                else if (IsSerializableClass(t))
                {
                    object inner = Activator.CreateInstance(t, true);
                    InitDefaults(inner);
                    f.SetValue(obj, inner);
                }
            }
        }

        /// <summary>A copy of a serialized value; references to objects inside the copied tree point at their copies.</summary>
        internal static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(Copy(item, map));
                }
                return copy;
            }
            if (IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) || f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Object))
                {
                    continue;
                }
                f.SetValue(to, Copy(f.GetValue(from), map));
            }
        }
    }

    internal static class Cloner
    {
        /// <summary>Instantiate: the copy of a tree, in the scene, woken where active.</summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            Host.building = true;
            GameObject clone;
            try
            {
                clone = CloneTree(original, null, map);
            }
            finally
            {
                Host.building = false;
            }
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    Serialization.CopyFields(from, pair.Value, map);
                }
            }
            foreach (Object o in map.Values)
            {
                if (o is GameObject g)
                {
                    g.isAsset = false;
                }
            }
            clone.name = original.name + "(Clone)";
            Host.AddRoot(clone);
            Host.ActivityChanged(clone, false);
            return clone;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(original.name);
            if (!original.activeSelf)
            {
                go.SetActive(false);
            }
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (Component c in original.components.Skip(1))
            {
                map[c] = go.AddComponentInternal(c.GetType());
            }
            go.transform.SetParent(parent, false);
            foreach (Transform child in original.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        /// <summary>
        /// Prefabs come from Resources/&lt;path&gt;.json beside the program rather than from built
        /// assets, and are cached by exact path, so each load of one path returns the same
        /// GameObject. A missing file gives null, as in Unity.
        /// </summary>
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out GameObject found))
            {
                return found;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                GameObject prefab = new PrefabBuilder().Build(doc.RootElement);
                loaded[path] = prefab;
                return prefab;
            }
        }
    }

    /// <summary>Builds a prefab (an asset, in no scene) from its JSON view.</summary>
    internal class PrefabBuilder
    {
        GameObject root;
        readonly List<Tuple<Component, JsonElement>> pending = new List<Tuple<Component, JsonElement>>();

        internal GameObject Build(JsonElement node)
        {
            Host.building = true;
            try
            {
                root = Node(node, null);
                foreach (Tuple<Component, JsonElement> p in pending.ToList())
                {
                    Apply(p.Item1, p.Item2, p.Item1.gameObject);
                }
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                {
                    AutoFields(c, 0);
                }
            }
            finally
            {
                Host.building = false;
            }
            return root;
        }

        GameObject Node(JsonElement node, Transform parent)
        {
            GameObject go = new GameObject(node.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject");
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            if (node.TryGetProperty("active", out JsonElement a) && !a.GetBoolean())
            {
                go.SetActive(false);
            }
            if (node.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonProperty cp in comps.EnumerateObject())
                {
                    Type type = FindType(cp.Name);
                    pending.Add(Tuple.Create((Component)As(go, type), cp.Value));
                }
            }
            if (node.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Node(child, go.transform);
                }
            }
            return go;
        }

        internal static Type FindType(string name)
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetTypes().FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
                if (t != null)
                {
                    return t;
                }
            }
            throw new InvalidDataException("no component type " + name);
        }

        /// <summary>Sets the serialized fields of a component or of a [Serializable] value from the view.</summary>
        void Apply(object obj, JsonElement fields, GameObject owner)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                FieldInfo f = Serialization.FindField(obj.GetType(), p.Name);
                if (f == null)
                {
                    throw new InvalidDataException(obj.GetType().Name + " has no field " + p.Name);
                }
                f.SetValue(obj, Value(p.Value, f.FieldType, owner, p.Name));
            }
        }

        object Value(JsonElement v, Type type, GameObject owner, string fieldName)
        {
            if (v.ValueKind == JsonValueKind.String)
            {
                string s = v.GetString();
                if (s.StartsWith("#"))
                {
                    Transform t = root.transform.Find(s.Substring(1));
                    if (t == null)
                    {
                        throw new InvalidDataException("no object at " + s);
                    }
                    return As(t.gameObject, type);
                }
                if (s.StartsWith("sprite:"))
                {
                    // A "sprite:" or "clip:" string makes a fresh Sprite or AudioClip at each use,
                    // with only its name set from the text after the prefix.
                    return new Sprite { name = s.Substring(7) };
                }
                if (s.StartsWith("clip:"))
                {
                    return new AudioClip { name = s.Substring(5) };
                }
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, v.GetInt32());
            }
            bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (type.IsArray || isList)
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = new List<object>();
                // A number given in place of a list of components makes that many auto children
                // named after the field plus an index. For example, "slots": 3 gives children
                // slots0, slots1 and slots2.
                if (v.ValueKind == JsonValueKind.Number && typeof(Component).IsAssignableFrom(item))
                {
                    for (int i = 0; i < v.GetInt32(); i++)
                    {
                        items.Add(AutoChild(owner, fieldName + i, item, 0));
                    }
                }
                else
                {
                    foreach (JsonElement e in v.EnumerateArray())
                    {
                        items.Add(Value(e, item, owner, fieldName));
                    }
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(item, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type);
                items.ForEach(i => list.Add(i));
                return list;
            }
            if (v.ValueKind == JsonValueKind.Object && !type.IsPrimitive && type != typeof(string))
            {
                object obj = Activator.CreateInstance(type, true);
                Serialization.InitDefaults(obj);
                Apply(obj, v, owner);
                return obj;
            }
            return JsonSerializer.Deserialize(v.GetRawText(), type);
        }

        static object As(GameObject go, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                return go;
            }
            Component c = go.GetComponent(type);
            if (c == null)
            {
                c = go.AddComponentInternal(type);
                Serialization.InitDefaults(c);
            }
            return c;
        }

        /// <summary>A serialized field of a component type that the view leaves unset gets a new child named after the field.</summary>
        void AutoFields(Component c, int depth)
        {
            // Unlike Unity, which leaves an unassigned reference null, each unset GameObject or
            // non-abstract component field of a script gets a child named after the field (reused
            // if a child of that name exists). It then recurses into that child's component,
            // stopping past depth 6.
            if (Serialization.IsEngineType(c.GetType()) || depth > 6)
            {
                return;
            }
            foreach (FieldInfo f in Serialization.SerializedFields(c.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) == null && !t.IsAbstract && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
                {
                    f.SetValue(c, AutoChild(c.gameObject, f.Name, t, depth));
                }
            }
        }

        object AutoChild(GameObject owner, string name, Type type, int depth)
        {
            Transform existing = owner.transform.Find(name);
            GameObject child = existing != null ? existing.gameObject : new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject))
            {
                return child;
            }
            object c = As(child, type);
            if (c is Component comp)
            {
                AutoFields(comp, depth + 1);
            }
            return c;
        }
    }
}
