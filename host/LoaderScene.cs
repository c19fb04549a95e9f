/*
 * Builds the Loader scene: the Game object with its gameplay settings, the loader and player
 * controller, the options window, one audio source per AudioKey, and the cheats. It then registers
 * the assets that scripts load by name. The options buttons reach Options through its static
 * Instance, not through the local made here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelsaVo.Host
{
    public static partial class SceneBuilders
    {
        /// <summary>
        /// The Loader scene: what the game keeps across scenes, and the loader that starts it.
        /// </summary>
        public static void BuildLoader()
        {
            Game game = Add<Game>("Game");
            GameplaySettings settings = new GameplaySettings();
            // The counts are set one by one and must agree by hand: 2 worlds × 6 levels = 12 for
            // LevelsCount.
            settings.WorldsCount = 2;
            settings.LevelsInWorldCount = 6;
            settings.LevelsCount = 12;
            settings.MaximumStarsCount = 3;
            settings.AchievedObjectsCount = 4;
            settings.HorsePartStateCount = 3;
            settings.TutorialPagesCount = 6;
            settings.DialogsCount = 4;
            settings.MinigameCount = 3;
            game.CurrentGameplaySettings = settings;

            // The loader gets its Game reference directly rather than looking it up.
            Add<LoaderController>("Loader").Game = game;
            Add<PlayerController>("PlayerController");

            Options options = Add<Options>("Options");
            Window window = Add<Window>("Options Window", options.gameObject, false);
            options.OptionsWindow = window;
            Label("Title", window.gameObject, "options_title");
            Button("Texture 1", window.gameObject, "options_texture_1", () => Options.Instance.TextureSelect = 0);
            Button("Texture 2", window.gameObject, "options_texture_2", () => Options.Instance.TextureSelect = 1);
            Button("Cursor", window.gameObject, "options_cursor", () => Options.Instance.EnableGameCursor = !Options.Instance.EnableGameCursor);
            Button("Close", window.gameObject, "button_close", () => Options.Instance.EnableOptionsWindow(false));

            AudioController audio = Add<AudioController>("AudioController");
            // Each AudioKey value gets its own child AudioSource, named after the key, at full
            // volume.
            foreach (AudioKey key in Enum.GetValues(typeof(AudioKey)))
            {
                AudioObject audioObject = new AudioObject();
                audioObject.Key = key;
                audioObject.Source = Add<AudioSource>(key.ToString(), audio.gameObject);
                audioObject.Source.volume = 1f;
                audio.AudioObjects.Add(audioObject);
            }
            // The title track plays on awake, as its source is set in the scene.
            audio.AudioObjects.Find(x => x.Key == AudioKey.TitleTrack).Source.Play();

            Cheats cheats = Add<Cheats>("Cheats");
            cheats.NumberLevels = 3;
            cheats.CheatsHelpText = "Map: Keypad0 next level, Keypad1 all levels, Keypad2 +5000 coins, Keypad5 open levels one by one, Keypad9 delete player\nLevel: Keypad0 pass, Keypad2 +5000 coins, Keypad9 delete player";
            cheats.TextStyle = new GUIStyle();

            RegisterPrefabs();
        }

        /// <summary>
        /// Prefabs that the scripts load from Resources.
        /// </summary>
        private static void RegisterPrefabs()
        {
            // The pause window's Continue button calls Destroy on its own WindowPause, so each
            // copy destroys itself.
            GameObject pause = Engine.NewPrefab("Pause Window");
            WindowPause windowPause = pause.AddComponent<WindowPause>();
            Label("Title", pause, "pause_title");
            Button("Continue", pause, "button_continue", windowPause.Destroy);
            Engine.RegisterAsset("Pause Window", pause);

            // Both cursor textures are blank 32 × 32 textures, registered under their own names.
            Engine.RegisterAsset("Cursor", new Texture2D(32, 32) { name = "Cursor" });
            Engine.RegisterAsset("Cursor Cross Mode", new Texture2D(32, 32) { name = "Cursor Cross Mode" });
        }
    }
}
