// Stand-in for the Unity engine: Transform (parent, children, position, scale) and RectTransform.
// Rotation is kept but not applied: position = parent's position + localPosition scaled by the parent's scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition, m_localScale = Vector3.one;
        internal Quaternion m_localRotation = Quaternion.identity;

        internal Transform() { }

        public Transform root { get { Transform t = this; while (t.m_parent is not null) t = t.m_parent; return t; } }
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];

        public void SetParent(Transform parent) => Runtime.SetParent(this, parent);

        /// <summary>
        /// Enumerates a copy of the child list taken when the enumerator is made, so reparenting
        /// children inside a foreach does not change what is visited; Unity's Transform enumerator
        /// reads the live children by index instead.
        /// </summary>
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }

        public Vector3 lossyScale => m_parent is null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 position
        {
            get => m_parent is null ? m_localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition);
            set => m_localPosition = m_parent is null ? value : Vector3.Unscale(value - m_parent.position, m_parent.lossyScale);
        }

        public Quaternion rotation
        {
            get => m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
    }

    /// <summary>The transform of a UI object. anchoredPosition is localPosition's x and y.</summary>
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_sizeDelta = new Vector2(100, 100);
        internal RectTransform() { }

        public Vector2 sizeDelta { get => m_sizeDelta; set => m_sizeDelta = value; }
        public Vector2 anchoredPosition
        {
            get => new Vector2(m_localPosition.x, m_localPosition.y);
            set => m_localPosition = new Vector3(value.x, value.y, m_localPosition.z);
        }
    }
}
