// Stand-in for the Unity engine: Application, Screen, Time, Debug, Random, Cursor and the immediate-mode GUI.
// The host and the tests set Application's paths, names and language and the screen size.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath { get; set; } = "";
        public static string persistentDataPath { get; set; } = "";
        public static string productName { get; set; } = "";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    /// <summary>Time passes only as the host runs frames: each frame is Engine.FrameStep seconds long.</summary>
    public static class Time
    {
        internal static double s_time;
        internal static long s_frame;

        public static float deltaTime => Engine.FrameStep;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
    }

    /// <summary>Random numbers; Engine.Reset seeds them with a fixed seed so runs repeat.</summary>
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        /// <summary>The texture last given to SetCursor (null: the system cursor).</summary>
        public static Texture2D CurrentTexture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => CurrentTexture = texture;
        internal static void Reset() => CurrentTexture = null;
    }

    public static class GUI
    {
        /// <summary>The text of the last label drawn in this frame's OnGUI (null when none).</summary>
        public static string LastLabel { get; internal set; }

        public static void Label(Rect position, string text, GUIStyle style) => LastLabel = text;
    }

    [Serializable]
    public sealed class GUIStyle { }

    public enum SystemLanguage
    {
        Czech, Dutch, English, French, German, Italian, Japanese, Portuguese, Russian, Spanish
    }
}
