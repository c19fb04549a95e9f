/*
 * Scene names must match the Scenes member names exactly, since each call converts by name.
 */
using System;
using UnityEngine.SceneManagement;

namespace MelsaVo
{
    /// <summary>
    /// Loads scenes by their Scenes value.
    /// </summary>
    public static class ScenesController
    {
        public static void LoadScene(Scenes scene)
        {
            SceneManager.LoadScene(scene.ToString());
        }

        public static void LoadSceneAsync(Scenes scene)
        {
            SceneManager.LoadSceneAsync(scene.ToString());
        }

        public static Scenes GetActiveSceneName()
        {
            // Enum.Parse throws ArgumentException when the active scene's name is not a Scenes
            // member.
            return (Scenes)Enum.Parse(typeof(Scenes), SceneManager.GetActiveScene().name);
        }
    }
}
