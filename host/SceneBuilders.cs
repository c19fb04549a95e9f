using UnityEngine;

namespace MelsaVo.Host
{
    /// <summary>
    /// The scene builders: each scene's file adds its Build method to this partial class and one line to RegisterAll.
    /// </summary>
    public static partial class SceneBuilders
    {
        /// <summary>
        /// Registers every scene's builder with the engine.
        /// </summary>
        public static void RegisterAll()
        {
            Engine.RegisterScene("Loader", BuildLoader);
            Engine.RegisterScene("Title", BuildTitle);
            Engine.RegisterScene("Map", BuildMap);
            Engine.RegisterScene("Gameplay", BuildGameplay);
            Engine.RegisterScene("Minigame", BuildMinigame);
        }
    }
}
