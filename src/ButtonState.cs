using UnityEngine;
using UnityEngine.UI;

namespace MelsaVo
{
    /// <summary>
    /// Turns a UI button on and off and remembers which it is.
    /// </summary>
    public class ButtonState : MonoBehaviour
    {
        [SerializeField]
        private Button button;
        [SerializeField]
        private bool onDisabled;

        public Button Button { get => button; set => button = value; }
        public bool OnDisabled { get => onDisabled; set => onDisabled = value; }

        public void Disabled()
        {
            Button.interactable = false;
            OnDisabled = true;
        }

        public void Enabled()
        {
            Button.interactable = true;
            OnDisabled = false;
        }
    }
}
