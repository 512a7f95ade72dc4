// Stand-in for UnityEngine.Transform and RectTransform (Unity can't run here): the hierarchy and its
// local/world position, rotation and scale maths. Every GameObject here carries a RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        [SerializeField]
        internal Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField]
        internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField]
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = Quaternion.Normalize(value); } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        /// <summary>
        /// Unlike Unity's Transform.up, which can also be set to turn the transform, this stub's up
        /// can only be read.
        /// </summary>
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) { return m_Children[index]; }

        public IEnumerator GetEnumerator() { return new List<Transform>(m_Children).GetEnumerator(); }

        /// <summary>The child at a path of names ("a/b"), inactive ones included; null if none.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.m_GameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Divide(p.x, m_LocalScale.x), Divide(p.y, m_LocalScale.y), Divide(p.z, m_LocalScale.z));
        }

        private static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion r = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * r;
            else rotation = r * rotation;
        }

        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        /// <summary>Moves this under parent (null: a scene root), as the last child; keeps the world pose if asked.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent) return;
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (t == this) return;
            }
            GameObject go = m_GameObject;
            bool wasLive = go.IsLive;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool inScene = root.m_GameObject.m_InScene;

            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else PlayerLoop.roots.Remove(go);
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
            }
            else
            {
                go.m_InScene = inScene;
                if (inScene) PlayerLoop.roots.Add(go);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }

            bool live = go.IsLive;
            if (live && !wasLive) PlayerLoop.Activated(go);
            else if (wasLive && !live) PlayerLoop.Deactivated(go);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent.m_Children.Insert(Mathf.Clamp(index, 0, m_Parent.m_Children.Count), this);
            }
            else if (PlayerLoop.roots.Remove(m_GameObject))
            {
                PlayerLoop.roots.Insert(Mathf.Clamp(index, 0, PlayerLoop.roots.Count), m_GameObject);
            }
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
    }

    /// <summary>
    /// A Transform with a UI rectangle. anchoredPosition is the pivot's offset from the anchor reference point
    /// in the parent's rect, so it equals localPosition's x/y for the default centred anchors and pivots.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// In this stub, anchorMin, anchorMax and pivot exist only as serialized fields, so code
        /// can't change them; Unity's RectTransform offers all three as public properties that can
        /// be read and set.
        /// </summary>
        [SerializeField]
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField]
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField]
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField]
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        private Rect ParentRect { get { return m_Parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); } }

        private Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                return new Vector2(pr.x + pr.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                    pr.y + pr.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 r = AnchorReference;
                return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference;
                m_LocalPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 p = anchoredPosition;
                return new Vector3(p.x, p.y, m_LocalPosition.z);
            }
            set
            {
                anchoredPosition = value;
                m_LocalPosition.z = value.z;
            }
        }

        /// <summary>The rectangle in local space: the size is sizeDelta plus the anchors' share of the parent's size.</summary>
        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 size = new Vector2(m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * pr.width,
                    m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * pr.height);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        /// <summary>The rect's corners in world space: bottom left, top left, top right, bottom right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }
}
