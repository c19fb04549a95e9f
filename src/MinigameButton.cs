/*
 * Locks or unlocks one minigame button from the player's progress at start, and when clicked while
 * available loads the minigame scene with its Index stored.
 */
using UnityEngine;

namespace MelsaVo
{
    public class MinigameButton : MonoBehaviour
    {
        #region > Variables > Serialized fields
        [SerializeField]
        private int index;
        public int Index { get { return index; } set { index = value; } }

        [SerializeField, Space]
        private GameObject lockImageObject;
        public GameObject LockImageObject { get { return lockImageObject; } set { lockImageObject = value; } }

        [SerializeField, Space]
        private bool isAvailable;
        public bool IsAvailable { get { return isAvailable; } set { isAvailable = value; } }
        #endregion < Variables > Serialized fields

        private void Start()
        {
            // Progress is (LevelsInWorldCount × (max open world − 1) + level) /
            // LevelsInWorldCount, where level is the max completed id when it is one away from the
            // max open id, else the max open id; 1f forces float division. With 20 levels, world
            // 2, open 6, completed 5: 25 / 20 = 1.25, enough for Index 2.
            IsAvailable = (1f * Game.LevelsInWorldCount * (PlayerController.Instance.GetMaxOpenWorld().Id - 1) + (Mathf.Abs(PlayerController.Instance.GetMaxCompleteLevel().Id - PlayerController.Instance.GetMaxOpenLevel().Id) == 1 ? PlayerController.Instance.GetMaxCompleteLevel().Id : PlayerController.Instance.GetMaxOpenLevel().Id)) / Game.LevelsInWorldCount >= Index - 1;

            if (Index == 1)
                IsAvailable = PlayerController.Instance.GetTutorialPageState(6).Achieved || (PlayerController.Instance.GetMaxOpenLevel().Id >= 6 && PlayerController.Instance.GetMaxOpenWorld().Id == 1);

            LockImageObject.SetActive(!IsAvailable);
        }

        #region > Methods
        public void LoadMinigame()
        {
            if (isAvailable)
            {
                Game.CurrentBackSelect = Index;
                ScenesController.LoadSceneAsync(Scenes.Minigame);
            }
        }
        #endregion
    }
}
