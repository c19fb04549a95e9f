// Stand-in for the Unity engine: Component (a part of a GameObject) and Behaviour (a component that can be
// enabled and disabled), plus the component attributes the engine reads.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_go;
        internal long m_seq;

        public GameObject gameObject => m_go;
        public Transform transform => m_go?.m_transform;

        internal override string GetName() => m_go is not null ? m_go.m_name : m_name;
        internal override void SetName(string value) { if (m_go is not null) m_go.m_name = value; else m_name = value; }
        internal override bool Alive => !m_destroyed && m_go is not null && !m_go.m_destroyed;

        public T GetComponent<T>() => m_go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        /// <summary>Turning it off sends OnDisable, turning it on OnEnable (when the object is active).</summary>
        public bool enabled
        {
            get => m_enabled;
            set { if (m_enabled == value) return; m_enabled = value; Runtime.EnabledChanged(this); }
        }

        public bool isActiveAndEnabled => m_enabled && m_go is not null && m_go.activeInHierarchy;
    }

    /// <summary>AddComponent adds the required components first (RectTransform turns the transform into one).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
