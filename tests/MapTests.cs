/*
 * Drives the Map scene through the host's Engine as a player would. Start runs the Loader, clears
 * the static Game flags and writes the player's progress; tests change progress between Start and
 * LoadMap so the map is built from it. The small helpers turn a scene path into an object, its
 * activeInHierarchy, its TMP text or its Animator state. Tests then act only through Press,
 * ClickOn, pointer hover and elapsed time, giving animated panels half a second or so before
 * reading their end state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MelsaVo.Tests
{
    /// <summary>
    /// The Map scene as the host builds it: worlds, levels list, coming back, minigames, shop and horse parts,
    /// dialogs and cheats.
    /// </summary>
    public class MapTests : EngineTest
    {
        /// <summary>
        /// Path prefixes: Menu ends in a slash for a button name, and Tile ends in "Level " for a
        /// level number, as in Tile + "4/Open".
        /// </summary>
        private const string Menu = "Layer 1/Menu Zone/Menu/";
        private const string Tile = "Layer 2/Levels/Page/Level ";

        /// <summary>
        /// Runs the Loader and gives the player worlds 1..world open, the levels before level passed with two
        /// stars and level open (passed too when lastPassed); the map dialogs count as shown.
        /// </summary>
        private static PlayerController Start(int world, int level, bool lastPassed = false)
        {
            // These Game flags are static and the map reads them when it loads, as
            // ComingBackOpensWhereThePlayerLeft shows, so each test clears them first.
            Game.AnyWindowActive = Game.OpenGameplaySelect = Game.OpenMinigamesSelect = false;
            Engine.LoadScene("Loader");
            Engine.RunFrames(3);
            PlayerController player = PlayerController.Instance;
            for (int w = 1; w <= world; w++)
            {
                player.CurrentPlayerData.WorldsData[w - 1].IsOpen = true;
                // Worlds before the last get all six levels; Start(2, 3) passes world 1 levels 1
                // to 6 with two stars, world 2 levels 1 and 2, and sets level 3 unpassed with no
                // stars.
                for (int l = 1; l <= (w < world ? 6 : level); l++)
                {
                    bool passed = w < world || l < level || lastPassed;
                    player.SetLevelState(w, l, passed, passed ? 2 : 0);
                }
            }
            // Ids 3 and 4 are the map dialogs; MapDialogPlaysOncePerPlayer clears them and checks
            // id world + 2.
            player.SetDialogsShowedStateWithId(3, true);
            player.SetDialogsShowedStateWithId(4, true);
            return player;
        }

        /// <summary>
        /// Loads the map as the title's Play does; Start has run after the first frame.
        /// </summary>
        private static void LoadMap()
        {
            Engine.LoadScene("Map");
            Engine.RunFrames(2);
        }

        private static GameObject At(string path) => Engine.Find(path);

        /// <summary>
        /// activeInHierarchy, so an object under a hidden layer counts as not shown; a few asserts
        /// use activeSelf to read a card's own flag.
        /// </summary>
        private static bool Shown(string path) => At(path).activeInHierarchy;

        private static string Text(string path) => At(path).GetComponent<TMP_Text>().text;

        private static string State(string path) => At(path).GetComponent<Animator>().CurrentState;

        private static void OpenStableGroup(int group)
        {
            Press(Menu + "Stable");
            Press("Layer 3/Group " + group);
            // Half a second passes, after which the group's blocker is gone.
            Engine.RunSeconds(0.5f);
        }

        [Fact]
        public void WorldsOpenTheirLevelsListOrTheLockWindow()
        {
            Start(1, 4);
            // From the scene the Loader leaves, the Menu Window's Play reaches the map after a
            // frame.
            Press("Menu Window/Play");
            Engine.RunFrame();
            Assert.Equal("Map", Engine.ActiveSceneName);

            // Hovering puts a world in Hover; clicking the locked world 2 resets world 1 to Idle
            // and opens the lock window, whose OK cannot be pressed at once, so Press returns
            // false.
            Engine.PointerOver = At("Layer 1/World 1");
            Engine.RunFrame();
            Assert.Equal("Hover", State("Layer 1/World 1"));
            ClickOn("Layer 1/World 2");
            Assert.Equal("Idle", State("Layer 1/World 1"));
            Assert.True(Shown("World Lock Window"));
            Assert.False(Press("World Lock Window/OK"));

            // While the lock window is up, a click on world 1 selects nothing; 0.15 seconds later
            // OK works and closes the window.
            ClickOn("Layer 1/World 1");
            Assert.Equal("Idle", State("Layer 1/World 1"));
            Assert.Null(MapController.Instance.CurrentWorld);
            Engine.RunSeconds(0.15f);
            Assert.True(Press("World Lock Window/OK"));
            Assert.False(Shown("World Lock Window"));

            // An open world swaps Layer 1 for Layer 2 within half a second, showing its name and
            // page 1, where level 4 sits with three levels a page.
            ClickOn("Layer 1/World 1");
            Engine.RunSeconds(0.5f);
            Assert.True(Shown("Layer 2"));
            Assert.False(Shown("Layer 1"));
            Assert.Equal("MEADOW", Text("Layer 2/Head"));
            Assert.Equal(1, MapController.Instance.PagesSwitcher.CurrentPage);
        }

        [Fact]
        public void LevelTilesShowTheirStateAndOpenTheirLevel()
        {
            PlayerController player = Start(1, 4);
            LoadMap();
            ClickOn("Layer 1/World 1");
            Engine.RunSeconds(0.5f);

            // Passed levels show the stars they were saved with, two here; the highest level is
            // open, the next locked, and the open tile gets its preview sprite and name.
            Assert.True(Shown(Tile + "1/Completed/Star 2"));
            Assert.False(Shown(Tile + "1/Completed/Star 3"));
            Assert.False(Shown(Tile + "1/Locked"));
            Assert.True(Shown(Tile + "4/Open"));
            Assert.False(Shown(Tile + "4/Completed"));
            Assert.True(Shown(Tile + "5/Locked"));
            Assert.False(Shown(Tile + "5/Open"));
            Assert.Equal("preview_1_4", At(Tile + "4/Preview").GetComponent<Image>().sprite.name);
            Assert.Equal("House", Text(Tile + "4/Name"));

            // A locked tile does nothing; a passed tile still opens its level and sets
            // CurrentLevel.
            Press(Tile + "5");
            Assert.Equal("Map", Engine.ActiveSceneName);
            Press(Tile + "2");
            Assert.Equal(2, player.CurrentPlayerData.CurrentLevel);
            Assert.Equal("Gameplay", Engine.ActiveSceneName);
        }

        [Fact]
        public void MenuPlaysTheHighestLevelOrLeavesTheMap()
        {
            PlayerController player = Start(2, 3);
            LoadMap();
            // Hovering the menu zone slides the menu to local position zero within 0.6 seconds.
            Engine.PointerOver = At("Layer 1/Menu Zone");
            Engine.RunSeconds(0.6f);
            Assert.Equal(Vector3.zero, At("Layer 1/Menu Zone/Menu").transform.localPosition);

            Press(Menu + "Options");
            Assert.True(Shown("Options/Options Window"));
            Press("Options/Options Window/Close");
            Press(Menu + "Title");
            Assert.Equal("Title", Engine.ActiveSceneName);

            LoadMap();
            ClickOn("Layer 1/World 1");
            Engine.RunSeconds(0.5f);
            // Back returns from the levels list to the worlds; the menu's Play then opens the
            // highest open level, world 2 level 3.
            Press("Layer 2/Back");
            Engine.RunSeconds(0.5f);
            Assert.True(Shown("Layer 1"));
            Assert.False(Shown("Layer 2"));
            Press(Menu + "Play");
            Assert.Equal(2, player.CurrentPlayerData.CurrentWorld);
            Assert.Equal(3, player.CurrentPlayerData.CurrentLevel);
            Assert.Equal("Gameplay", Engine.ActiveSceneName);
        }

        /// <summary>
        /// Home in a level sets OpenGameplaySelect, the minigame's back button OpenMinigamesSelect.
        /// </summary>
        [Theory]
        [InlineData(true, "Layer 2")]
        [InlineData(false, "Layer 4")]
        public void ComingBackOpensWhereThePlayerLeft(bool fromLevel, string layer)
        {
            PlayerController player = Start(2, 2);
            // World 2 is set as current; the head reads SEASIDE when the levels list opens and is
            // empty when Layer 4 opens instead.
            player.CurrentPlayerData.CurrentWorld = 2;
            Game.OpenGameplaySelect = fromLevel;
            Game.OpenMinigamesSelect = !fromLevel;
            LoadMap();

            Assert.True(Shown(layer));
            Assert.False(Shown("Layer 1"));
            // The map clears both flags once it has used them.
            Assert.False(Game.OpenGameplaySelect || Game.OpenMinigamesSelect);
            Assert.Equal(fromLevel ? "SEASIDE" : "", Text("Layer 2/Head"));
        }

        [Fact]
        public void MinigamesWindowOpensClosesAndStartsAFreeMinigame()
        {
            // Tutorial page 6 frees minigame 1 and world 1 fully passed frees minigame 2; minigame
            // 3 stays locked.
            Start(2, 1).SetTutorialPageState(6, true);
            LoadMap();
            Press(Menu + "Minigames");
            Engine.RunSeconds(0.5f);
            Assert.True(Shown("Layer 4"));
            Assert.False(Shown("Layer 1"));
            Assert.False(Shown("Layer 4/Minigame 1/Lock"));
            Assert.False(Shown("Layer 4/Minigame 2/Lock"));
            Assert.True(Shown("Layer 4/Minigame 3/Lock"));

            Press("Layer 4/Close");
            Engine.RunSeconds(0.5f);
            Assert.True(Shown("Layer 1"));
            Assert.False(Shown("Layer 4"));

            Press(Menu + "Minigames");
            Engine.RunSeconds(0.5f);
            // A locked minigame does nothing; a free one records its number in
            // Game.CurrentBackSelect and loads the Minigame scene.
            Press("Layer 4/Minigame 3");
            Assert.Equal("Map", Engine.ActiveSceneName);
            Press("Layer 4/Minigame 2");
            Assert.Equal(2, Game.CurrentBackSelect);
            Assert.Equal("Minigame", Engine.ActiveSceneName);
        }

        [Fact]
        public void ShopSellsAnOpenCollectableAndShowsItOnHover()
        {
            PlayerController player = Start(1, 3);
            // Part 2 is open at level 3; its price is 300, as the drop from 350 to 50 shows.
            player.AddCurrency(350);
            LoadMap();
            OpenStableGroup(1);
            string part = "Layer 3/Group Panel 1/Part 2/Card/";
            Assert.True(Shown(part + "Price"));

            // The part shows on the horse only while the pointer stays over the card's zone.
            Engine.PointerOver = At(part + "Zone");
            Engine.RunFrame();
            Assert.True(Shown("Layer 3/Horse/Part 2"));
            Engine.PointerOver = null;
            Engine.RunFrame();
            Assert.False(Shown("Layer 3/Horse/Part 2"));

            // Buying swaps the price for a check and plays the enable sound; LoadData re-reads the
            // saved data, which keeps the purchase and the 50 coins.
            Press(part + "Price/Buy");
            Assert.Equal(50, player.CurrentPlayerData.CurrencyQuantity);
            Assert.True(Shown(part + "Check"));
            Assert.False(Shown(part + "Price"));
            Assert.True(At("AudioController/EnableObject").GetComponent<AudioSource>().isPlaying);
            player.LoadData();
            Assert.True(player.GetAchievedObjectState(2).Achieved);
            Assert.Equal(50, player.CurrentPlayerData.CurrencyQuantity);

            // Part 1 costs 100, as BuyingNeedsAtLeastThePrice shows, more than the 50 left, so the
            // no-currency window opens instead.
            Press("Layer 3/Group Panel 1/Part 1/Card/Price/Buy");
            Assert.True(Shown("No Currency Window"));
            Assert.False(PlayerController.Instance.GetAchievedObjectState(1).Achieved);
        }

        [Fact]
        public void HorsePartsSwitchGroupsAndShowTheChoiceOnReturn()
        {
            // All four parts are bought; at world 2 level 1 group 2 is usable and group 3 is not.
            PlayerController player = Start(2, 1);
            for (int id = 1; id <= 4; id++)
            {
                player.SetAchievedObjectState(id, true);
            }
            LoadMap();
            Press(Menu + "Stable");
            Assert.True(Shown("Layer 3"));
            Assert.Equal("Show", State("Layer 3"));
            Assert.True(At("Layer 3/Group 2").GetComponent<Button>().interactable);
            Assert.False(At("Layer 3/Group 3").GetComponent<Button>().interactable);

            // Opening a group shows its cards at once behind a blocker that is gone after half a
            // second.
            Press("Layer 3/Group 1");
            Assert.True(Shown("Layer 3/Group Panel 1/Part 2/Card"));
            Assert.True(Shown("Layer 3/Blocker"));
            Engine.RunSeconds(0.5f);
            Assert.False(Shown("Layer 3/Blocker"));
            // Part 2 is the second slot of group 1, so the saved choice for group index 0 becomes
            // 1.
            Press("Layer 3/Group Panel 1/Part 2/Card/Select");
            Assert.Equal(1, player.GetHorsePartState(0));

            // Switching groups plays GroupHide on panel 1 and GroupShow on panel 2; the cards
            // change after half a second.
            Press("Layer 3/Group 2");
            Assert.Equal("GroupHide", State("Layer 3/Group Panel 1"));
            Engine.RunSeconds(0.5f);
            Assert.False(Shown("Layer 3/Group Panel 1/Part 2/Card"));
            Assert.True(Shown("Layer 3/Group Panel 2/Part 3/Card"));
            Assert.Equal("GroupShow", State("Layer 3/Group Panel 2"));

            // Close hides the cards at once, sets GroupAnimatorShow to -1 and hides Layer 3 after
            // half a second.
            Press("Layer 3/Close");
            Assert.False(Shown("Layer 3/Group Panel 2/Part 3/Card"));
            Assert.Equal(-1, MapController.Instance.GroupAnimatorShow);
            Engine.RunSeconds(0.5f);
            Assert.False(Shown("Layer 3"));

            // On a new map the saved choice shows its check: part 2, not part 1.
            LoadMap();
            Press(Menu + "Stable");
            Assert.True(At("Layer 3/Group Panel 1/Part 2/Card/Check").activeSelf);
            Assert.False(At("Layer 3/Group Panel 1/Part 1/Card/Check").activeSelf);
        }

        [Theory]
        [InlineData(1, "dialog_map_1_1")]
        public void MapDialogPlaysOncePerPlayer(int world, string text)
        {
            // With both map dialog ids cleared the dialog opens on load and a click on a world
            // selects nothing.
            PlayerController player = Start(world, 1);
            player.SetDialogsShowedStateWithId(3, false);
            player.SetDialogsShowedStateWithId(4, false);
            LoadMap();
            Assert.True(Shown("Dialogs/Background"));
            Assert.Equal(Localizator.GetText(text), Text("Dialogs/Background/Text"));
            ClickOn("Layer 1/World 1");
            Assert.Null(MapController.Instance.CurrentWorld);

            // Up to two steps of one second and a click on the background close it; the loop stops
            // once it is hidden.
            for (int step = 0; step < 2 && Shown("Dialogs/Background"); step++)
            {
                Engine.RunSeconds(1f);
                ClickOn("Dialogs/Background");
            }
            Assert.False(Shown("Dialogs/Background"));
            // World 1's dialog is id 3, world + 2, and it is not shown again on the next load.
            Assert.True(player.GetDialogsShowedStateWithId(world + 2).Achieved);
            LoadMap();
            Assert.False(Shown("Dialogs/Background"));
        }

        [Fact]
        public void CheatsChangeProgressAndReloadTheMap()
        {
            WithCheats(() =>
            {
                PlayerController player = Start(1, 1);
                LoadMap();
                MapController first = MapController.Instance;
                // Keypad0 passes the current level with three stars, opens level 2 and reloads the
                // map with a new MapController.
                Key(KeyCode.Keypad0);
                Assert.True(player.GetLevelState(1, 2).IsOpen);
                Assert.Equal(3, player.GetLevelState(1, 1).StarsCount);
                Assert.NotSame(first, MapController.Instance);

                Key(KeyCode.Keypad2);
                Assert.Equal(5000, player.CurrentPlayerData.CurrencyQuantity);
                // Keypad5 brings the highest open level to 5 after half a second; Keypad1 brings
                // the highest open world to 2 and level to 6; Keypad9 deletes the player, going to
                // Title with no currency and one open level.
                Key(KeyCode.Keypad5);
                Engine.RunSeconds(0.5f);
                Assert.Equal(5, player.GetMaxOpenLevel().Id);
                Key(KeyCode.Keypad1);
                Assert.Equal(2, player.GetMaxOpenWorld().Id);
                Assert.Equal(6, player.GetMaxOpenLevel().Id);

                Key(KeyCode.Keypad9);
                Assert.Equal("Title", Engine.ActiveSceneName);
                Assert.Equal(0, player.CurrentPlayerData.CurrencyQuantity);
                Assert.Equal(1, player.GetMaxOpenLevel().Id);
            });
        }

        /// <summary>
        /// The newest world opens on the page of its highest open level (three levels a page), another on the first.
        /// </summary>
        [Theory]
        [InlineData(1, 3, 1, 0)]
        [InlineData(1, 4, 1, 1)]
        [InlineData(2, 5, 1, 0)]
        [InlineData(2, 5, 2, 1)]
        public void LevelsListOpensOnThePageOfTheHighestLevel(int world, int level, int clicked, int page)
        {
            // Cases: world 1 at level 3 opens page 0 and at level 4 page 1; with world 2 newest at
            // level 5, world 1 opens page 0 and world 2 page 1. Pages are 900 units apart, so page
            // 1 sits at x = -900.
            Start(world, level);
            LoadMap();
            ClickOn("Layer 1/World " + clicked);
            Engine.RunSeconds(0.5f);
            Assert.Equal(page, MapController.Instance.PagesSwitcher.CurrentPage);
            Assert.Equal(new Vector3(-900 * page, 0, 0), At("Layer 2/Levels/Page").transform.localPosition);
        }

        [Theory]
        [InlineData(1, 1, "Previous", false, 0, false, true)]
        [InlineData(1, 1, "Next", true, 1, true, false)]
        [InlineData(1, 1, "Last", true, 1, true, false)]
        [InlineData(1, 4, "Next", false, 1, true, false)]
        [InlineData(1, 4, "Previous", true, 0, false, true)]
        public void PagesSwitcherStopsAtTheFirstAndLastPage(int world, int level, string button, bool clicked, int page, bool previous, bool next)
        {
            // World 1 has two pages: at level 1 it opens on page 0, where Previous does nothing
            // and Next or Last moves to page 1; at level 4 it opens on page 1, where Next does
            // nothing and Previous moves back. Each button is interactable only where it can move.
            Start(world, level);
            LoadMap();
            ClickOn("Layer 1/World 1");
            Engine.RunSeconds(0.5f);
            Assert.Equal(clicked, Press("Layer 2/" + button));
            Engine.RunSeconds(0.5f);
            Assert.Equal(page, MapController.Instance.PagesSwitcher.CurrentPage);
            Assert.Equal(new Vector3(-900 * page, 0, 0), At("Layer 2/Levels/Page").transform.localPosition);
            Assert.Equal(previous, At("Layer 2/Previous").GetComponent<Button>().interactable);
            Assert.Equal(next, At("Layer 2/Next").GetComponent<Button>().interactable);
        }

        /// <summary>
        /// Minigame 1 needs level 6 of world 1 (or tutorial page 6); minigame n > 1 needs n - 1 worlds of
        /// progress, counting the passed levels.
        /// </summary>
        [Theory]
        [InlineData(1, 5, false, 1, false)]
        [InlineData(1, 6, false, 1, true)]
        [InlineData(1, 6, false, 2, false)]
        [InlineData(1, 6, true, 2, true)]
        public void MinigameButtonUnlocksWithProgress(int world, int level, bool lastPassed, int index, bool free)
        {
            // Cases: level 1-5 leaves minigame 1 locked and level 1-6 frees it; minigame 2 needs
            // world 1's level 6 passed too. A locked minigame keeps the Map scene.
            Start(world, level, lastPassed);
            LoadMap();
            Press(Menu + "Minigames");
            Engine.RunSeconds(0.5f);
            Assert.Equal(free, !Shown("Layer 4/Minigame " + index + "/Lock"));
            Press("Layer 4/Minigame " + index);
            Assert.Equal(free ? "Minigame" : "Map", Engine.ActiveSceneName);
        }

        [Theory]
        [InlineData(100, true)]
        public void BuyingNeedsAtLeastThePrice(int coins, bool bought)
        {
            // 100 coins buy part 1 and leave none, with no no-currency window.
            PlayerController player = Start(1, 1);
            player.AddCurrency(coins);
            LoadMap();
            OpenStableGroup(1);
            Press("Layer 3/Group Panel 1/Part 1/Card/Price/Buy");
            Assert.Equal(bought, player.GetAchievedObjectState(1).Achieved);
            Assert.Equal(bought ? 0 : coins, player.CurrentPlayerData.CurrencyQuantity);
            Assert.Equal(!bought, Shown("No Currency Window"));
        }

        /// <summary>
        /// Part 2 opens at level 3 and part 4 at level 8, counting levels over the worlds (six a world).
        /// </summary>
        [Theory]
        [InlineData(1, 2, 1, 2, false)]
        [InlineData(1, 3, 1, 2, true)]
        [InlineData(2, 1, 1, 2, true)]
        [InlineData(2, 2, 2, 4, true)]
        public void CollectableOpensFromItsOpeningLevel(int world, int level, int group, int id, bool open)
        {
            // Levels count across worlds: world 2 level 1 is level 7, so part 2 is open, and world
            // 2 level 2 is level 8, which opens part 4.
            Start(world, level);
            LoadMap();
            OpenStableGroup(group);
            string card = "Layer 3/Group Panel " + group + "/Part " + id + "/Card/";
            Assert.Equal(open, Shown(card + "Price"));
        }

        /// <summary>
        /// Each group keeps one chosen part; a part not bought cannot be chosen.
        /// </summary>
        [Theory]
        [InlineData(1, 1, 0, true)]
        [InlineData(1, 2, 1, true)]
        [InlineData(1, 2, 1, false)]
        public void HorsePartChoiceIsKeptPerGroup(int group, int id, int slot, bool bought)
        {
            // other is the part sharing the group, id + 1 for slot 0 and id - 1 for slot 1; it is
            // bought and chosen before the map loads, so a press on an unbought id keeps that
            // choice.
            int other = id + (slot == 0 ? 1 : -1);
            PlayerController player = Start(2, 1);
            player.SetAchievedObjectState(id, bought);
            player.SetAchievedObjectState(other, true);
            player.SetHorsePartState(group - 1, 1 - slot);
            LoadMap();
            OpenStableGroup(group);
            string panel = "Layer 3/Group Panel " + group + "/Part ";
            Press(panel + id + "/Card/Select");
            // Case (1, 2, 1, false): other is 1 and the saved choice 0; Select on unbought part 2
            // leaves 0 with the check on part 1, and group index 1 stays -1.
            Assert.Equal(bought ? slot : 1 - slot, player.GetHorsePartState(group - 1));
            Assert.Equal(-1, player.GetHorsePartState(2 - group));
            Assert.Equal(bought, At(panel + id + "/Card/Check").activeSelf);
            Assert.Equal(!bought, At(panel + other + "/Card/Check").activeSelf);
        }
    }
}
