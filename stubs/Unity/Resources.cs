// Stand-in for Unity's Resources (not Unity's code): text files, view files (prefab assets), ScriptableObjects from JSON and art placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>Loads from the output's Resources folder; results are cached per path and type.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>
        /// TextAsset: the file path.*; GameObject: the view path.json (a prefab asset); a
        /// ScriptableObject: path.json read into a new instance; any other asset (Sprite,
        /// AudioClip...): a blank placeholder named after the path's last segment.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + "|" + path;
            if (sCache.TryGetValue(key, out Object cached) && cached)
            {
                return cached;
            }
            Object result;
            if (type == typeof(TextAsset))
            {
                result = LoadText(path);
            }
            else if (type == typeof(GameObject))
            {
                result = Views.Load(path);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                result = LoadData(path, type);
            }
            else
            {
                result = (Object)Serial.New(type);
                result.name = LastSegment(path);
            }
            if (!ReferenceEquals(result, null))
            {
                sCache[key] = result;
            }
            return result;
        }

        internal static void ClearCache() => sCache.Clear();

        static string LastSegment(string path) => path.Substring(path.LastIndexOf('/') + 1);

        static TextAsset LoadText(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = LastSegment(path) };
        }

        static Object LoadData(string path, Type type)
        {
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            ScriptableObject data = ScriptableObject.CreateInstance(type);
            data.name = LastSegment(path);
            try
            {
                using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(file))))
                {
                    Json.Serializer.Populate(reader, data);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Resources.Load " + path + ": " + e.Message);
                return null;
            }
            return data;
        }

        /// <summary>A type by full name or global-namespace name, else in UnityEngine / UnityEngine.UI.</summary>
        internal static Type FindType(string name)
        {
            lock (sTypes)
            {
                if (!sTypes.TryGetValue(name, out Type found))
                {
                    List<Assembly> assemblies = Engine.GameAssemblies();
                    foreach (string n in new[] { name, "UnityEngine." + name, "UnityEngine.UI." + name })
                    {
                        found = found ?? assemblies.Select(a => a.GetType(n)).FirstOrDefault(t => t != null);
                    }
                    sTypes[name] = found;
                }
                return found;
            }
        }
    }

    /// <summary>JSON with Unity's field rules; engine objects are written as Resources paths.</summary>
    internal static class Json
    {
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ContractResolver = new UnityFields(),
            Converters = { new PathConverter() },
        });

        sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                (t.Namespace ?? "").StartsWith("System") ? base.GetSerializableMembers(t) : Serial.Fields(t, false).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        sealed class PathConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);

            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer) =>
                reader.TokenType == JsonToken.String ? Resources.Load((string)reader.Value, t) : null;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
                writer.WriteValue(value is Object o && o ? o.name : null);
        }
    }

    /// <summary>
    /// View files (Resources/path.json) → prefab assets. "type" is the root's component, "components"
    /// adds more. A serialised field not named in "fields" gets a fresh child named after it (a
    /// component, GameObject or Transform; own behaviours are filled the same way), a blank placeholder
    /// for art, an empty list; other values stay as the code sets them. In "fields": a number gives a
    /// list that many elements (or a plain value), {"count": N, ...} applies the other keys to each
    /// element, "active": false starts the object off, "parented": true puts it under a child of its
    /// own ("parented": "otherField" under that field's element of the same index), "fields" fills the
    /// created component, "/" is the view's root and "@Some/Path" another view.
    /// </summary>
    internal static class Views
    {
        const int MaxDepth = 4;

        internal static GameObject Load(string path)
        {
            string file = Path.Combine(Resources.Root, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            JObject spec = JObject.Parse(File.ReadAllText(file));
            var root = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
            Component main = root.AddComponent(Need((string)spec["type"], path));
            foreach (JToken extra in spec["components"] ?? new JArray())
            {
                root.AddComponent(Need((string)extra, path));
            }
            Fill(main, spec["fields"] as JObject, root, 0, path);
            return root;
        }

        static Type Need(string name, string path) =>
            Resources.FindType(name ?? "") ?? throw new InvalidOperationException("View " + path + ": unknown type '" + name + "'");

        /// <summary>Fills a component's serialised fields: the named entries as given, the rest with fresh children.</summary>
        static void Fill(Component comp, JObject entries, GameObject viewRoot, int depth, string path)
        {
            List<FieldInfo> fields = Serial.Fields(comp.GetType(), true);
            foreach (JProperty p in entries?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                if (!fields.Any(f => f.Name == p.Name))
                {
                    Debug.LogWarning("View " + path + ": " + comp.GetType().Name + " has no serialised field " + p.Name);
                }
            }
            foreach (FieldInfo f in fields)
            {
                JToken entry = entries?[f.Name];
                object v = entry == null
                    ? Make(f.FieldType, f.Name, null, comp.gameObject, viewRoot, depth, path)
                    : FromEntry(f.FieldType, f.Name, entry, comp.gameObject, viewRoot, depth, path);
                if (v != Serial.Skip)
                {
                    f.SetValue(comp, v);
                }
            }
        }

        static object FromEntry(Type t, string name, JToken entry, GameObject parent, GameObject viewRoot, int depth, string path)
        {
            bool list = IsList(t, out _);
            if (entry.Type == JTokenType.String && (string)entry == "/")
            {
                return Pick(t, viewRoot);
            }
            if (entry.Type == JTokenType.String && ((string)entry).StartsWith("@"))
            {
                GameObject other = Resources.Load<GameObject>(((string)entry).Substring(1));
                return other ? Pick(t, other) : null;
            }
            if (entry.Type == JTokenType.Integer && list)
            {
                return Make(t, name, new JObject { ["count"] = entry }, parent, viewRoot, depth, path);
            }
            if (entry is JObject spec && (list || IsObjectType(t)))
            {
                return Make(t, name, spec, parent, viewRoot, depth, path);
            }
            return entry.ToObject(t, Json.Serializer);
        }

        /// <summary>The given view object itself as the field's type (GameObject, Transform or its component).</summary>
        static object Pick(Type t, GameObject go)
        {
            if (t == typeof(GameObject))
            {
                return go;
            }
            return typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : Serial.Skip;
        }

        static bool IsObjectType(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

        static bool IsList(Type t, out Type element)
        {
            element = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            return element != null;
        }

        /// <summary>A fresh value for a field: a child object, a placeholder, a list of them, or Skip.</summary>
        static object Make(Type t, string name, JObject spec, GameObject parent, GameObject viewRoot, int depth, string path, int index = -1)
        {
            if (IsList(t, out Type element))
            {
                int count = (int?)spec?["count"] ?? 0;
                var items = new List<object>();
                for (int i = 0; i < count; i++)
                {
                    object item = Make(element, name + "[" + i + "]", spec, parent, viewRoot, depth, path, i);
                    items.Add(item == Serial.Skip ? (element.IsValueType ? Activator.CreateInstance(element) : null) : item);
                }
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(element, count);
                    for (int i = 0; i < count; i++)
                    {
                        a.SetValue(items[i], i);
                    }
                    return a;
                }
                var l = (IList)Activator.CreateInstance(t);
                items.ForEach(i => l.Add(i));
                return l;
            }
            if (IsObjectType(t) && !t.IsAbstract)
            {
                GameObject holder = parent;
                JToken parented = spec?["parented"];
                if (parented?.Type == JTokenType.String)
                {
                    // "parented": "otherField" puts element i under that field's element i.
                    string other = (string)parented + "[" + index + "]";
                    holder = parent.transform.Cast<Transform>().First(c => c.name == other).gameObject;
                }
                else if ((bool?)parented == true)
                {
                    holder = new GameObject(name, false);
                    holder.transform.SetParentRaw(parent.transform);
                }
                var go = new GameObject(name, false);
                go.transform.SetParentRaw(holder.transform);
                object result = go;
                if (t == typeof(RectTransform))
                {
                    go.UseRectTransform();
                }
                if (typeof(Transform).IsAssignableFrom(t))
                {
                    result = go.transform;
                }
                else if (t != typeof(GameObject))
                {
                    Component c = go.AddComponent(t);
                    result = c;
                    if (!Serial.IsEngineType(t) && depth < MaxDepth)
                    {
                        Fill(c, spec?["fields"] as JObject, viewRoot, depth + 1, path);
                    }
                }
                if ((bool?)spec?["active"] == false)
                {
                    go.mActiveSelf = false;
                }
                return result;
            }
            if (typeof(Object).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Object))
            {
                var art = (Object)Serial.New(t);
                art.name = name;
                return art;
            }
            return Serial.Skip;
        }
    }
}
