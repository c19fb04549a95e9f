using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Game counter script
    /// </summary>
    public class Mistake : MonoBehaviour
    {
        /// <summary>
        /// Cross sprite
        /// </summary>
        [SerializeField]
        private GameObject crossObject;


        /// <summary>
        /// Cross sprite
        /// </summary>
        public GameObject CrossObject { get => crossObject; set => crossObject = value; }


        /// <summary>
        /// Enable display of mistake
        /// </summary>
        public void Enable()
        {
            // Only toggles the cross; counting mistakes happens elsewhere.
            CrossObject.SetActive(true);
        }

        /// <summary>
        /// Disable display of mistake
        /// </summary>
        public void Disable()
        {
            CrossObject.SetActive(false);
        }
    }
}
