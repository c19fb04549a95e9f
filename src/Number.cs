using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVo
{
    /// <summary>
    /// Number script
    /// </summary>
    public class Number : MonoBehaviour
    {
        /// <summary>
        /// Text value
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI textValue;

        /// <summary>
        /// Number value
        /// </summary>
        [SerializeField]
        private string myValue;

        /// <summary>
        /// Number color
        /// </summary>
        [SerializeField]
        private Color myColor;

        /// <summary>
        /// Strike image
        /// </summary>
        [SerializeField]
        private Image strikeImage;

        /// <summary>
        /// Cells
        /// </summary>
        [SerializeField]
        private List<Cell> cells;

        /// <summary>
        /// Is this number enable
        /// </summary>
        [SerializeField]
        private bool isEnable;


        /// <summary>
        /// Text value
        /// </summary>
        public TextMeshProUGUI TextValue { get => textValue; set => textValue = value; }

        /// <summary>
        /// Number value
        /// </summary>
        public string MyValue { get => myValue; set => myValue = value; }

        /// <summary>
        /// Number color
        /// </summary>
        public Color MyColor
        {
            get => myColor;
            set
            {
                myColor = value;
                // The strike colour is the number colour lightened by 0.25 per channel with alpha
                // 1. The values are not clamped here, so r = 0.9 gives 1.15.
                StrikeImage.color = new Color(myColor.r + 0.25F, myColor.g + 0.25F, myColor.b + 0.25F, 1F);
            }
        }

        /// <summary>
        /// Strike image
        /// </summary>
        public Image StrikeImage { get => strikeImage; set => strikeImage = value; }

        /// <summary>
        /// Cells
        /// </summary>
        public List<Cell> Cells { get => cells; set => cells = value; }

        /// <summary>
        /// Is this number enable
        /// </summary>
        public bool IsEnable { get => isEnable; set => isEnable = value; }


        /// <summary>
        /// Number constructor
        /// </summary>
        /// <param name="value">Number value</param>
        /// <param name="color">Number color</param>
        public Number(string value, Color color)
        {
            MyValue = value;
            myColor = color;
        }

        /// <summary>
        /// Number constructor
        /// </summary>
        /// <param name="value">Number value</param>
        /// <param name="color">Number color</param>
        /// <param name="cells">Cells</param>
        public Number(string value, Color color, List<Cell> cells)
        {
            MyValue = value;
            myColor = color;
            Cells = cells;
        }

        /// <summary>
        /// Enable number
        /// </summary>
        public void EnableNumber()
        {
            // A lighter tint (+0.4 per channel, alpha 1) marks the number as active.
            TextValue.color = new Color(MyColor.r + 0.4F, MyColor.g + 0.4F, MyColor.b + 0.4F);
            IsEnable = true;
            StrikeImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Disable number
        /// </summary>
        public void DisableNumber()
        {
            // A dimmed, half-transparent tint (alpha 0.55) marks the number as finished, together
            // with the strike.
            TextValue.color = new Color(MyColor.r + 0.25F, MyColor.g + 0.25F, MyColor.b + 0.25F, 0.55F);
            IsEnable = false;
            StrikeImage.gameObject.SetActive(true);
            // Invoke finds the method by name, so renaming DisableAnimation breaks this without a
            // compile error.
            Invoke("DisableAnimation", 1F);
        }

        /// <summary>
        /// Reset current number state
        /// </summary>
        public void ResetNumber()
        {
            // Restores the original text and colour, undoing both tints.
            TextValue.text = MyValue;
            TextValue.color = MyColor;
        }

        /// <summary>
        /// Returns a result indicating whether or not this number is done
        /// </summary>
        public bool Done()
        {
            int count = 0;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (Cells[i].IsDone) count++;
            }

            // An empty cell list counts as done, because 0 == 0.
            return count == Cells.Count;
        }

        /// <summary>
        /// Disable strike animation
        /// </summary>
        private void DisableAnimation()
        {
            StrikeImage.gameObject.GetComponent<Animator>().enabled = false;
        }
    }
}
