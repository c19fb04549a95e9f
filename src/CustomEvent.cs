using UnityEngine;
using UnityEngine.Events;

namespace MelsaVo
{
    /// <summary>
    /// A named event that an animation can raise through AnimationEvents.
    /// </summary>
    [System.Serializable]
    public class CustomEvent
    {
        [SerializeField]
        private string name;
        [SerializeField]
        private UnityEvent mainEvent;

        public string Name { get => name; set => name = value; }
        public UnityEvent MainEvent { get => mainEvent; set => mainEvent = value; }
    }
}
