/*
 * Checks start-up and the shared services it fills. Loading the Loader scene reaches Title, and
 * Game.Initialize reads Game.xml to pick the language and platform. Localizator resolves text
 * keys, and PlayerController saves and reloads player progress. Tests write their own data files
 * under SaveDir and point Application.dataPath at them, so each test reads only what it created.
 * Tests that simulate a second launch call Engine.Reset and then SceneBuilders.RegisterAll before
 * booting through Start again.
 */
using System;
using System.IO;
using System.Linq;
using MelsaVo.Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MelsaVo.Tests
{
    /// <summary>
    /// Start-up, the Title scene, options, pause on focus loss, Cheats; Game.xml, Localizator and player data rules.
    /// </summary>
    public class StartupTests : EngineTest
    {
        public StartupTests()
        {
            // Logo.CurrentLogo is static and would otherwise carry a logo loaded in one test into
            // the next.
            Logo.CurrentLogo = null;
        }

        private static void Start()
        {
            Engine.LoadScene("Loader");
            // Two frames are enough for the Loader to hand over to Title; the tests read Title
            // objects right after this returns.
            Engine.RunFrames(2);
        }

        /// <summary>
        /// A data folder of its own under the save folder, with the given files.
        /// </summary>
        private string DataPath(string file, string content)
        {
            // Returns the data root, not the file, e.g. DataPath("Resources/Game.xml", ...) writes
            // SaveDir/data/Resources/Game.xml and returns SaveDir/data for Application.dataPath.
            string path = Path.Combine(SaveDir, "data", file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return Path.Combine(SaveDir, "data");
        }

        [Fact]
        public void StartReachesTitleWithANewPlayer()
        {
            Start();

            Assert.Equal("Title", Engine.ActiveSceneName);
            Assert.Equal("en", Game.Language);
            Assert.True(LoaderController.Instance.GameReady);
            Assert.Equal("MelsaVo", Localizator.GetText("windowname_pc"));
            // A new player starts with two worlds, and the save file already exists when Title is
            // reached.
            Assert.Equal(2, PlayerController.Instance.CurrentPlayerData.WorldsData.Count);
            Assert.True(File.Exists(Path.Combine(SaveDir, "PlayerData.json")));
            Assert.NotNull(Engine.Find("Options"));
            // The Options object survives the move to Title, while the Loader object does not.
            Assert.Null(Engine.Find("Loader"));
        }

        [Fact]
        public void SecondStartLoadsTheSavedPlayer()
        {
            Start();
            PlayerController.Instance.SetLevelState(1, 1, true, 2);
            PlayerController.Instance.AddCurrency(42);

            // Reset clears the engine, so the scenes must be registered again before the second
            // start reads the saved file.
            Engine.Reset();
            SceneBuilders.RegisterAll();
            Start();

            PlayerData data = PlayerController.Instance.CurrentPlayerData;
            Assert.Equal(42, data.CurrencyQuantity);
            // World 1 level 1 is read at index 0 of both lists.
            Assert.Equal(2, data.WorldsData[0].LevelsData[0].StarsCount);
            // A horse part that was never touched reports -1.
            Assert.Equal(-1, PlayerController.Instance.GetHorsePartState(2));
        }

        [Fact]
        public void TitleShowsLocalizedMenuAndSizedCamera()
        {
            Screen.width = 1000;
            Screen.height = 1000;
            Start();

            Assert.Equal("Play", Engine.Find("Menu Window/Play/Text").GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal("logo_en", Engine.Find("Logo").GetComponent<Image>().sprite.name);
            // With a 1000 by 1000 screen the orthographic size must be 16/9 × 5, about 8.889,
            // compared to three decimal places.
            Assert.Equal(16f / 9f * 5f, Engine.Find("Main Camera").GetComponent<Camera>().orthographicSize, 3);

            Press("Menu Window/Play");
            Assert.Equal("Map", Engine.ActiveSceneName);
        }

        [Fact]
        public void LocalizationModuleLowerCasesWhereItsFlagIsSet()
        {
            Start();
            // With the last argument true, the label shows "play" after one frame, where the Title
            // button shows "Play".
            TMPro.TMP_Text text = SceneBuilders.Label("Caption", null, "button_play", true);
            Engine.RunFrame();

            Assert.Equal("play", text.text);
        }

        [Fact]
        public void GameLogoFromTheLanguageFolderIsKeptForLaterScenes()
        {
            Start();
            // Writes a small byte file as the English gameLogo.png, and the first Title load must
            // use its texture, which has width 64.
            byte[] png = new byte[24];
            "\x89PNG\r\n\x1a\n".Select(c => (byte)c).ToArray().CopyTo(png, 0);
            png[19] = 64;
            png[23] = 32;
            // The empty content only makes DataPath create the folders; the real bytes are written
            // on the next line.
            string data = DataPath("Resources/Localization/en/gameLogo.png", "");
            File.WriteAllBytes(Path.Combine(data, "Resources/Localization/en/gameLogo.png"), png);
            Application.dataPath = data;

            Engine.LoadScene("Title");
            Engine.RunFrames(2);
            Assert.Equal(64, Engine.Find("Logo").GetComponent<Image>().sprite.texture.width);

            // With the file gone, the reloaded Title must still show a texture of height 32, the
            // logo kept from the first load.
            File.Delete(Path.Combine(data, "Resources/Localization/en/gameLogo.png"));
            Engine.LoadScene("Title");
            Engine.RunFrame();
            Assert.Equal(32, Engine.Find("Logo").GetComponent<Image>().sprite.texture.height);
        }

        [Fact]
        public void OptionsWindowSetsTextureAndCursorWhileMarkingAWindowOpen()
        {
            Start();
            Press("Menu Window/Options");
            Assert.True(Engine.Find("Options/Options Window").activeSelf);
            // Opening Options also sets Game.AnyWindowActive.
            Assert.True(Game.AnyWindowActive);

            Press("Options/Options Window/Texture 2");
            Press("Options/Options Window/Cursor");
            // Pressing Texture 2 gives TextureSelect 1, a zero-based index, and Cursor turns the
            // game cursor on.
            Assert.Equal(1, Options.Instance.TextureSelect);
            Assert.True(Options.Instance.EnableGameCursor);

            Press("Options/Options Window/Close");
            Assert.False(Engine.Find("Options/Options Window").activeSelf);
        }

        [Fact]
        public void FocusLossOpensOnePauseWindowThatContinueCloses()
        {
            Start();
            AudioSource track = Engine.Find("AudioController/TitleTrack").GetComponent<AudioSource>();

            // Two focus losses in a row must still create only one Pause Window clone, and the
            // title track is paused.
            Engine.SetFocus(false);
            Engine.SetFocus(false);
            Engine.RunFrame();
            GameObject first = Game.PauseWindow;
            Assert.Single(Engine.SceneRoots, x => x.name == "Pause Window(Clone)");
            Assert.True(track.IsPaused);

            Press("Pause Window(Clone)/Continue");
            // Continue removes the window, resumes the track and clears AnyWindowActive.
            Assert.True(Game.PauseWindow == null);
            Assert.True(track.isPlaying);
            Assert.False(Game.AnyWindowActive);

            Engine.SetFocus(false);
            // A later focus loss builds a new window instead of reusing the first one.
            Assert.True(Game.PauseWindow != null && Game.PauseWindow != first);
        }

        [Fact]
        public void PauseWindowLocksTheClicksOfADialogThatShows()
        {
            Start();
            Press("Menu Window/Play");
            // After 1.1 s on the map the first dialog accepts clicks.
            Engine.RunSeconds(1.1f);
            Assert.True(DialogsController.Instance.IsClickAvailable);

            Engine.SetFocus(false);
            Engine.RunFrame();
            // The pause window turns dialog clicks off; 0.2 s after Continue they are back, and
            // the dialog page is still set.
            Assert.False(DialogsController.Instance.IsClickAvailable);

            Press("Pause Window(Clone)/Continue");
            Engine.RunSeconds(0.2f);
            Assert.True(DialogsController.Instance.IsClickAvailable);
            Assert.NotNull(DialogsController.Instance.CurrentPage);
        }

        [Fact]
        public void CheatsStayOnlyWithTheCheatsFile()
        {
            Start();
            // Without the cheats file no Cheats object exists.
            Assert.Null(Engine.Find("Cheats"));

            WithCheats(() =>
            {
                Engine.Reset();
                SceneBuilders.RegisterAll();
                Start();
                // With the file present, F1 makes the cheats draw a label that starts with "Map:
                // Keypad0".
                Engine.SetKey(KeyCode.F1, true);
                Engine.RunFrame();
                Assert.StartsWith("Map: Keypad0", GUI.LastLabel);
            });
        }

        [Theory]
        [InlineData("autoLocalization=\"true\"", SystemLanguage.German, "de")]
        [InlineData("autoLocalization=\"true\"", SystemLanguage.Japanese, "en")]
        [InlineData("autoLocalization=\"false\"", SystemLanguage.German, "fr")]
        [InlineData("", SystemLanguage.German, "fr")]
        public void GameXmlChoosesTheLanguage(string auto, SystemLanguage system, string language)
        {
            // With auto localization true, German gives de but Japanese gives en; when the
            // attribute is false or absent, the language attribute fr is used.
            Application.dataPath = DataPath("Resources/Game.xml", "<config platform=\"mac\" language=\"fr\" " + auto + "/>");
            Application.systemLanguage = system;
            // A LoaderController is created first because GameReady is read from it after
            // Initialize.
            new GameObject("Loader").AddComponent<LoaderController>();

            // WorldsCount from the settings passes through to Game.WorldsCount.
            Game.Initialize(new GameplaySettings { WorldsCount = 3 });

            Assert.Equal(language, Game.Language);
            Assert.Equal("mac", Game.Platform);
            Assert.Equal(3, Game.WorldsCount);
            Assert.True(LoaderController.Instance.GameReady);
        }

        [Fact]
        public void GameXmlBesideTheDataFolderServesWhenTheDataFolderHasNone()
        {
            // The file sits in a Data folder next to an empty Game_Data folder, and the XML
            // declaration and comment before config must not stop it being read.
            DataPath("Data/Resources/Game.xml", "<?xml version=\"1.0\"?><!-- settings --><config platform=\"linux\" language=\"ru\"/>");
            Application.dataPath = Path.Combine(SaveDir, "data", "Game_Data");
            Directory.CreateDirectory(Application.dataPath);
            new GameObject("Loader").AddComponent<LoaderController>();

            Game.Initialize(new GameplaySettings());

            Assert.Equal("ru", Game.Language);
        }

        [Fact]
        public void LocalizatorFallsBackToEnglishAndKeepsItsKeyRules()
        {
            // With the language set to de, button_play still reads "Play" and an unknown key comes
            // back unchanged.
            Game.Language = "de";
            Localizator.Initialize();
            Assert.Equal("Play", Localizator.GetText("button_play"));
            Assert.Equal("no_such_key", Localizator.GetText("no_such_key"));
            Assert.Equal("5 coins", Localizator.GetRegexText("N. coins", "N", "5"));

            // In table xx the first row of a duplicated key wins, an empty key returns empty, and
            // a key missing from xx returns itself instead of the English text.
            Application.dataPath = DataPath("Resources/Localization/xx/strings.xml",
                "<Table><Row><Cell><Data>a</Data></Cell><Cell><Data>first</Data></Cell></Row>" +
                "<Row><Cell><Data>a</Data></Cell><Cell><Data>second</Data></Cell></Row>" +
                "<Row><Cell><Data></Data></Cell><Cell><Data>empty</Data></Cell></Row></Table>");
            Game.Language = "xx";
            Localizator.Initialize();
            Assert.Equal("first", Localizator.GetText("a"));
            Assert.Equal("", Localizator.GetText(""));
            Assert.Equal("button_play", Localizator.GetText("button_play"));
        }

        [Fact]
        public void OpeningLevelsMovesTheMaxOpenAndCompleteLevels()
        {
            Start();
            PlayerController player = PlayerController.Instance;
            // A new player's maximum complete level has Id 0.
            Assert.Equal(0, player.GetMaxCompleteLevel().Id);

            player.SetLevelState(1, 1, true, 3);
            // A lower star count for the same level does not replace the 3 already stored.
            player.SetLevelState(1, 1, true, 1);
            player.RequestOpenNextLevel();
            Assert.Equal(3, player.GetLevelState(1, 1).StarsCount);
            Assert.Equal((1, 2, 1), (player.GetMaxOpenWorld().Id, player.GetMaxOpenLevel().Id, player.GetMaxCompleteLevel().Id));

            // Opening the next level from level 6 moves the maximum open level to world 2 level 1,
            // with nothing complete there yet.
            player.CurrentPlayerData.CurrentLevel = 6;
            player.RequestOpenNextLevel();
            Assert.Equal((2, 1, 0), (player.GetMaxOpenWorld().Id, player.GetMaxOpenLevel().Id, player.GetMaxCompleteLevel().Id));

            player.CurrentPlayerData.CurrentWorld = 2;
            player.CurrentPlayerData.CurrentLevel = 1;
            player.RequestOpenNextLevel();
            // Requesting from level 6 of world 2 does not move the maximum open level past 2.
            player.CurrentPlayerData.CurrentLevel = 6;
            player.RequestOpenNextLevel();
            Assert.Equal(2, player.GetMaxOpenLevel().Id);
        }
    }
}
