// Stand-in for the Unity engine: the host-facing control, which is not part of Unity. The host program and the
// tests use it to register scenes and assets, load scenes, run frames and give input.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Where Debug.Log and the exceptions thrown by messages are printed.</summary>
        public static Action<string> Log { get; } = Console.WriteLine;

        /// <summary>Length of a frame in seconds (Time.deltaTime).</summary>
        internal const float FrameStep = 1f / 60f;

        /// <summary>A clean engine: every object, asset, scene, coroutine, timer and pending load is forgotten (objects
        /// compare equal to null afterwards, with no messages), input released, time 0, no pointer,
        /// no GUI label or cursor, Random reseeded, Screen 1920x1080, systemLanguage English. The
        /// Application paths and product name stay as set; static fields of the game are not the engine's business.</summary>
        public static void Reset()
        {
            Runtime.Reset();
            Time.s_frame = 0;
            Time.s_time = 0;
            Input.Reset();
            GUI.LastLabel = null;
            Cursor.Reset();
            Random.InitState(0);
            Screen.width = 1920;
            Screen.height = 1080;
            Application.systemLanguage = SystemLanguage.English;
        }

        /// <summary>Registers the builder of a scene: it creates the scene's objects when the scene loads.</summary>
        public static void RegisterScene(string name, Action build) => Runtime.scenes[name] = build;

        /// <summary>Registers an asset that Resources.Load(path) returns.</summary>
        public static void RegisterAsset(string path, Object asset) => Runtime.assets[path] = asset;

        /// <summary>A new prefab asset: in no scene, gets no messages, survives scene loads; what is parented under it
        /// is an asset too. Instantiate makes scene copies of it.</summary>
        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name);
            go.m_asset = true;
            return go;
        }

        /// <summary>A blank placeholder sprite with that name.</summary>
        public static Sprite BlankSprite(string name) => Sprite.Blank(name);

        /// <summary>Loads a scene at once (what the end of a frame does for SceneManager.LoadScene).</summary>
        public static void LoadScene(string name)
        {
            Runtime.pendingScene = null;
            Runtime.LoadNow(name);
        }

        public static void RunFrame() => Runtime.RunFrame();

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Runtime.RunFrame();
        }

        /// <summary>Runs ceil(seconds / FrameStep) frames.</summary>
        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / (double)FrameStep - 1e-4));

        /// <summary>The object the pointer is over (null: none). It gets mouse messages if it is active and has an
        /// enabled Collider2D.</summary>
        public static GameObject PointerOver { set => Runtime.pointerOver = value; }

        /// <summary>Holds a mouse button (0 left, 1 right, 2 middle) down or releases it, from the next frame on.</summary>
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);

        /// <summary>Holds a key down or releases it, from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) Input.held.Add(key); else Input.held.Remove(key);
        }

        /// <summary>Clicks a UI button: its onClick runs if it is active in the hierarchy, enabled and interactable.</summary>
        public static bool Click(Button button)
        {
            if (!button || button.m_go.m_asset || !button.isActiveAndEnabled || !button.interactable) return false;
            try { button.onClick.Invoke(); }
            catch (Exception e) { Runtime.LogException(e, button, "onClick"); }
            return true;
        }

        /// <summary>Sends OnApplicationFocus(focused) to every active, enabled behaviour at once.</summary>
        public static void SetFocus(bool focused) => Runtime.SendAll("OnApplicationFocus", false, focused);

        public static string ActiveSceneName => Runtime.activeScene;

        /// <summary>The root objects of the scene and the DontDestroyOnLoad ones, in creation order.</summary>
        public static IEnumerable<GameObject> SceneRoots
        {
            get
            {
                foreach (GameObject go in Runtime.objects.ToArray())
                    if (!go.m_destroyed && !go.m_asset && go.m_transform.m_parent is null) yield return go;
            }
        }

        /// <summary>The scene object at a path "Root/Child/Grandchild" (active or not); a segment that is a number
        /// names the child at that index when no child has that name. Null if none.</summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var level = new List<GameObject>(SceneRoots);
            GameObject found = null;
            foreach (string part in path.Trim('/').Split('/'))
            {
                found = level.Find(g => g.name == part);
                if (found is null && int.TryParse(part, out int i) && i >= 0 && i < level.Count) found = level[i];
                if (found is null) return null;
                level = new List<GameObject>();
                foreach (Transform t in found.m_transform.m_children) level.Add(t.m_go);
            }
            return found;
        }
    }
}
