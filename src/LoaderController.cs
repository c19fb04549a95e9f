using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Starts the game in the Loader scene: settings, texts and player data, then the Title scene.
    /// </summary>
    public class LoaderController : MonoBehaviour
    {
        private static LoaderController instance;

        [SerializeField]
        private Game game;

        private bool gameReady;
        private bool titleRequested;

        public static LoaderController Instance { get { return instance; } set { instance = value; } }

        public Game Game { get { return game; } set { game = value; } }

        /// <summary>
        /// Set by Game.Initialize once every count is copied.
        /// </summary>
        public bool GameReady { get { return gameReady; } set { gameReady = value; } }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            Game.Initialize();
            Localizator.Initialize();
            // The new player is built from the counts that Game.Initialize copied.
            PlayerController.Instance.LoadData();
        }

        private void Update()
        {
            if (GameReady && !titleRequested)
            {
                titleRequested = true;
                ScenesController.LoadScene(Scenes.Title);
            }
        }
    }
}
