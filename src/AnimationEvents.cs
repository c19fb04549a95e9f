/*
 * Lets animation events or other callers fire serialized UnityEvents by list index or by name, and
 * show or hide this GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MelsaVo
{
    /// <summary>
    /// Вызова эвента при проигрывании анимации
    /// </summary>
    public class AnimationEvents : MonoBehaviour
    {
        [SerializeField]
        private List<UnityEvent> events;
        [SerializeField]
        private List<CustomEvent> customEvents;

        public List<UnityEvent> Events { get => events; set => events = value; }
        public List<CustomEvent> CustomEvents { get => customEvents; set => customEvents = value; }

        /// <summary>
        /// Index is zero-based into Events; an out-of-range value throws rather than being ignored.
        /// </summary>
        public void EnableEvent(int value)
        {
            Events[value].Invoke();
        }
        public void EnableCustomEvent(int value)
        {
            CustomEvents[value].MainEvent.Invoke();
        }
        /// <summary>
        /// Linear search by name; only the first matching entry fires, and no match does nothing.
        /// </summary>
        public void EnableCustomWithName(string name)
        {
            for(int i = 0; i < CustomEvents.Count; i++)
            {
                if (CustomEvents[i].Name == name)
                {
                    CustomEvents[i].MainEvent.Invoke();
                    break;
                }
            }
        }
        public void Enable()
        {
            gameObject.SetActive(true);
        }
        public void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
