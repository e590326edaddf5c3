// Stand-in for Unity's UnityEngine.Object, assets and attributes (not Unity's code): identity, destroyed == null, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns. A destroyed object equals null and is false.</summary>
    public class Object
    {
        static int sNextId;
        [NonSerialized] internal bool mDestroyed;
        [NonSerialized] readonly int mId = ++sNextId;

        /// <summary>
        /// The name stays readable and writable after the object is destroyed, whereas Unity throws
        /// when a destroyed object's name is read.
        /// </summary>
        [field: NonSerialized]
        public virtual string name { get; set; } = "";

        public override int GetHashCode() => mId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.mDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a;
            bool bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Only GameObjects and Components can be copied here, because Serial.Clone casts anything
        /// that is not a GameObject to Component and throws InvalidCastException. Unity also
        /// instantiates ScriptableObjects and other assets.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Serial.Clone(original);

        /// <summary>Destroys at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

        /// <summary>Keeps the object's root GameObject through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            // The topmost ancestor's GameObject is marked even when the target is a child. Unity
            // leaves a non-root object as it is and only logs a warning.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!ReferenceEquals(go, null))
            {
                go.transform.root.gameObject.mDontDestroy = true;
            }
        }
    }

    /// <summary>A data asset; loaded from JSON by Resources.Load.</summary>
    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable is called on the new instance, whereas Unity runs both when it
        /// creates a ScriptableObject.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    /// <summary>A text file from Resources.</summary>
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; } = "";
    }

    /// <summary>Art placeholder (art is not shipped): only its name.</summary>
    public class Sprite : Object
    {
    }

    /// <summary>Sound placeholder (sound is not shipped): only its name.</summary>
    public class AudioClip : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order = 0)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    /// <summary>AddComponent adds the required components first.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>The component the object must have.</summary>
        public readonly Type mRequired;

        /// <summary>
        /// Only a single required type can be given, whereas Unity also has constructors that take
        /// two or three.
        /// </summary>
        public RequireComponent(Type type)
        {
            mRequired = type;
        }
    }

    /// <summary>Engine.Boot runs these static methods after the first scene load.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }

    /// <summary>Unity's serialisation rules: which fields are copied, filled or read from JSON.</summary>
    internal static class Serial
    {
        internal static readonly object Skip = new object();
        static readonly Dictionary<(Type, bool), List<FieldInfo>> sFields = new Dictionary<(Type, bool), List<FieldInfo>>();

        internal static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        /// <summary>
        /// Serialised fields: in the game's types public or [SerializeField] ones (not static, not
        /// [NonSerialized]); in the engine's own types every field not [NonSerialized]. forView also
        /// drops [HideInInspector] and the engine's own fields.
        /// </summary>
        internal static List<FieldInfo> Fields(Type type, bool forView)
        {
            lock (sFields)
            {
                if (sFields.TryGetValue((type, forView), out List<FieldInfo> cached))
                {
                    return cached;
                }
                var list = new List<FieldInfo>();
                var names = new HashSet<string>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    bool engine = IsEngineType(t);
                    if (engine && forView)
                    {
                        break;
                    }
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly && !engine || !names.Add(f.Name) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            continue;
                        }
                        if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        {
                            continue;
                        }
                        if (forView && f.IsDefined(typeof(HideInInspector), true))
                        {
                            continue;
                        }
                        list.Add(f);
                    }
                }
                sFields[(type, forView)] = list;
                return list;
            }
        }

        /// <summary>Copies serialised fields from src to dst, remapping engine objects through map.</summary>
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType(), false))
            {
                object v = CopyValue(f.GetValue(src), map, depth);
                if (v != Skip)
                {
                    f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null reference field stays null in the copy. Unity's serialiser gives a null field
            // of a [Serializable] class type a fresh instance instead.
            if (v == null)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object c) ? c : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string)
            {
                return v;
            }
            if (depth > 10)
            {
                return Skip;
            }
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, depth + 1);
                    r.SetValue(e == Skip ? null : e, i);
                }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    object c = CopyValue(e, map, depth + 1);
                    l.Add(c == Skip ? null : c);
                }
                return l;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
            {
                object c = New(t);
                CopyFields(v, c, map, depth + 1);
                return c;
            }
            return Skip;
        }

        internal static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        /// <summary>Object.Instantiate of a GameObject or Component: a deep copy of the hierarchy with references inside it remapped.</summary>
        internal static Object Clone(Object original)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
            GameObject root = CopyTree(srcRoot, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            root.name = srcRoot.name + "(Clone)";
            Engine.MakeLive(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.mActiveSelf = src.mActiveSelf;
            go.tag = src.tag;
            if (src.transform is RectTransform)
            {
                go.UseRectTransform();
            }
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.mComponents)
            {
                if (!(c is Transform) && !c.mDestroyed)
                {
                    map[c] = go.AddRaw(c.GetType());
                }
            }
            foreach (Transform child in src.transform.mChildren)
            {
                if (!child.gameObject.mDestroyed)
                {
                    CopyTree(child.gameObject, map).transform.SetParentRaw(go.transform);
                }
            }
            return go;
        }
    }
}
