using System.Collections.Generic;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Runs the tutorial page of the level being played, once per player.
    /// </summary>
    public class TutorialController : MonoBehaviour
    {
        private static TutorialController instance;

        [SerializeField]
        private List<TutorialPage> tutorialPages;

        private TutorialPage currentPage;

        public static TutorialController Instance { get { return instance; } set { instance = value; } }

        public List<TutorialPage> TutorialPages { get { return tutorialPages; } set { tutorialPages = value; } }
        public TutorialPage CurrentPage { get { return currentPage; } set { currentPage = value; } }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// True while a page is showing.
        /// </summary>
        public bool TutorialIsActive()
        {
            return CurrentPage != null;
        }

        /// <summary>
        /// Starts the current level's page that this player has not finished, unless one shows.
        /// </summary>
        public void Initialize()
        {
            if (TutorialIsActive())
            {
                return;
            }

            PlayerData data = PlayerController.Instance.CurrentPlayerData;

            foreach (TutorialPage page in TutorialPages)
            {
                if (page.World == data.CurrentWorld && page.Level == data.CurrentLevel && !PlayerController.Instance.GetTutorialPageState(page.Id).Achieved)
                {
                    CurrentPage = page;
                    page.Initialize();
                    return;
                }
            }
        }
    }
}
