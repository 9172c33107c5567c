// Stand-in for Unity's Transform and RectTransform: the hierarchy, local/world positions and the UI rect size.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        // World position: the local positions summed up the tree (no rotation or scale here).
        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition;
            set => m_LocalPosition = m_Parent == null ? value : value - m_Parent.position;
        }

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value);
        }


        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent) return;
            for (var t = parent; t != null; t = t.m_Parent)
            {
                if (t == this) { Debug.LogError($"SetParent: '{name}' can't be its own ancestor."); return; }
            }
            var go = m_GameObject;
            bool wasActive = go.activeInHierarchy;
            var world = position;
            var oldRootKind = go.Root.m_Kind;
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (parent == null) go.m_Kind = oldRootKind; // a new root stays in the scene it was in
            if (worldPositionStays) position = world;
            Engine.OnHierarchyActiveChanged(go, wasActive);
        }
    }

    // Size comes from sizeDelta; positions are the Transform's.
    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta;
        [SerializeField] private Vector2 m_OffsetMax;

        internal RectTransform() { }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set => m_SizeDelta = value;
        }

        public Rect rect => new Rect(0f, -m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);

        // Offset of the upper-right corner from its anchor: setting it grows sizeDelta by the change.
        public Vector2 offsetMax
        {
            get => m_OffsetMax;
            set
            {
                m_SizeDelta += value - m_OffsetMax;
                m_OffsetMax = value;
            }
        }
    }
}
