// Stands in for Unity's Transform and RectTransform: a plain TRS hierarchy with children in sibling order.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Children are kept in a list in sibling order, and world position, rotation and scale are
    /// composed up the parent chain from local values; as in Unity, SetParent can keep the world
    /// pose.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal Transform Root { get { var t = this; while (t.parent_ != null) t = t.parent_; return t; } }

        // Local point to world point through the parent chain.
        internal Vector3 Apply(Vector3 p)
        {
            for (var t = this; t != null; t = t.parent_) p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
            return p;
        }
        internal Vector3 Unapply(Vector3 p)
        {
            if (parent_ != null) p = parent_.Unapply(p);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 position
        {
            get => parent_ == null ? localPosition : parent_.Apply(localPosition);
            set => localPosition = parent_ == null ? value : parent_.Unapply(value);
        }
        public Quaternion rotation
        {
            get => parent_ == null ? localRotation : parent_.rotation * localRotation;
            set => localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value;
        }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale);

        public Transform parent => parent_;

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (p == parent_) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.live;
            Attach(p, -1);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (was != gameObject.live) { if (was) Host.Deactivate(gameObject); else Host.Activate(gameObject); }
        }

        // Re-links without touching local values or sending messages.
        internal void Attach(Transform p, int index)
        {
            parent_?.children.Remove(this);
            parent_ = p;
            if (p != null) p.children.Insert(index < 0 || index > p.children.Count ? p.children.Count : index, this);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public int GetSiblingIndex() => parent_ == null ? 0 : parent_.children.IndexOf(this);
        public void SetSiblingIndex(int index) { if (parent_ != null) Attach(parent_, System.Math.Max(0, System.Math.Min(index, parent_.children.Count - 1))); }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() { if (parent_ != null) Attach(parent_, -1); }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// In this stub anchoredPosition is just localPosition's x and y, and rect below comes only
        /// from sizeDelta and pivot; Unity's RectTransform measures both against its anchors and
        /// the parent's rect.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        // Bottom-left, top-left, top-right, bottom-right, in world space.
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = Apply(new Vector3(r.xMin, r.yMin, 0));
            corners[1] = Apply(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = Apply(new Vector3(r.xMax, r.yMax, 0));
            corners[3] = Apply(new Vector3(r.xMax, r.yMin, 0));
        }
    }
}
