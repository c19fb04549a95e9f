using System;
using System.IO;
using MelsaVo.Host;
using UnityEngine;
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
    }
}
