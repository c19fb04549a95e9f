// Stand-in for the Unity engine: UnityEvent and UnityAction (UnityEngine.Events).
// Scene builders wire a scene's inspector events with AddListener; Instantiate copies the listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_listeners = new List<Delegate>();

        internal void Add(Delegate d) { if (d is not null) m_listeners.Add(d); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (Delegate d in m_listeners.ToArray()) ((UnityAction)d)(); }
    }
}
