// Stand-in for UnityEngine.Transform: position, rotation and scale in a parent/child hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = new Vector3(0f, 0f, 0f);
        Quaternion localRot = new Quaternion(0f, 0f, 0f, 1f);
        Vector3 localScl = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// Only this transform's own local setters raise hasChanged here; moving a parent leaves
        /// its children's flags alone, while Unity raises hasChanged on the children too.
        /// </summary>
        public bool hasChanged { get; set; }

        internal virtual void CopyFrom(Transform o)
        {
            localPos = o.localPos; localRot = o.localRot; localScl = o.localScl;
            parentValue = o.parentValue;
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(o)] = this;
            children.AddRange(o.children);
            foreach (var c in children) c.parentValue = this;
            o.children.Clear();
            o.parentValue = null;
        }

        public Transform parent
        {
            get => parentValue;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get { var t = this; while (t.parentValue != null) t = t.parentValue; return t; }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Enumerates a snapshot of the children, so reparenting or reordering during a foreach
        /// changes nothing for that loop; Unity's enumerator reads the children live by index.
        /// </summary>
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentValue || destroyed) return;
            for (var t = p; t != null; t = t.parentValue) if (t == this) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            var go = gameObject;
            bool wasActive = go.activeInHierarchy;
            var oldScene = go.scene;
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = p;
            if (p != null) p.children.Add(this);
            else go.sceneValue = oldScene;
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p != null ? p.lossyScale : new Vector3(1f, 1f, 1f);
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            OnParentChanged();
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive) Lifecycle.Activate(go);
            else if (!isActive && wasActive) Lifecycle.DeactivateMoved(go);
        }

        internal virtual void OnParentChanged() { }

        static float Div(float a, float b) => b == 0f ? a : a / b;

        public Vector3 localPosition { get => localPos; set { localPos = value; hasChanged = true; } }
        public Quaternion localRotation { get => localRot; set { localRot = Norm(value); hasChanged = true; } }
        public Vector3 localScale { get => localScl; set { localScl = value; hasChanged = true; } }

        public Vector3 position
        {
            get => parentValue == null ? localPos : parentValue.TransformPoint(localPos);
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get => parentValue == null ? localRot : Mul(parentValue.rotation, localRot);
            set { localRotation = parentValue == null ? value : Mul(Inv(parentValue.rotation), value); }
        }

        /// <summary>
        /// Multiplies the scales axis by axis and ignores every rotation, so with rotated,
        /// non-uniformly scaled parents this can differ from Unity, which derives lossyScale from
        /// the world matrix.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                if (parentValue == null) return localScl;
                var p = parentValue.lossyScale;
                return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            }
        }

        public Vector3 localEulerAngles { get => ToEuler(localRot); set => localRotation = FromEuler(value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            var s = new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            var r = Rotate(localRot, s);
            var local = new Vector3(r.x + localPos.x, r.y + localPos.y, r.z + localPos.z);
            return parentValue == null ? local : parentValue.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var l = parentValue == null ? p : parentValue.InverseTransformPoint(p);
            var d = new Vector3(l.x - localPos.x, l.y - localPos.y, l.z - localPos.z);
            var r = Rotate(Inv(localRot), d);
            return new Vector3(Div(r.x, localScl.x), Div(r.y, localScl.y), Div(r.z, localScl.z));
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space space)
        {
            var q = FromEuler(eulers);
            if (space == Space.Self) localRotation = Mul(localRot, q);
            else rotation = Mul(q, rotation);
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex() => parentValue == null ? Hierarchy.RootIndex(this) : parentValue.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, while Unity reorders root objects within
            // their scene.
            if (parentValue == null) return;
            var l = parentValue.children;
            l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // quaternion helpers (x, y, z, w), kept here so the hierarchy works on fields alone
        internal static Quaternion Mul(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        internal static Quaternion Inv(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        static Quaternion Norm(Quaternion q)
        {
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return n == 0f ? new Quaternion(0f, 0f, 0f, 1f) : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            var p = Mul(Mul(q, new Quaternion(v.x, v.y, v.z, 0f)), Inv(q));
            return new Vector3(p.x, p.y, p.z);
        }

        // Unity order: rotate around z, then x, then y
        internal static Quaternion FromEuler(Vector3 e)
        {
            double k = Math.PI / 360.0;
            var qx = new Quaternion((float)Math.Sin(e.x * k), 0f, 0f, (float)Math.Cos(e.x * k));
            var qy = new Quaternion(0f, (float)Math.Sin(e.y * k), 0f, (float)Math.Cos(e.y * k));
            var qz = new Quaternion(0f, 0f, (float)Math.Sin(e.z * k), (float)Math.Cos(e.z * k));
            return Mul(Mul(qy, qx), qz);
        }

        internal static Vector3 ToEuler(Quaternion q)
        {
            double sinx = 2.0 * (q.w * q.x - q.y * q.z);
            sinx = Math.Max(-1.0, Math.Min(1.0, sinx));
            double x = Math.Asin(sinx);
            double y, z;
            if (Math.Abs(sinx) < 0.9999)
            {
                y = Math.Atan2(2.0 * (q.w * q.y + q.x * q.z), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
                z = Math.Atan2(2.0 * (q.w * q.z + q.x * q.y), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
            }
            else
            {
                y = Math.Atan2(-2.0 * (q.x * q.z - q.w * q.y), 1.0 - 2.0 * (q.y * q.y + q.z * q.z));
                z = 0.0;
            }
            return new Vector3(Deg(x), Deg(y), Deg(z));
        }

        static float Deg(double r)
        {
            double d = r * 180.0 / Math.PI;
            if (d < 0) d += 360.0;
            if (d >= 360.0) d -= 360.0;
            return (float)d;
        }
    }
}
