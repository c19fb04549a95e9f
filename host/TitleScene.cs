/*
 * Builds the Title scene: a camera that CameraNormolizer fits to a 16:9 orthographic view of size
 * 5, a logo with English and Russian sprites, and a menu whose Play and Options buttons call the
 * menu window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVo.Host
{
    public static partial class SceneBuilders
    {
        /// <summary>
        /// The Title scene: camera, logo and the menu window.
        /// </summary>
        public static void BuildTitle()
        {
            Camera camera = Add<Camera>("Main Camera");
            CameraNormolizer normolizer = camera.gameObject.AddComponent<CameraNormolizer>();
            // Set writes the camera into the normolizer's member named currentCamera.
            Set(normolizer, "currentCamera", camera);
            normolizer.OrthographicSize = 5f;
            normolizer.WidthAspectRatio = 16f;
            normolizer.HeightAspectRatio = 9f;

            Logo logo = Add<Logo>("Logo");
            logo.CurrentImage = logo.gameObject.AddComponent<Image>();
            logo.CurrentImage.sprite = Engine.BlankSprite("logo");
            // Logo entries are keyed by the language codes en and ru, and the plain logo sprite is
            // the one shown first.
            logo.Logos.Add(new LogoObject { key = "en", image = Engine.BlankSprite("logo_en") });
            logo.Logos.Add(new LogoObject { key = "ru", image = Engine.BlankSprite("logo_ru") });

            MenuWindow menu = Add<MenuWindow>("Menu Window");
            Button("Play", menu.gameObject, "button_play", menu.ToHome);
            Button("Options", menu.gameObject, "button_options", menu.EnableOptions);
        }
    }
}
