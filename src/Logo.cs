using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVo
{
    /// <summary>
    /// This script is create logo object for free versions
    /// </summary>
    [System.Serializable]
    public class LogoObject
    {
        /// <summary>
        /// Language key
        /// </summary>
        public string key;

        /// <summary>
        /// Logo image
        /// </summary>
        public Sprite image;
    }

    /// <summary>
    /// This script is set logo for free versions
    /// </summary>
    public class Logo : MonoBehaviour
    {
        /// <summary>
        /// Current logo
        /// </summary>
        private static Sprite currentLogo;

        /// <summary>
        /// Logos
        /// </summary>
        [SerializeField]
        private List<LogoObject> logos;

        /// <summary>
        /// Current image reference
        /// </summary>
        [SerializeField]
        private Image currentImage;


        /// <summary>
        /// Current logo
        /// </summary>
        public static Sprite CurrentLogo { get => currentLogo; set => currentLogo = value; }

        /// <summary>
        /// Logos
        /// </summary>
        public List<LogoObject> Logos { get => logos; set => logos = value; }

        /// <summary>
        /// Current image reference
        /// </summary>
        public Image CurrentImage { get => currentImage; set => currentImage = value; }

        /// <summary>
        /// MonoBehaviour function, called on the first frame update
        /// </summary>
        private void Start()
        {
            // The last entry matching the language wins. With no match, the image keeps the sprite
            // set in the scene.
            for (int i = 0; i < Logos.Count; i++)
            {
                if (Logos[i].key == Game.Language)
                {
                    CurrentImage.sprite = Logos[i].image;
                }
            }

            // The loaded logo overrides the language list choice when one is available.
            StartCoroutine(LoadLogo());
        }

        /// <summary>
        /// Load logo from root
        /// </summary>
        private IEnumerator LoadLogo()
        {
            // check root image
            if (CurrentLogo != null)
            {
                // The cached sprite is static, so the file is loaded at most once per session and
                // reused in every scene.
                CurrentImage.sprite = CurrentLogo;
                yield break;
            }

            // check root folder
            if (Directory.Exists(Application.dataPath + "/Resources/Localization/" + Game.Language + "/"))
            {
                // check file
                WWW www;
                string path = Application.dataPath + "/Resources/Localization/" + Game.Language + "/" + "gameLogo.png";

                if (File.Exists(path))
                {
                    // get file
                    www = new WWW("file:///" + path);
                    // The texture is ready only once the request is done.
                    yield return www;
                    // The sprite's pivot is at the bottom-left, at 10 pixels per unit.
                    CurrentLogo = Sprite.Create(www.texture, new Rect(0F, 0F, www.texture.width, www.texture.height), new Vector2(0F, 0F), 10F);
                    www.Dispose();

                    // create
                    CurrentImage.sprite = CurrentLogo;
                }
            }
        }
    }
}
