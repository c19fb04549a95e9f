/*
 * Forwards a click on a label to MinigameController.CheckLabel with the label's index;
 * ItemVector2Part is a serializable holder for a list of Vector2 values.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVo
{
    public class ClickableLabel : MonoBehaviour
    {
        #region > Variables

        [SerializeField, Space, Header("Info. Start indexing at 0")]
        private int index;
        public int Index { get { return index; } set { index = value; } }
        #endregion

        private void OnMouseDown()
        {
            // Clicks are ignored while any game window is open.
            if (!Game.AnyWindowActive)
                MinigameController.Instance.CheckLabel(Index);
        }
    }

    [System.Serializable]
    public class ItemVector2Part
    {
        [SerializeField]
        private List<Vector2> vector2s;
        public List<Vector2> Vector2s { get { return vector2s; } set { vector2s = value; } }
    }
}
