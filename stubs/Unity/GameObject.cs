// Stand-in for Unity's GameObject, Component and Behaviour (not Unity's code): components, activation, look-ups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An object in the scene (or, for a loaded view, a prefab asset) holding components.</summary>
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> mComponents = new List<Component>();
        [NonSerialized] internal bool mActiveSelf = true;
        [NonSerialized] internal bool mLive;
        [NonSerialized] internal bool mDontDestroy;
        [NonSerialized] Transform mTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        /// <summary>live: false makes a prefab asset (no life cycle until instantiated).</summary>
        internal GameObject(string name, bool live)
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            if (live)
            {
                Engine.Register(this);
            }
        }

        public Transform transform => mTransform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is stored here, whereas Unity rejects a tag that its tag manager does not
        /// define and logs an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => mActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = mTransform; !ReferenceEquals(t, null); t = t.mParent)
                {
                    if (!t.mGameObject.mActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
            {
                return;
            }
            mActiveSelf = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Asking for a second Transform returns the existing one here, whereas Unity logs an
            // error and adds nothing.
            if (type == typeof(Transform))
            {
                return mTransform;
            }
            if (type == typeof(RectTransform))
            {
                UseRectTransform();
                return mTransform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.mRequired) == null)
                {
                    AddComponent(r.mRequired);
                }
            }
            Component c = AddRaw(type);
            if (c is MonoBehaviour b && mLive)
            {
                Engine.sBehaviours.Add(b);
                Engine.Refresh(b);
            }
            return c;
        }

        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            return c;
        }

        /// <summary>Swaps the plain Transform for a RectTransform (UI objects), keeping place and children.</summary>
        internal void UseRectTransform()
        {
            if (mTransform is RectTransform)
            {
                return;
            }
            Transform old = mTransform;
            var r = new RectTransform();
            r.mGameObject = this;
            r.localPosition = old.localPosition;
            r.localRotation = old.localRotation;
            r.localScale = old.localScale;
            r.mParent = old.mParent;
            r.mChildren.AddRange(old.mChildren);
            foreach (Transform child in r.mChildren)
            {
                child.mParent = r;
            }
            if (!ReferenceEquals(old.mParent, null))
            {
                old.mParent.mChildren[old.mParent.mChildren.IndexOf(old)] = r;
            }
            mComponents[0] = r;
            mTransform = r;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (type.IsInstanceOfType(c) && !c.mDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            Collect(this, list, false, false);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, true, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool deep, bool includeInactive)
        {
            if (deep && !includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.mComponents)
            {
                if (c is T t && !c.mDestroyed)
                {
                    list.Add(t);
                }
            }
            if (deep)
            {
                foreach (Transform child in go.mTransform.mChildren)
                {
                    Collect(child.mGameObject, list, true, includeInactive);
                }
            }
        }
    }

    /// <summary>Something attached to a GameObject.</summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject mGameObject;

        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject.transform;

        public override string name
        {
            get => mGameObject.name;
            set => mGameObject.name = value;
        }

        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentInChildren<T>(includeInactive);
    }

    /// <summary>A component that can be switched on and off.</summary>
    public class Behaviour : Component
    {
        bool mEnabled = true;

        public bool enabled
        {
            get => mEnabled;
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                if (this is MonoBehaviour b)
                {
                    Engine.Refresh(b);
                }
            }
        }
    }
}
