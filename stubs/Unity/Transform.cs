// Stand-in for Unity's Transform and RectTransform (not Unity's code): hierarchy, local and world placement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Place, rotation and scale of a GameObject, and its place in the hierarchy.</summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform mParent;
        [NonSerialized] internal readonly List<Transform> mChildren = new List<Transform>();

        internal Transform()
        {
        }

        /// <summary>
        /// This is read-only here. Unity's parent property also has a setter, which acts like
        /// SetParent(value, true).
        /// </summary>
        public Transform parent => mParent;

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t.mParent, null))
                {
                    t = t.mParent;
                }
                return t;
            }
        }

        /// <summary>Children, from a snapshot (safe while children are added or destroyed).</summary>
        public IEnumerator GetEnumerator() => mChildren.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x, localScale.x), Div(scale.y, ps.y, localScale.y), Div(scale.z, ps.z, localScale.z));
            }
            Engine.RefreshTree(gameObject);
        }

        internal void SetParentRaw(Transform p)
        {
            mParent?.mChildren.Remove(this);
            mParent = p;
            p?.mChildren.Add(this);
        }

        static float Div(float a, float b, float fallback) => Math.Abs(b) < 1e-12f ? fallback : a / b;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => ReferenceEquals(mParent, null) ? localPosition : mParent.TransformPoint(localPosition);
            set => localPosition = ReferenceEquals(mParent, null) ? value : mParent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => ReferenceEquals(mParent, null) ? localRotation : mParent.rotation * localRotation;
            set => localRotation = ReferenceEquals(mParent, null) ? value : Quaternion.Inverse(mParent.rotation) * value;
        }

        /// <summary>
        /// Scales are multiplied axis by axis and rotation is ignored. Unity derives lossyScale
        /// from the world matrix, so a rotated child under a non-uniformly scaled parent gets
        /// different values there.
        /// </summary>
        public Vector3 lossyScale => ReferenceEquals(mParent, null) ? localScale : Vector3.Scale(mParent.lossyScale, localScale);

        /// <summary>Local point → world point.</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return ReferenceEquals(mParent, null) ? v : mParent.TransformPoint(v);
        }

        /// <summary>World point → local point.</summary>
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = ReferenceEquals(mParent, null) ? p : mParent.InverseTransformPoint(p);
            v = Quaternion.Inverse(localRotation) * (v - localPosition);
            return new Vector3(Div(v.x, localScale.x, 0), Div(v.y, localScale.y, 0), Div(v.z, localScale.z, 0));
        }
    }

    /// <summary>A UI object's transform: adds the rectangle's size.</summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }
}
