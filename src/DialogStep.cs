/*
 * Carries one step's data only; DialogPage hands the whole step to DialogsController.ShowStep,
 * which reads these values.
 */
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// One step of a dialog page: its text, background, timings and character animation.
    /// </summary>
    [System.Serializable]
    public class DialogStep
    {
        /// <summary>
        /// Both times are whole numbers, and their unit is set by the code that reads them.
        /// </summary>
        [SerializeField]
        private int lockClickTime;
        [SerializeField]
        private int autoClickTime;
        [SerializeField]
        private Sprite stepBackgroundSprite;
        [SerializeField]
        private Color stepColor;
        [SerializeField]
        private bool availableSkipButton;
        [SerializeField]
        private string textKey;
        /// <summary>
        /// Together with the [System.Serializable] attribute, the serialized fields let each step
        /// be edited in the inspector inside a page's Steps list.
        /// </summary>
        [SerializeField]
        private DialogAnimations animation;

        public int LockClickTime { get => lockClickTime; set => lockClickTime = value; }
        public int AutoClickTime { get => autoClickTime; set => autoClickTime = value; }
        public Sprite StepBackgroundSprite { get => stepBackgroundSprite; set => stepBackgroundSprite = value; }
        public Color StepColor { get => stepColor; set => stepColor = value; }
        public bool AvailableSkipButton { get => availableSkipButton; set => availableSkipButton = value; }
        public string TextKey { get => textKey; set => textKey = value; }
        public DialogAnimations Animation { get => animation; set => animation = value; }
    }
}
