using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// The level-complete window: stars, coins earned and the level's name.
    /// </summary>
    public class Finish : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> starsObjects;
        [SerializeField]
        private TMP_Text currencyText;
        [SerializeField]
        private TMP_Text levelNameText;

        public List<GameObject> StarsObjects { get => starsObjects; set => starsObjects = value; }
        public TMP_Text CurrencyText { get => currencyText; set => currencyText = value; }
        public TMP_Text LevelNameText { get => levelNameText; set => levelNameText = value; }

        /// <summary>
        /// 3 stars for no mistake, 2 for one, else 1, as FinishLevel saves them.
        /// </summary>
        public void Show(int mistakes, int currency, int world, int level)
        {
            int stars = mistakes <= 0 ? 3 : mistakes <= 1 ? 2 : 1;

            for (int i = 0; i < StarsObjects.Count; i++)
            {
                StarsObjects[i].SetActive(i < stars);
            }

            CurrencyText.text = currency.ToString();
            LevelNameText.text = Localizator.GetText("world_" + world + "_level_" + level);

            gameObject.SetActive(true);
        }
    }
}
