/*
 * Holds the options window, the game-cursor flag and the cell-texture index behind a static
 * Instance that other scripts read; EnableOptionsWindow only toggles the window object.
 */
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Player options: cell texture and game cursor. Kept across scenes.
    /// </summary>
    public class Options : MonoBehaviour
    {
        private static Options instance;

        [SerializeField]
        private Window optionsWindow;
        [SerializeField]
        private bool enableGameCursor;
        [SerializeField]
        private int textureSelect;

        public static Options Instance { get { return instance; } set { instance = value; } }

        public Window OptionsWindow { get { return optionsWindow; } set { optionsWindow = value; } }
        public bool EnableGameCursor { get { return enableGameCursor; } set { enableGameCursor = value; } }

        /// <summary>
        /// Index into GameplayController.CellTextures; a level on screen takes it at once.
        /// </summary>
        public int TextureSelect
        {
            get { return textureSelect; }
            set
            {
                textureSelect = value;
                // GameplayController.Instance is null outside a level, so there the index is only
                // stored.
                if (GameplayController.Instance != null)
                {
                    GameplayController.Instance.SetCellTexture();
                }
            }
        }

        private void Awake()
        {
            // Each Awake overwrites Instance, so the latest Options object to wake is the one
            // others reach.
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void EnableOptionsWindow(bool value)
        {
            OptionsWindow.SetActive(value);
        }
    }
}
