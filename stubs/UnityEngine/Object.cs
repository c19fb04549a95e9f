// Stand-in for the Unity engine: UnityEngine.Object, the base of everything the engine owns.
// A destroyed object compares equal to null (==, Equals, and `if (obj)`), as in Unity.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name = "";
        internal bool m_destroyed;

        public string name { get => GetName(); set => SetName(value); }

        internal virtual string GetName() => m_name;
        internal virtual void SetName(string value) => m_name = value;
        internal virtual bool Alive => !m_destroyed;

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && !Alive;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x is null || !x.Alive, yNull = (object)y is null || !y.Alive;
            if ((object)x is null || (object)y is null) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => (object)o is not null && o.Alive;

        public static Object Instantiate(Object original) => Cloner.Instantiate(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);

        /// <summary>Destroys the object at the end of the frame (a GameObject with its children).</summary>
        public static void Destroy(Object obj) => Runtime.Destroy(obj);

        /// <summary>Destroys the object at the end of the frame in which t more seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t) => Runtime.timedDestroys.Add((obj, Time.s_time + t));

        /// <summary>Keeps the object's root across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is not null) go.transform.root.gameObject.m_dontDestroy = true;
        }
    }
}
