using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// This script is normolizer main camera size
    /// </summary>
    /// <remarks>
    /// Add this script for ui camera
    /// </remarks>
    public class CameraNormolizer : MonoBehaviour
    {
        /// <summary>
        /// Camera link
        /// </summary>
        [SerializeField]
        private Camera currentCamera;

        /// <summary>
        /// Orthographic size
        /// </summary>
        [SerializeField]
        private float orthographicSize;

        /// <summary>
        /// Width aspect ratio
        /// </summary>
        [SerializeField]
        private float widthAspectRatio;

        /// <summary>
        /// Height aspect ratio
        /// </summary>
        [SerializeField]
        private float heightAspectRatio;

        
        /// <summary>
        /// Camera link
        /// </summary>
        public Camera CurrentCamera => currentCamera;

        /// <summary>
        /// Orthographic size
        /// </summary>
        public float OrthographicSize { get => orthographicSize; set => orthographicSize = value; }
        
        /// <summary>
        /// Width aspect ratio
        /// </summary>
        public float WidthAspectRatio { get => widthAspectRatio; set => widthAspectRatio = value; }
        
        /// <summary>
        /// Height aspect ratio
        /// </summary>
        public float HeightAspectRatio { get => heightAspectRatio; set => heightAspectRatio = value; }
        

        /// <summary>
        /// MonoBehaviour function, trigger normolization
        /// </summary>
        private void Awake()
        {
            int cameraWidth = Screen.width;
            int cameraHeight = Screen.height;
            float standardAspectRatio = WidthAspectRatio / HeightAspectRatio;
            // Scales the size by the reference aspect over the screen aspect so the visible width
            // stays constant. For example, a 9:16 reference (0.5625) with size 5 on a 1080x2340
            // screen (0.4615) gives about 6.09. Multiplying by 1F avoids integer division.
            CurrentCamera.orthographicSize = standardAspectRatio * OrthographicSize / (cameraWidth * 1F / cameraHeight);
        }
    }
}
