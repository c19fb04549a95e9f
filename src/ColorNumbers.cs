using System.Collections.Generic;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// The clue numbers of one colour: the runs of each row (left clues) or column (top clues).
    /// </summary>
    public class ColorNumbers
    {
        private Color myColor;
        private List<List<Number>> numbers;

        public Color MyColor { get => myColor; set => myColor = value; }
        public List<List<Number>> Numbers { get => numbers; set => numbers = value; }

        public ColorNumbers(Color color, List<List<Number>> numbers)
        {
            MyColor = color;
            Numbers = numbers;
        }

        public void CheckNumbersLeft()
        {
            CheckNumbers(true);
        }

        public void CheckNumbersUp()
        {
            CheckNumbers(false);
        }

        /// <summary>
        /// Strikes the numbers whose run is done and shows the others, each once. A line whose
        /// numbers of the current colour are all done has its other cells blocked.
        /// </summary>
        private void CheckNumbers(bool rows)
        {
            GameplayController controller = GameplayController.Instance;

            for (int i = 0; i < Numbers.Count; i++)
            {
                bool lineDone = true;

                foreach (Number number in Numbers[i])
                {
                    if (number.Done())
                    {
                        if (number.IsEnable)
                        {
                            number.DisableNumber();
                        }
                    }
                    else
                    {
                        lineDone = false;

                        if (!number.IsEnable)
                        {
                            number.EnableNumber();
                        }
                    }
                }

                if (lineDone && MyColor == controller.CurrentColor)
                {
                    int count = rows ? controller.ColomnsCount : controller.LinesCount;

                    for (int j = 0; j < count; j++)
                    {
                        (rows ? controller.Cells[i][j] : controller.Cells[j][i]).EnableBlockCell();
                    }
                }
            }
        }

        public void SetActive(bool value)
        {
            foreach (List<Number> line in Numbers)
            {
                foreach (Number number in line)
                {
                    number.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Hides the numbers when the level is finished.
        /// </summary>
        public void DisableNumbers()
        {
            SetActive(false);
        }
    }
}
