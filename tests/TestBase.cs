using System;
using System.IO;
using MelsaVo.Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine is static state, as Unity's is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelsaVo.Tests
{
    /// <summary>
    /// Base of the tests: a clean engine with the scene builders registered, the program's folder as
    /// Application.dataPath and a fresh temporary folder as persistentDataPath.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected string SaveDir { get; }

        protected EngineTest()
        {
            Engine.Reset();
            Application.dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
            SaveDir = Path.Combine(Path.GetTempPath(), "melsavo-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(SaveDir);
            Application.persistentDataPath = SaveDir;
            Application.productName = "MelsaVo";
            Screen.width = 1920;
            Screen.height = 1080;
            SceneBuilders.RegisterAll();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(SaveDir, true); } catch (IOException) { }
        }

        /// <summary>
        /// Clicks the UI button at path, then runs a frame; false when the button could not be clicked.
        /// </summary>
        protected static bool Press(string path)
        {
            bool clicked = Engine.Click(Engine.Find(path).GetComponent<Button>());
            Engine.RunFrame();
            return clicked;
        }

        /// <summary>
        /// Presses and releases a mouse button wherever the pointer is, a frame each.
        /// </summary>
        protected static void MouseClick(int button = 0)
        {
            Engine.SetMouseButton(button, true);
            Engine.RunFrame();
            Engine.SetMouseButton(button, false);
            Engine.RunFrame();
        }

        /// <summary>
        /// Puts the pointer over the object at path and clicks the left button there.
        /// </summary>
        protected static void ClickOn(string path)
        {
            Engine.PointerOver = Engine.Find(path);
            MouseClick();
        }

        /// <summary>
        /// Presses and releases a key, then lets a scene that it loads start.
        /// </summary>
        protected static void Key(KeyCode key)
        {
            Engine.SetKey(key, true);
            Engine.RunFrame();
            Engine.SetKey(key, false);
            Engine.RunFrames(2);
        }

        /// <summary>
        /// Runs test with a Cheats file beside the program, as the game keeps its cheats.
        /// </summary>
        protected static void WithCheats(Action test)
        {
            string file = Path.Combine(Application.dataPath, "Cheats");
            File.WriteAllText(file, "");
            try
            {
                test();
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
