using System.Collections.Generic;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Numbers panel
    /// </summary>
    public class NumbersPanel : MonoBehaviour
    {
        /// <summary>
        /// Rect transform reference
        /// </summary>
        [SerializeField]
        private RectTransform rectTransform;

        /// <summary>
        /// Select panels
        /// </summary>
        [Space]
        [SerializeField]
        private List<GameObject> selectPanels;



        /// <summary>
        /// Rect transform reference
        /// </summary>
        public RectTransform RectTransform { get => rectTransform; set => rectTransform = value; }

        /// <summary>
        /// Select panels
        /// </summary>
        public List<GameObject> SelectPanels { get => selectPanels; set => selectPanels = value; }
    }
}
