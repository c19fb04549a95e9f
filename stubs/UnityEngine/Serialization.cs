// Stand-in for the Unity engine: what Unity's serializer does for the scripts. A new component's serialized fields
// (public or [SerializeField]) of string, array, List, UnityEvent and [Serializable] class types are never null, and
// Instantiate copies serialized fields, arrays and lists deeply, with references into the copied hierarchy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<Type> core = new HashSet<Type>
            { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>A [Serializable] class or struct of the game or the engine (not a .NET type).</summary>
        static bool IsSerializableClass(Type t) =>
            (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsPrimitive && !t.IsEnum
            && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System") && !typeof(Object).IsAssignableFrom(t);

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            Type e = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
            if (e is not null) return !e.IsArray && !IsList(e) && SerializableType(e);
            return (IsEngine(t) && t.IsValueType) || IsSerializableClass(t);
        }

        /// <summary>The fields Instantiate copies: the serialized ones of game types, every field of engine types
        /// (except the engine's own bookkeeping in Object/Component/Behaviour/MonoBehaviour/Transform).</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t is not null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (core.Contains(t)) continue;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (IsEngine(t)) { if (!f.IsLiteral) list.Add(f); continue; }
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType)) list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            ConstructorInfo c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return c is not null ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>The value a null serialized field of that type gets ("" / empty array / empty list / new event / new
        /// [Serializable] instance); null for other types.</summary>
        static object NewDefault(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t) || (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract)) return Activator.CreateInstance(t);
            if (!t.IsValueType && IsSerializableClass(t) && depth < 10) { object o = New(t); FillNulls(o, depth + 1); return o; }
            return null;
        }

        /// <summary>Gives null serialized fields of the game's types their defaults, recursively into [Serializable] values.</summary>
        internal static void FillNulls(object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (IsEngine(f.DeclaringType)) continue;
                object v = f.GetValue(target);
                if (v is null) { v = NewDefault(f.FieldType, depth); if (v is not null) f.SetValue(target, v); }
                else if (depth < 10 && IsSerializableClass(f.FieldType))
                {
                    FillNulls(v, depth + 1);
                    if (f.FieldType.IsValueType) f.SetValue(target, v);
                }
            }
        }

        sealed class Ctx
        {
            internal readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            internal readonly List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            internal Object Map(Object o) => map.TryGetValue(o, out object m) ? (Object)m : o;
        }

        internal static Object Instantiate(Object original)
        {
            // This stub accepts only a GameObject original; a component or any other Object fails
            // this cast with InvalidCastException. Unity can instantiate any Object, and for a
            // component it clones the whole GameObject and returns the matching component of the
            // copy.
            GameObject src = (GameObject)original;
            var ctx = new Ctx();
            GameObject clone = CloneTree(src, ctx);
            clone.m_name = src.m_name + "(Clone)";
            foreach (var p in ctx.pairs)
            {
                CopyFields(p.Key, p.Value, ctx, 0);
                if (p.Key is Behaviour b) ((Behaviour)p.Value).m_enabled = b.m_enabled;
            }
            Transform ct = clone.m_transform;
            ct.position = src.m_transform.position;
            ct.rotation = src.m_transform.rotation;
            if (clone.m_inBuild && Runtime.building)
            {
                foreach (MonoBehaviour b in clone.GetComponentsInChildren<MonoBehaviour>(true)) Runtime.pendingAwake.Add(b);
            }
            else Runtime.Activate(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject src, Ctx ctx)
        {
            var g = new GameObject(src.m_name) { m_activeSelf = src.m_activeSelf };
            if (src.m_transform is RectTransform) Runtime.MakeRect(g);
            Transform st = src.m_transform, gt = g.m_transform;
            gt.m_localPosition = st.m_localPosition;
            gt.m_localRotation = st.m_localRotation;
            gt.m_localScale = st.m_localScale;
            ctx.map[src] = g;
            ctx.map[st] = gt;
            ctx.pairs.Add(new KeyValuePair<Component, Component>(st, gt));
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component n = Runtime.CreateComponent(g, c.GetType());
                ctx.map[c] = n;
                ctx.pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in st.m_children)
            {
                GameObject cc = CloneTree(child.m_go, ctx);
                cc.m_transform.m_parent = gt;
                gt.m_children.Add(cc.m_transform);
            }
            return g;
        }

        static void CopyFields(object src, object dst, Ctx ctx, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                object v = f.GetValue(src);
                f.SetValue(dst, v is null && IsEngine(f.DeclaringType) ? null : Copy(v, f.FieldType, ctx, depth));
            }
        }

        static object Copy(object v, Type declared, Ctx ctx, int depth)
        {
            if (v is null) return NewDefault(declared, depth);
            Type t = v.GetType();
            if (v is Object o) return ctx.Map(o);
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 20) return v;
            if (v is UnityEventBase e)
            {
                var n = (UnityEventBase)Activator.CreateInstance(t, true);
                foreach (Delegate l in e.m_listeners) n.m_listeners.Add(Rebind(l, ctx));
                return n;
            }
            if (v is Array a)
            {
                Type et = t.GetElementType();
                Array n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), et, ctx, depth + 1), i);
                return n;
            }
            if (IsList(t))
            {
                Type et = t.GetGenericArguments()[0];
                var n = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) n.Add(Copy(x, et, ctx, depth + 1));
                return n;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry x in dict) n[x.Key] = Copy(x.Value, typeof(object), ctx, depth + 1);
                return n;
            }
            return v;
        }

        /// <summary>A listener whose target is an object in the copied hierarchy calls the copy.</summary>
        static Delegate Rebind(Delegate d, Ctx ctx)
        {
            if (!(d.Target is Object o)) return d;
            Object m = ctx.Map(o);
            return ReferenceEquals(m, o) ? d : Delegate.CreateDelegate(d.GetType(), m, d.Method);
        }
    }
}
