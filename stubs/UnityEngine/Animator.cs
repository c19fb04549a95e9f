// Stand-in for the Unity engine: Animator. Nothing is animated: it keeps the state last played and its parameters.
// A scene builder attaches the events of a state's clip (AddStateEvent, AddIntegerEvent); they fire when the
// animator enters that state, after the clip's length of game time while the animator runs (0: the next frame).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        [Serializable]
        internal sealed class StateEvent { public string state, parameter; public int value; public float length; public UnityAction action; }

        internal string m_state = "";
        internal Dictionary<string, int> m_ints = new Dictionary<string, int>();
        internal List<StateEvent> m_events = new List<StateEvent>();

        /// <summary>The state last played (a builder may set the default state; setting it fires no events).</summary>
        public string CurrentState { get => m_state; set => m_state = value ?? ""; }

        /// <summary>The integer parameters set so far.</summary>
        public IReadOnlyDictionary<string, int> Integers => m_ints;

        /// <summary>When the animator enters stateName (Play), action runs after clipLength seconds.</summary>
        public void AddStateEvent(string stateName, float clipLength, UnityAction action) =>
            m_events.Add(new StateEvent { state = stateName, length = clipLength, action = action });

        /// <summary>When the integer parameter changes to value (SetInteger), action runs after clipLength seconds.</summary>
        public void AddIntegerEvent(string parameter, int value, float clipLength, UnityAction action) =>
            m_events.Add(new StateEvent { parameter = parameter, value = value, length = clipLength, action = action });

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);

        /// <summary>Enters the state: the events pending from the state played before are dropped.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_state = stateName ?? "";
            Runtime.CancelAnimEvents(this, null);
            foreach (StateEvent e in m_events.ToArray())
                if (e.parameter is null && e.state == m_state) Runtime.ScheduleAnimEvent(this, null, e.length, e.action);
        }

        public int GetInteger(string name) => m_ints.TryGetValue(name, out int v) ? v : 0;

        public void SetInteger(string name, int value)
        {
            int old = GetInteger(name);
            m_ints[name] = value;
            if (old == value) return;
            Runtime.CancelAnimEvents(this, name);
            foreach (StateEvent e in m_events.ToArray())
                if (e.parameter == name && e.value == value) Runtime.ScheduleAnimEvent(this, name, e.length, e.action);
        }
    }
}
