/*
 * Shows exactly one background object, chosen by the player's current background, and hides the
 * rest, both on Start and whenever the object is re-enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Отображение подложек
    /// </summary>
    public class BackgroundController : MonoBehaviour
    {
        [Space]
        [SerializeField]
        private List<GameObject> backgroundsObjects;

        public List<GameObject> BackgroundsObjects { get => backgroundsObjects; set => backgroundsObjects = value; }

        private void Start()
        {
            ResetBackground();
        }

        private void OnEnable()
        {
            ResetBackground();
        }

        public void ResetBackground()
        {
            foreach (var item in BackgroundsObjects)
            {
                item.SetActive(false);
            }
            // The current background number is one-based, so a value of 1 activates element 0.
            BackgroundsObjects[PlayerController.Instance.GetCurrentBack()-1].SetActive(true);
        }
    }
}
