// Stand-in for Unity's UnityEngine.Transform and RectTransform (no Unity here): the parent/child tree and plain geometry.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        protected Transform() { }

        // ---- hierarchy ----
        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentRef)) return;
            for (Transform p = parent; p != null; p = p.parentRef)
                if (ReferenceEquals(p, this)) throw new InvalidOperationException("SetParent: a transform cannot be its own ancestor");
            Vector3 pos = position, scl = lossyScale;
            Quaternion rot = rotation;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parentRef != null ? parentRef.lossyScale : Vector3.one;
                localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
            }
            if (gameObjectRef != null) Engine.RefreshTree(gameObjectRef);
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        internal void SetParentRaw(Transform parent)
        {
            if (parentRef != null) parentRef.children.Remove(this);
            parentRef = parent;
            if (parent != null) parent.children.Add(this);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in current.children) if (!c.destroyed && c.name == part) { next = c; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentRef) if (ReferenceEquals(t, parent)) return true;
            return false;
        }

        /// <summary>
        /// A root transform gives 0 here, while Unity gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() { return parentRef == null ? 0 : parentRef.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            // Roots are not reordered here, while Unity moves a root among the scene's root
            // objects.
            if (parentRef == null) return;
            var list = parentRef.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // ---- geometry ----
        public virtual Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScl;
                for (Transform p = parentRef; p != null; p = p.parentRef)
                    s = new Vector3(s.x * p.localScl.x, s.y * p.localScl.y, s.z * p.localScl.z);
                return s;
            }
        }

        public Vector3 position
        {
            get { return parentRef == null ? localPosition : parentRef.TransformPoint(localPosition); }
            set { localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentRef == null ? localRot : parentRef.rotation * localRot; }
            set { localRot = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            return position + rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }

        internal virtual void CopyLocalValues(Transform from)
        {
            localPos = from.localPos;
            localRot = from.localRot;
            localScl = from.localScl;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        // The anchored position is kept as the x/y of the local position (anchors' reference point taken as the origin).
        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        internal override void CopyLocalValues(Transform from)
        {
            base.CopyLocalValues(from);
            if (from is RectTransform r)
            {
                anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta;
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
