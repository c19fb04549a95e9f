// Stand-in for the Unity engine: SceneManager. The host registers a builder per scene name (Engine.RegisterScene);
// a load happens at the end of the frame: the scene's objects (not DontDestroyOnLoad ones) are destroyed, the
// builder runs, then Awake/OnEnable.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_name;
        public string name => m_name ?? "";
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { m_name = Runtime.activeScene };

        public static void LoadScene(string sceneName) => Runtime.RequestLoad(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Runtime.RequestLoad(sceneName);
            if (Runtime.pendingOp is not null) Runtime.pendingOp.m_done = true;
            return Runtime.pendingOp = new AsyncOperation();
        }
    }
}

namespace UnityEngine
{
    /// <summary>A scene load in progress; done once the scene is built.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone => m_done;
    }
}
