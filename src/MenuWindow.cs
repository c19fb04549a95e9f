namespace MelsaVo
{
    /// <summary>
    /// Menu window in Gameplay/Title scene
    /// </summary>
    public class MenuWindow : Window
    {
        /// <summary>
        /// Contineu level
        /// </summary>
        public void Contineu()
        {
            // Hides the menu and goes back to the level as it was.
            EnableMainWindow(false);
        }

        /// <summary>
        /// Restart level
        /// </summary>
        public void Restart()
        {
            EnableMainWindow(false);
            // Reloads the active scene, so the level starts over from its initial state.
            ScenesController.LoadScene(ScenesController.GetActiveSceneName());
        }

        /// <summary>
        /// From Gameplay scene to Map
        /// </summary>
        public void ToHome()
        {
            EnableMainWindow(false);
            // Loads the map asynchronously after hiding the menu.
            ScenesController.LoadSceneAsync(Scenes.Map);
        }

        /// <summary>
        /// Enable options window
        /// </summary>
        public void EnableOptions()
        {
            Options.Instance.EnableOptionsWindow(true);
        }

        /// <summary>
        /// Enable main window
        /// </summary>
        /// <param name="value">Value</param>
        public void EnableMainWindow(bool value)
        {
            gameObject.SetActive(value);
        }
    }
}
