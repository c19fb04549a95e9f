// Stand-in for the Unity engine: the engine's internal state and its player loop (object lifetime, messages,
// coroutines, Invoke timers, mouse messages, scene loads). Engine.cs is the host-facing side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal sealed class InvokeTimer { public MonoBehaviour owner; public string method; public double at; public long frame; }
        internal sealed class AnimEvent { public Animator animator; public string parameter; public UnityAction action; public double remaining; public long frame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        internal static readonly List<AnimEvent> animEvents = new List<AnimEvent>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<(Object obj, double at)> timedDestroys = new List<(Object obj, double at)>();
        internal static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static string activeScene = "", pendingScene;
        internal static AsyncOperation pendingOp;
        internal static bool building;
        internal static GameObject pointerOver, hovered, pressed;
        static long seq;

        internal static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); animEvents.Clear();
            pendingDestroy.Clear(); timedDestroys.Clear(); pendingAwake.Clear(); scenes.Clear(); assets.Clear();
            activeScene = ""; pendingScene = null; pendingOp = null; building = false;
            pointerOver = hovered = pressed = null;
        }

        // ---- objects and components ----

        internal static void RegisterObject(GameObject go) { go.m_inBuild = building; objects.Add(go); }

        internal static void Attach(Component c, GameObject go) { c.m_go = go; c.m_seq = ++seq; go.m_components.Add(c); }

        /// <summary>True while a scene builder runs and the object belongs to that scene: no messages yet.</summary>
        static bool Quiet(GameObject go) => building && go.m_inBuild;

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type is null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a component type");
            if (type == typeof(RectTransform)) return MakeRect(go);
            if (typeof(Transform).IsAssignableFrom(type)) return go.m_transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(r.m_Type0) is null) AddComponent(go, r.m_Type0);
            Component c = CreateComponent(go, type);
            if (c is MonoBehaviour b && !go.m_asset)
            {
                if (Quiet(go)) pendingAwake.Add(b);
                else if (go.activeInHierarchy) AwakeAndEnable(b);
            }
            return c;
        }

        /// <summary>Creates and attaches a component without messages; its serialized fields get their non-null defaults.</summary>
        internal static Component CreateComponent(GameObject go, Type type)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            Component c;
            ConstructorInfo ctor = type.GetConstructor(all, null, Type.EmptyTypes, null);
            if (ctor is not null) c = (Component)ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, null, null);
            else
            {
                // No parameterless constructor (as MelsaVo.Number): create it bare and run the nearest base constructor.
                c = (Component)RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type.BaseType; t is not null; t = t.BaseType)
                {
                    ConstructorInfo bc = t.GetConstructor(all, null, Type.EmptyTypes, null);
                    if (bc is not null) { bc.Invoke(c, null); break; }
                }
            }
            Attach(c, go);
            Cloner.FillNulls(c, 0);
            if (c is MonoBehaviour b) behaviours.Add(b);
            return c;
        }

        /// <summary>Turns the object's Transform into a RectTransform with the same place in the hierarchy.</summary>
        internal static RectTransform MakeRect(GameObject go)
        {
            if (go.m_transform is RectTransform rt) return rt;
            Transform old = go.m_transform;
            rt = new RectTransform { m_parent = old.m_parent, m_localPosition = old.m_localPosition, m_localRotation = old.m_localRotation, m_localScale = old.m_localScale };
            rt.m_children.AddRange(old.m_children);
            foreach (Transform c in rt.m_children) c.m_parent = rt;
            if (old.m_parent is not null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            rt.m_go = go;
            rt.m_seq = old.m_seq;
            go.m_components[go.m_components.IndexOf(old)] = rt;
            go.m_transform = rt;
            old.m_destroyed = true;
            return rt;
        }

        internal static void SetParent(Transform t, Transform parent)
        {
            if (parent is not null && parent.m_go is not null && !ReferenceEquals(parent.m_go.m_transform, parent)) parent = parent.m_go.m_transform; // replaced by a RectTransform
            t = t.m_go.m_transform;
            if (ReferenceEquals(t.m_parent, parent)) return;
            GameObject go = t.m_go;
            bool wasOn = !go.m_asset && go.activeInHierarchy;
            Vector3 pos = t.position, scale = t.lossyScale;
            Quaternion rot = t.rotation;
            GameObject oldRoot = t.root.m_go;
            t.m_parent?.m_children.Remove(t);
            t.m_parent = parent;
            if (parent is not null)
            {
                parent.m_children.Add(t);
                SetAsset(go, parent.m_go.m_asset);
            }
            else go.m_dontDestroy = oldRoot.m_dontDestroy;
            t.position = pos;
            t.rotation = rot;
            t.m_localScale = parent is null ? scale : Vector3.Unscale(scale, parent.lossyScale);
            bool nowOn = !go.m_asset && go.activeInHierarchy;
            if (wasOn != nowOn && go.Alive && !Quiet(go))
            {
                if (nowOn) Activate(go); else Deactivate(go);
            }
        }

        static void SetAsset(GameObject go, bool asset)
        {
            go.m_asset = asset;
            foreach (Transform c in go.m_transform.m_children) SetAsset(c.m_go, asset);
        }

        // ---- activation and messages ----

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_activeSelf == value) return;
            bool was = go.activeInHierarchy;
            go.m_activeSelf = value;
            if (go.m_asset || Quiet(go) || !go.Alive || was == go.activeInHierarchy) return;
            if (value) Activate(go); else Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour b) || !b.Alive || b.m_go.m_asset || Quiet(b.m_go)) return;
            if (b.m_enabled)
            {
                if (!b.m_live && b.m_awoken && b.m_go.activeInHierarchy) { b.m_live = true; Send(b, "OnEnable"); }
            }
            else if (b.m_live) { b.m_live = false; Send(b, "OnDisable"); }
        }

        /// <summary>Awake (first time) and OnEnable for the behaviours of an object that became active, and its children.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.Alive || go.m_asset || !go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour b) AwakeAndEnable(b);
            }
            foreach (Transform child in go.m_transform.m_children.ToArray()) Activate(child.m_go);
        }

        internal static void AwakeAndEnable(MonoBehaviour b)
        {
            if (!b.Alive || b.m_go.m_asset || !b.m_go.activeInHierarchy) return;
            if (!b.m_awoken) { b.m_awoken = true; Send(b, "Awake"); }
            if (b.m_enabled && !b.m_live && b.Alive && b.m_go.activeInHierarchy) { b.m_live = true; Send(b, "OnEnable"); }
        }

        /// <summary>OnDisable for the live behaviours of an object that became inactive, and its children; stops their coroutines.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour b)) continue;
                if (b.m_live) { b.m_live = false; Send(b, "OnDisable"); }
                StopCoroutines(b);
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
                if (child.m_go.m_activeSelf) Deactivate(child.m_go);
        }

        static MethodInfo Method(Type type, string name, int args)
        {
            if (!methods.TryGetValue(type, out var d)) methods[type] = d = new Dictionary<string, MethodInfo>();
            string key = args == 0 ? name : name + "(bool)";
            if (d.TryGetValue(key, out MethodInfo m)) return m;
            Type[] sig = args == 0 ? Type.EmptyTypes : new[] { typeof(bool) };
            for (Type t = type; m is null && t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, sig, null);
            return d[key] = m;
        }

        /// <summary>Calls a message by reflection (any access, on the type and its bases); an exception is printed.
        /// A message that returns IEnumerator runs as a coroutine.</summary>
        internal static void Send(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = Method(b.GetType(), name, args.Length);
            if (m is null) return;
            try
            {
                object r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null);
                if (r is IEnumerator e && b.Alive && b.m_go.activeInHierarchy) StartCoroutine(b, e);
            }
            catch (Exception e) { LogException(e, b, name); }
        }

        internal static void LogException(Exception e, Object where, string what)
        {
            string[] stack = (e.StackTrace ?? "").Split('\n');
            string at = string.Join("\n", stack.Take(3).Select(s => s.TrimEnd()));
            Engine.Log(e.GetType().FullName + ": " + e.Message + " (" + (where is not null ? where.GetType().Name : "") + "." + what + ")" + (at.Length > 0 ? "\n" + at : ""));
        }

        static bool Live(MonoBehaviour b) => b.m_live && b.Alive && !b.m_go.m_asset;

        internal static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Live(b) && !b.m_started) { b.m_started = true; Send(b, "Start"); }
        }

        internal static void SendAll(string message, bool startedOnly, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Live(b) && (b.m_started || !startedOnly)) Send(b, message, args);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj)
        {
            if ((object)obj is null || obj.m_destroyed) return;
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            Cleanup();
        }

        static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            switch (o)
            {
                case GameObject g: DestroyTree(g); break;
                // A Transform can reach this case too: it is marked destroyed and removed from its
                // object. Unity refuses to destroy a Transform component and logs an error
                // instead.
                case Component c:
                    if (c is MonoBehaviour b && c.Alive)
                    {
                        if (b.m_live) { b.m_live = false; Send(b, "OnDisable"); }
                        StopCoroutines(b);
                        if (b.m_awoken) Send(b, "OnDestroy");
                    }
                    c.m_destroyed = true;
                    c.m_go?.m_components.Remove(c);
                    break;
                default: o.m_destroyed = true; break;
            }
        }

        internal static void DestroyTree(GameObject g)
        {
            if (g.m_destroyed) return;
            if (!g.m_asset && g.activeInHierarchy) Deactivate(g);
            SendOnDestroy(g);
            g.m_transform.m_parent?.m_children.Remove(g.m_transform);
            MarkDestroyed(g);
        }

        static void SendOnDestroy(GameObject g)
        {
            foreach (Component c in g.m_components.ToArray())
                if (c is MonoBehaviour b && b.m_awoken && b.Alive) { StopCoroutines(b); Send(b, "OnDestroy"); }
            foreach (Transform t in g.m_transform.m_children.ToArray()) SendOnDestroy(t.m_go);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.m_destroyed = true;
            foreach (Component c in g.m_components) c.m_destroyed = true;
            foreach (Transform t in g.m_transform.m_children) MarkDestroyed(t.m_go);
        }

        static void Cleanup()
        {
            objects.RemoveAll(o => o.m_destroyed);
            behaviours.RemoveAll(b => !b.Alive);
            coroutines.RemoveAll(c => c.m_done || !c.m_owner.Alive);
            invokes.RemoveAll(t => !t.owner.Alive);
            animEvents.RemoveAll(e => !e.animator.Alive);
        }

        // ---- coroutines, Invoke, animation events ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (c.m_owner == (object)owner) c.Stop();
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.m_done) continue;
                if (!c.OwnerRuns) c.Stop();
                else if (c.Ready) c.Step();
            }
            coroutines.RemoveAll(c => c.m_done);
        }

        static void RunInvokes()
        {
            foreach (InvokeTimer t in invokes.ToArray())
            {
                if (!t.owner.Alive) { invokes.Remove(t); continue; }
                if (Time.s_frame <= t.frame || Time.s_time + 1e-5 < t.at || !invokes.Remove(t)) continue;
                Send(t.owner, t.method);
            }
            foreach ((Object obj, double at) d in timedDestroys.ToArray())
                if (Time.s_time + 1e-5 >= d.at && timedDestroys.Remove(d)) Destroy(d.obj);
        }

        internal static void ScheduleAnimEvent(Animator a, string parameter, float length, UnityAction action) =>
            animEvents.Add(new AnimEvent { animator = a, parameter = parameter, action = action, remaining = length, frame = Time.s_frame });

        internal static void CancelAnimEvents(Animator a, string parameter) =>
            animEvents.RemoveAll(e => e.animator == (object)a && e.parameter == parameter);

        /// <summary>A clip's time passes only while its animator is enabled on an active object.</summary>
        static void RunAnimEvents()
        {
            foreach (AnimEvent e in animEvents.ToArray())
            {
                if (!e.animator.Alive) { animEvents.Remove(e); continue; }
                if (Time.s_frame <= e.frame || !e.animator.isActiveAndEnabled || e.animator.m_go.m_asset) continue;
                e.remaining -= Time.deltaTime;
                if (e.remaining > 1e-5 || !animEvents.Remove(e)) continue;
                try { e.action?.Invoke(); }
                catch (Exception ex) { LogException(ex, e.animator, "animation event"); }
            }
        }

        // ---- mouse ----

        static bool Pointable(GameObject go)
        {
            if ((object)go is null || !go.Alive || go.m_asset || !go.activeInHierarchy) return false;
            // In this stub, only an enabled Collider2D makes an object receive mouse messages.
            // Unity also sends them to objects with a 3D Collider.
            foreach (Component c in go.m_components) if (c is Collider2D col && col.enabled) return true;
            return false;
        }

        /// <summary>Mouse messages go to every behaviour of the object, enabled or not (as SendMessage does).</summary>
        static void SendMouse(GameObject go, string message)
        {
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour b && b.m_awoken && b.Alive && go.activeInHierarchy) Send(b, message);
        }

        static void MouseMessages()
        {
            GameObject over = Pointable(pointerOver) ? pointerOver : null;
            if (!ReferenceEquals(hovered, over))
            {
                if (hovered is not null && hovered.Alive) SendMouse(hovered, "OnMouseExit");
                hovered = over;
                if (over is not null) SendMouse(over, "OnMouseEnter");
            }
            if (over is not null && over.Alive) SendMouse(over, "OnMouseOver");
            if (Input.GetMouseButtonDown(0) && over is not null && over.Alive) { pressed = over; SendMouse(over, "OnMouseDown"); }
            if (Input.GetMouseButtonUp(0) && pressed is not null)
            {
                GameObject p = pressed;
                pressed = null;
                if (p.Alive)
                {
                    SendMouse(p, "OnMouseUp");
                    if (ReferenceEquals(p, over)) SendMouse(p, "OnMouseUpAsButton");
                }
            }
        }

        // ---- frame and scenes ----

        internal static void RunFrame()
        {
            Time.s_frame++;
            Time.s_time += Time.deltaTime;
            RunStarts();
            // FixedUpdate is sent exactly once per frame here, just before Update. Unity instead
            // runs it on its fixed timestep, which can mean zero or several times in one frame.
            SendAll("FixedUpdate", true);
            Input.NextFrame();
            MouseMessages();
            RunStarts();
            SendAll("Update", true);
            // This stub sends no LateUpdate. Unity calls LateUpdate on enabled behaviours after
            // Update and after the coroutines that wait on null.
            RunCoroutines();
            RunInvokes();
            RunAnimEvents();
            GUI.LastLabel = null;
            // OnGUI is sent once per frame here. Unity calls it once per GUI event, so possibly
            // several times in one frame.
            SendAll("OnGUI", false);
            FlushDestroys();
            if (pendingScene is not null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadNow(s);
            }
        }

        internal static void RequestLoad(string name) => pendingScene = name;

        /// <summary>Destroys the scene's objects (not DontDestroyOnLoad ones), runs the builder, then Awake/OnEnable in creation order.</summary>
        internal static void LoadNow(string name)
        {
            // A scene name that was never registered throws KeyNotFoundException here, from inside
            // RunFrame when the load was requested. Unity instead logs an error that the scene
            // cannot be loaded and keeps the current scene.
            Action build = scenes[name];
            FlushDestroys();
            foreach (GameObject root in objects.ToArray())
                if (!root.m_destroyed && !root.m_asset && root.m_transform.m_parent is null && !root.m_dontDestroy) DestroyTree(root);
            Cleanup();
            activeScene = name;
            pendingAwake.Clear();
            building = true;
            try { build(); }
            catch (Exception e) { LogException(e, null, "build scene " + name); }
            finally { building = false; }
            foreach (GameObject go in objects) go.m_inBuild = false;
            MonoBehaviour[] awake = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (MonoBehaviour b in awake) AwakeAndEnable(b);
            FlushDestroys();
            if (pendingOp is not null) { pendingOp.m_done = true; pendingOp = null; }
        }
    }
}
