using UnityEngine;
using UnityEngine.UI;

namespace MelsaVo
{
    /// <summary>
    /// A colour of the level in the gameplay GUI; its click makes that colour the current one.
    /// </summary>
    public class ColorButton : MonoBehaviour
    {
        [SerializeField]
        private Image colorImage;
        [SerializeField]
        private GameObject selectObject;
        [SerializeField]
        private Color myColor;
        [SerializeField]
        private bool isDone;

        public Image ColorImage { get => colorImage; set => colorImage = value; }
        public GameObject SelectObject { get => selectObject; set => selectObject = value; }
        public bool IsDone { get => isDone; set => isDone = value; }

        public Color MyColor
        {
            get => myColor;
            set
            {
                myColor = value;
                ColorImage.color = value;
            }
        }

        /// <summary>
        /// Shows the button; only the level's colours get one.
        /// </summary>
        public void ActivateColor()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Makes this colour the current one, unless it is done: the cells take it, and only its clue numbers show.
        /// </summary>
        public void EnableColor()
        {
            if (IsDone)
            {
                return;
            }

            GameplayController controller = GameplayController.Instance;

            controller.CurrentColor = MyColor;

            foreach (ColorButton button in controller.ColorButtons)
            {
                button.SelectObject.SetActive(button == this);
            }

            for (int i = 0; i < controller.LinesCount; i++)
            {
                for (int j = 0; j < controller.ColomnsCount; j++)
                {
                    controller.Cells[i][j].DisableBlockCell();
                    controller.Cells[i][j].CheckColorBlock();
                }
            }

            // Every colour's clues stand at the same places, so only the current colour's show.
            foreach (ColorNumbers colorNumbers in controller.ColorsNumbersLeft)
            {
                colorNumbers.SetActive(colorNumbers.MyColor == MyColor);
            }
            foreach (ColorNumbers colorNumbers in controller.ColorsNumbersUp)
            {
                colorNumbers.SetActive(colorNumbers.MyColor == MyColor);
            }

            controller.CheckNumbers();
        }
    }
}
