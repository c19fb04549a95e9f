/*
 * Plays the Gameplay scene through the host's Engine as a player would. Start runs the Loader and
 * marks dialogs and tutorial pages as seen. Play opens the chosen world and level in the player's
 * data, loads Gameplay and keeps its GameplayController in gc, and Open chains Start and Play. At,
 * Stroke and PaintRuns all read gc, so a test must open a level first and must take gc again after
 * anything that rebuilds the scene, as the Restart step does. Stroke is the one input primitive:
 * press over a cell, drag to another, release, then twenty frames; a stroke onto the same cell is
 * a click. PaintRuns repeats Stroke over runs of the current colour, and most tests use it to
 * reach a count of done cells, a coin or the end of the level.
 */
using System;
using System.IO;
using System.Linq;
using MelsaVo.Host;
using UnityEngine;
using Xunit;

namespace MelsaVo.Tests
{
    /// <summary>
    /// The Gameplay scene as the host builds it: a level reached from the map, played with the mouse.
    /// </summary>
    public class GameplayTests : EngineTest
    {
        /// <summary>
        /// Set by Play on each level load; after the Restart step in TheMenuAndTheScreenOptions it
        /// still points to the old controller until it is reassigned.
        /// </summary>
        private GameplayController gc;

        /// <summary>
        /// The Loader runs, then the level opens as the map opens it. Unless fresh, this player has seen the dialogs
        /// and tutorial pages of World 1 levels 1 and 2.
        /// </summary>
        private GameplayController Open(int world, int level, bool fresh = false)
        {
            // When fresh, seen is the level itself, so Start marks only ids below it: Open(1, 1,
            // true) marks none and Open(1, 2, true) marks id 1; otherwise seen is 3 and both ids
            // are marked.
            Start(fresh ? level : 3);
            return Play(world, level);
        }

        private void Start(int seen = 3)
        {
            Engine.LoadScene("Loader");
            Engine.RunFrames(2);
            for (int id = 1; id <= 2; id++)
            {
                // Each id below seen gets both its dialog and its tutorial page marked, which is
                // why reopening level 1 in the dialog and tutorial tests shows neither.
                if (id < seen)
                {
                    PlayerController.Instance.SetDialogsShowedStateWithId(id, true);
                    PlayerController.Instance.SetTutorialPageState(id, true);
                }
            }
        }

        /// <summary>
        /// What the map's level button does for an open level.
        /// </summary>
        private GameplayController Play(int world, int level)
        {
            PlayerData data = PlayerController.Instance.CurrentPlayerData;
            // The chained assignment opens both the world and the level whatever the saved
            // progress says; world and level are 1-based and the lists 0-based, so world 2 level 6
            // is WorldsData[1].LevelsData[5].
            data.WorldsData[world - 1].IsOpen = data.WorldsData[world - 1].LevelsData[level - 1].IsOpen = true;
            data.CurrentWorld = world;
            data.CurrentLevel = level;
            // Two frames pass after the load before GameplayController.Instance is read; the
            // result is both stored in gc and returned.
            ScenesController.LoadScene(Scenes.Gameplay);
            Engine.RunFrames(2);
            return gc = GameplayController.Instance;
        }

        /// <summary>
        /// Rows come first: gc.Cells is a list of rows, each a list of cells by column, so At(0, 9)
        /// is the last cell of the top row.
        /// </summary>
        private Cell At(int row, int column) => gc.Cells[row][column];

        /// <summary>
        /// Presses a button on one cell, drags to another and releases, then lets the stroke animate.
        /// </summary>
        private void Stroke(int button, int row, int column, int toRow, int toColumn)
        {
            // The press is seen on the first frame with the pointer over the start cell, the drag
            // on the second, and the release only in the twenty frames after, which also let the
            // stroke animate. Button 0 paints in Paint mode and crosses in Cross mode; button 1
            // crosses in the tests below.
            Engine.PointerOver = At(row, column).gameObject;
            Engine.SetMouseButton(button, true);
            Engine.RunFrame();
            Engine.PointerOver = At(toRow, toColumn).gameObject;
            Engine.RunFrame();
            Engine.SetMouseButton(button, false);
            Engine.RunFrames(20);
        }

        [Fact]
        public void OpeningALevelBuildsItsGridCluesAndColours()
        {
            Open(1, 1);

            // World 1 level 1 is a 10 by 10 grid with two colours, green and red, and green starts
            // selected.
            Assert.Equal(10, gc.Cells.Count);
            Assert.All(gc.Cells, row => Assert.Equal(10, row.Count));
            Color green = new Color(0.2f, 0.6f, 0.2f, 255f), red = new Color(0.9f, 0.2f, 0.25f, 255f);
            Assert.Equal(green, At(0, 4).MyColor);
            Assert.Equal(new[] { green, red }, gc.ColorButtons.Where(b => b.gameObject.activeSelf).Select(b => b.MyColor));
            Assert.Equal(green, gc.CurrentColor);
            Assert.True(gc.ColorButtons[0].SelectObject.activeSelf);
            // Row 0 has a single green clue of 10, which is why one stroke over the whole row
            // finishes green in the later tests; column 4 has two red runs of 4.
            Assert.Equal("10", gc.ColorsNumbersLeft[0].Numbers[0].Single().TextValue.text);
            Assert.Equal(new[] { "4", "4" }, gc.ColorsNumbersUp[1].Numbers[4].Select(n => n.TextValue.text));
            Assert.Equal(4, gc.NumbersPanelsParent.transform.childCount);
            Assert.Equal(10, gc.SelectUpPanels.Count);
            Assert.Equal(4, gc.BordersParent.transform.childCount);
        }

        [Fact]
        public void DraggingPaintsOrCrossesARunAndHoverLightsItsLines()
        {
            Open(1, 1);
            // Hovering without a button lights the column panel, the row panel, the hovered cell's
            // own shadow and the select shadow on other cells of that row and column, as (7, 3)
            // and (0, 8) show, while (7, 4) and column 4's panel stay dark.
            Engine.PointerOver = At(0, 3).gameObject;
            Engine.RunFrame();
            Assert.True(gc.SelectUpPanels[3].activeSelf && gc.SelectLeftPanels[0].activeSelf && At(0, 3).MouseEnterShadow.activeSelf);
            Assert.True(At(7, 3).SelectShadow.activeSelf && At(0, 8).SelectShadow.activeSelf);
            Assert.False(At(7, 4).SelectShadow.activeSelf || gc.SelectUpPanels[4].activeSelf);

            Engine.PointerOver = At(0, 0).gameObject;
            Engine.SetMouseButton(0, true);
            Engine.RunFrame();
            // While the button is held the end cell shows the run's length, 10 for columns 0 to 9,
            // but no cell is done until the release.
            Engine.PointerOver = At(0, 9).gameObject;
            Engine.RunFrame();
            Assert.Equal("10", At(0, 9).MyNumber.text);
            Assert.False(At(0, 9).IsDone);
            Engine.SetMouseButton(0, false);
            Engine.RunFrames(20);
            Assert.All(gc.Cells[0], cell => Assert.True(cell.IsPainted && cell.IsDone));

            // Column 0 and column 9 from row 2 down are crossed, once with the right button and
            // once with the left in Cross mode; no mistake is counted, unlike crossing (1, 0) in
            // MistakesLightMarkersUntilGameOver, so these cells take no colour.
            Stroke(1, 2, 0, 9, 0);
            Press("GUI/Mode/Cross");
            Stroke(0, 2, 9, 9, 9);
            Assert.All(Enumerable.Range(2, 8), r => Assert.True(At(r, 0).BlockObject.activeSelf && At(r, 9).BlockObject.activeSelf));
            Assert.Equal(0, gc.MistakesCount);
            Press("GUI/Mode/Paint");
            // Green is done after row 0, so the current colour is red when row 1 is painted.
            Stroke(0, 1, 0, 1, 9);
            Assert.All(gc.Cells[1], cell => Assert.True(cell.IsPainted));
        }

        [Fact]
        public void DoneCluesAreStruckDoneLinesBlockedAndADoneColourPassesOn()
        {
            Open(1, 1);
            Stroke(0, 0, 0, 0, 9);
            // Numbers[0][0] is the first clue of row 0 for colour 0.
            Number rowClue = gc.ColorsNumbersLeft[0].Numbers[0][0];
            Assert.True(rowClue.StrikeImage.gameObject.activeSelf);
            Assert.False(rowClue.IsEnable);
            Assert.True(gc.ColorButtons[0].IsDone);
            // Finishing green moves the current colour on to the next button and plays the
            // colour-complete animation.
            Assert.Equal(gc.ColorButtons[1].MyColor, gc.CurrentColor);
            Assert.Equal("ColorCompliteAnimation", GameplayAnimationController.Instance.Animator.CurrentState);

            // In red, row 2 has one run from column 1 to 8; painting it strikes the row's red clue
            // and blocks the rest of the row, columns 0 and 9, while row 3 stays open.
            Stroke(0, 2, 1, 2, 8);
            Assert.True(gc.ColorsNumbersLeft[1].Numbers[2][0].StrikeImage.gameObject.activeSelf);
            Assert.True(At(2, 0).IsBlock && At(2, 9).BlockObject.activeSelf);
            Assert.False(At(3, 0).IsBlock);

            // Colour buttons are indexed as named, so GUI/Color 1 is ColorButtons[1], whereas
            // GUI/Hint 1 below is Hints[0].
            Press("GUI/Color 1");
            Assert.Equal(gc.ColorButtons[1].MyColor, gc.CurrentColor);
            Assert.True(gc.ColorButtons[1].SelectObject.activeSelf);
            // Selecting the other colour deselects the green button and hides green's clues, here
            // the struck row clue.
            Assert.False(gc.ColorButtons[0].SelectObject.activeSelf || rowClue.gameObject.activeSelf);
            int done = gc.CellsDone;
            // The hint needs time to act; after sixty frames exactly one more cell is done.
            Press("GUI/Hint 1");
            Engine.RunFrames(60);
            Assert.Equal(done + 1, gc.CellsDone);
        }

        [Fact]
        public void TheFourthMistakeEndsTheGameAndKeepsTheCoins()
        {
            Open(1, 1);
            // Eleven done cells earn the first coin of 10; row 2 + (i + 1) / 2 gives rows 2, 3, 3,
            // 4, so the clicks land on (2, 9), (3, 3), (3, 6) and (4, 9), each a mistake.
            PaintRuns(11);
            Assert.Equal(10, gc.CurrencyOnLevel);
            int[] columns = { 9, 3, 6, 9 };
            for (int i = 0; i < 4; i++)
            {
                Stroke(0, 2 + (i + 1) / 2, columns[i], 2 + (i + 1) / 2, columns[i]);
                Assert.True(At(2 + (i + 1) / 2, columns[i]).MistakeObject.activeSelf);
                // The lit markers stop at three, counting 1, 2, 3, 3, and the game-over window
                // opens on the fourth mistake only.
                Assert.Equal(Math.Min(i + 1, 3), gc.Mistakes.Count(m => m.CrossObject.activeSelf));
                Assert.Equal(i == 3, gc.GameoverWindowObject.activeSelf);
            }
            // The coin earned before the game over stays in the saved currency, and four coins are
            // left to collect.
            Assert.Equal(10, Data.CurrencyQuantity);
            Assert.Equal(4, Data.NumberСoinsToСollect);
        }

        [Fact]
        public void FinishingSavesStarsAndCoinsOpensTheNextWorldAndShowsTheResult()
        {
            Open(1, 6);
            // Level 6 opens with tutorial page 6 for this player; its Next is pressed before
            // painting, and the page is expected to be marked achieved at the end.
            Press("Tutorial/Panel 6/Next");
            PaintRuns();
            // Four seconds let the end of the level run: the grid moves to FinishPosition and the
            // Finish window shows.
            Engine.RunSeconds(4);

            Assert.True(gc.IsFinish);
            Assert.True(Vector3.Distance(gc.FinishPosition, gc.GridMainObject.transform.localPosition) < 0.1f);
            Assert.False(At(0, 0).gameObject.activeSelf || gc.GuiPanelObject.activeSelf);
            Assert.True(gc.Finish.gameObject.activeSelf);
            Assert.All(gc.Finish.StarsObjects, star => Assert.True(star.activeSelf));
            // With no mistakes all three stars light; passing world 1 level 6 also opens world 2
            // and its first level.
            Assert.Equal("50", gc.Finish.CurrencyText.text);
            Assert.Equal(Localizator.GetText("world_1_level_6"), gc.Finish.LevelNameText.text);
            Assert.True(Data.WorldsData[0].LevelsData[5].IsPassed);
            Assert.Equal(3, Data.WorldsData[0].LevelsData[5].StarsCount);
            Assert.True(Data.WorldsData[1].IsOpen && Data.WorldsData[1].LevelsData[0].IsOpen);
            Assert.Equal(50, Data.CurrencyQuantity);
            Assert.True(PlayerController.Instance.GetAchievedCoinsState(6).Achieved);
            Assert.True(PlayerController.Instance.GetTutorialPageState(6).Achieved);
        }

        [Fact]
        public void DoneCellsBringCoinsAndComboCaptions()
        {
            Open(1, 1);
            // Limits count all done cells, not cells added: at 10 there is no bonus yet, at 11 one
            // "Coins +10" effect appears, and at 13 a single caption appears whose text is one of
            // five localized keys.
            PaintRuns(10);
            Assert.Empty(Effects<BonusObject>());
            PaintRuns(11);
            Assert.Equal("Coins +10", Effects<BonusObject>().Single().Text.text);
            Assert.Equal(10, gc.CurrencyOnLevel);
            Assert.Equal(4, gc.CurrentNumberСoinsToСollect);
            Assert.Empty(Effects<GameplayAnimationText>());
            PaintRuns(13);
            string caption = Effects<GameplayAnimationText>().Single().Text.text;
            Assert.Contains(caption, Enumerable.Range(1, 5).Select(i => Localizator.GetText("game_animation_" + i + "_txt")));
        }

        [Fact]
        public void HintsSolveCellsThenRecharge()
        {
            Open(1, 1);
            // Hint 2 opens its window and waits for a cell; a click over nothing cancels it, and
            // enabled stays false, as it is for a hint that is ready.
            Press("GUI/Hint 2");
            Assert.True(gc.UseHint && gc.Hints[1].HintWindow.activeSelf);
            Engine.PointerOver = null;
            MouseClick();
            Assert.False(gc.UseHint || gc.Hints[1].HintWindow.activeSelf || gc.Hints[1].enabled);

            Press("GUI/Hint 2");
            // Used on (0, 5), hint 2 finishes columns 4, 5 and 6 of row 0 and becomes enabled,
            // which marks it as recharging.
            Stroke(0, 0, 5, 0, 5);
            Assert.Equal("4 5 6", string.Join(" ", Enumerable.Range(0, 10).Where(c => At(0, c).IsDone)));
            Assert.True(gc.Hints[1].enabled);

            // Hint 1 spawns one HintObject effect and after sixty frames has finished one more
            // cell of row 0; thirty seconds later its progress image is about half full.
            Press("GUI/Hint 1");
            Assert.Single(Effects<HintObject>());
            Engine.RunFrames(60);
            Assert.Equal(4, gc.Cells[0].Count(cell => cell.IsDone));
            Assert.True(gc.Hints[0].enabled);
            Engine.RunSeconds(30);
            Assert.InRange(gc.Hints[0].BoosterProgressImage.fillAmount, 0.45f, 0.55f);
        }

        [Fact]
        public void TheMenuAndTheScreenOptions()
        {
            Open(1, 1);
            // One painted cell lets the Restart step show that the reloaded level starts
            // unpainted.
            Stroke(0, 0, 0, 0, 0);
            Press("GUI/Menu");
            Assert.True(Engine.Find("Windows/Menu Window").activeSelf && Game.AnyWindowActive);
            Press("Windows/Menu Window/Continue");
            Assert.False(Engine.Find("Windows/Menu Window").activeSelf);

            Press("GUI/Menu");
            Press("Windows/Menu Window/Options");
            // Texture 2 selects CellTextures[1], which cells already on the grid take; after
            // Cursor is pressed, Cross mode sets the cursor texture named "Cursor Cross Mode".
            Press("Options/Options Window/Texture 2");
            Assert.Same(gc.CellTextures[1], At(5, 5).ColorImage.sprite);
            Press("Options/Options Window/Cursor");
            Press("Options/Options Window/Close");
            Press("Windows/Menu Window/Continue");
            Press("GUI/Mode/Cross");
            Assert.Equal("Cursor Cross Mode", Cursor.CurrentTexture.name);

            // Background hides the grid, the GUI and the windows and shows a caption; a mouse
            // click brings them back.
            Press("GUI/Background");
            Assert.False(gc.GridMainObject.activeSelf || gc.GuiPanelObject.activeSelf || gc.WindowsObject.activeSelf);
            Assert.True(gc.ShowBackgroundText.activeSelf);
            MouseClick();
            Assert.True(gc.GridMainObject.activeSelf && gc.GuiPanelObject.activeSelf && !gc.ShowBackgroundText.activeSelf);

            Press("GUI/Menu");
            // Restart gives a new controller after a frame, so gc is reassigned before it is used
            // again.
            Press("Windows/Menu Window/Restart");
            Engine.RunFrame();
            Assert.NotSame(gc, GameplayController.Instance);
            Assert.False(GameplayController.Instance.Cells[0][0].IsPainted);
            gc = GameplayController.Instance;

            Press("GUI/Menu");
            // Home loads the Map scene on the level's world.
            Press("Windows/Menu Window/Home");
            Engine.RunFrames(2);
            Assert.Equal("Map", Engine.ActiveSceneName);
            Assert.Equal(1, MapController.Instance.CurrentWorld.Id);
        }

        [Fact]
        public void ALevelStartsWithItsDialogOncePerPlayer()
        {
            // Open(1, 1, true) marks no dialog, so level 1's dialog starts and its id 1 is marked
            // as shown at once.
            Open(1, 1, true);
            DialogsController dialogs = DialogsController.Instance;
            Assert.Equal(Localizator.GetText("dialog_gameplay_1_1"), dialogs.DialogText.text);
            Assert.True(dialogs.BackgroundImage.gameObject.activeSelf && PlayerController.Instance.GetDialogsShowedStateWithId(1).Achieved);
            // A click during the first line does not advance it; ten seconds bring the second
            // line, and the tutorial stays inactive until a click closes the dialog.
            MouseClick();
            Assert.Equal(Localizator.GetText("dialog_gameplay_1_1"), dialogs.DialogText.text);
            Engine.RunSeconds(10);
            Assert.Equal(Localizator.GetText("dialog_gameplay_1_2"), dialogs.DialogText.text);
            Engine.RunSeconds(1);
            Assert.False(TutorialController.Instance.TutorialIsActive());
            MouseClick();
            Assert.False(dialogs.BackgroundImage.gameObject.activeSelf);
            Assert.True(TutorialController.Instance.TutorialIsActive());

            // Level 2's dialog closes with its Skip button, which brings up tutorial page 2;
            // reopening level 1 shows no dialog because id 1 is now marked.
            Play(1, 2);
            Assert.Equal(Localizator.GetText("dialog_gameplay_2_1"), DialogsController.Instance.DialogText.text);
            Press("Dialogs/Background/Skip");
            Assert.False(DialogsController.Instance.DialogIsActive() || DialogsController.Instance.BackgroundImage.gameObject.activeSelf);
            Assert.Equal(2, TutorialController.Instance.CurrentPage.Id);

            Play(1, 1);
            Assert.False(DialogsController.Instance.DialogIsActive());
        }

        [Fact]
        public void TheTutorialRunsStepByStepOnTheFirstTwoLevels()
        {
            Open(1, 1, true);
            Press("Dialogs/Background/Skip");
            Assert.True(Engine.Find("Tutorial/Panel 1").activeSelf);
            // Tutorial page 1 leaves only some cells clickable: (0, 5) has its collider on, (1, 5)
            // not.
            Assert.True(At(0, 5).Collider.enabled);
            Assert.False(At(1, 5).Collider.enabled);
            // Limit 10 stops PaintRuns after row 0's ten green cells.
            PaintRuns(10);
            Press("Tutorial/Panel 1/Next");
            Assert.True(Engine.Find("Tutorial/Panel 2").activeSelf && At(5, 0).Collider.enabled);
            Assert.False(Engine.Find("Tutorial/Panel 1").activeSelf || At(5, 1).Collider.enabled);
            // During the tutorial a wrong click on (2, 0) leaves it neither blocked nor marked as
            // a mistake and counts none.
            Stroke(0, 2, 0, 2, 0);
            Assert.False(At(2, 0).IsBlock || At(2, 0).MistakeObject.activeSelf);
            Assert.Equal(0, gc.MistakesCount);
            // Crossing column 0 from row 2 to 9 brings the done count to 10 + 8 = 18, yet the
            // tutorial gives no coin and no caption.
            Stroke(1, 2, 0, 9, 0);
            Assert.Equal(18, gc.CellsDone);
            Assert.Equal(0, gc.CurrencyOnLevel);
            Assert.Empty(Effects<GameplayAnimationText>());
            Press("Tutorial/Panel 2/Next");
            Press("Tutorial/Panel 3/Next");
            // After page 3 the tutorial ends, page 1 is saved as achieved and the rest of the
            // grid, such as (5, 5), becomes clickable.
            Assert.False(TutorialController.Instance.TutorialIsActive() || Engine.Find("Tutorial/Panel 3").activeSelf);
            Assert.True(PlayerController.Instance.GetTutorialPageState(1).Achieved && At(5, 5).Collider.enabled);

            Play(1, 2);
            Press("Dialogs/Background/Skip");
            Assert.True(Engine.Find("Tutorial/Panel 4").activeSelf);
            // On level 2, page 4 moves to page 5 once hint 2 is used on (5, 5).
            Press("GUI/Hint 2");
            Stroke(0, 5, 5, 5, 5);
            Assert.True(Engine.Find("Tutorial/Panel 5").activeSelf);
            Assert.False(Engine.Find("Tutorial/Panel 4").activeSelf);
            Press("Tutorial/Panel 5/Next");
            Assert.True(PlayerController.Instance.GetTutorialPageState(2).Achieved);

            Play(1, 1);
            Assert.False(TutorialController.Instance.TutorialIsActive());
        }

        [Fact]
        public void CheatKeysPassTheLevelAddCoinsAndDeleteThePlayer()
        {
            WithCheats(() =>
            {
                Open(1, 1);
                // Keypad2 brings the currency to 5000, Keypad0 passes the level and adds its 50
                // coins within four seconds, and Keypad9 deletes the player and goes to the Title
                // scene with currency 0 and no level passed.
                Key(KeyCode.Keypad2);
                Assert.Equal(5000, Data.CurrencyQuantity);
                Key(KeyCode.Keypad0);
                Engine.RunSeconds(4);
                Assert.True(gc.Finish.gameObject.activeSelf && Data.WorldsData[0].LevelsData[0].IsPassed);
                Assert.Equal(5050, Data.CurrencyQuantity);
                Key(KeyCode.Keypad9);
                Assert.Equal("Title", Engine.ActiveSceneName);
                Assert.Equal(0, Data.CurrencyQuantity);
                Assert.False(Data.WorldsData[0].LevelsData[0].IsPassed);
            });
        }

        /// <summary>
        /// Cases: moving to another row keeps the run painted so far, 1 to 5, not column 6; moving
        /// back to column 4 shortens it to 1 to 4; a right click while dragging cancels, painting
        /// nothing; a cell crossed beforehand, column 3, is skipped.
        /// </summary>
        [Theory]
        [InlineData(2, 4, 6, false, -1, "1 2 3 4 5")]
        [InlineData(2, 2, 4, false, -1, "1 2 3 4")]
        [InlineData(2, 2, 5, true, -1, "")]
        [InlineData(3, 3, 5, false, 3, "1 2 4 5")]
        public void StrokeRules(int row, int toRow, int toColumn, bool cancel, int crossed, string painted)
        {
            // Row 0 is painted first so green is done and red is current; each case presses on
            // (row, 1), drags to (row, 5) and on to (toRow, toColumn).
            Open(1, 1);
            Stroke(0, 0, 0, 0, 9);
            if (crossed >= 0)
            {
                // A right-button click crosses that one cell before the stroke.
                Stroke(1, row, crossed, row, crossed);
            }
            Engine.PointerOver = At(row, 1).gameObject;
            Engine.SetMouseButton(0, true);
            Engine.RunFrame();
            Engine.PointerOver = At(row, 5).gameObject;
            Engine.RunFrame();
            Engine.PointerOver = At(toRow, toColumn).gameObject;
            Engine.RunFrame();
            if (cancel)
            {
                MouseClick(1);
            }
            Engine.SetMouseButton(0, false);
            Engine.RunFrames(20);
            Assert.Equal(painted, string.Join(" ", Enumerable.Range(0, 10).Where(c => At(row, c).IsPainted)));
            // The cell reached in another row is not painted by the drag.
            Assert.False(At(toRow, toColumn).IsPainted && toRow != row);
            Assert.Equal(0, gc.MistakesCount);
        }

        [Fact]
        public void SwitchingColoursRestoresAndReblocksAMistakenCell()
        {
            Open(1, 3);
            // On level 3 a click on (3, 1) with the opening colour is a mistake that blocks the
            // cell.
            Stroke(0, 3, 1, 3, 1);
            Assert.True(At(3, 1).IsBlock && At(3, 1).MistakeObject.activeSelf);
            // Colour 2 clears the block and the marker since the cell is of that colour; back on
            // colour 1 it is blocked again with the plain block object; in colour 2 it and (3, 2)
            // paint as done.
            Press("GUI/Color 2");
            Assert.False(At(3, 1).IsBlock || At(3, 1).MistakeObject.activeSelf);
            Press("GUI/Color 1");
            Assert.True(At(3, 1).IsBlock && At(3, 1).BlockObject.activeSelf);
            Press("GUI/Color 2");
            Stroke(0, 3, 1, 3, 2);
            Assert.True(At(3, 1).IsDone && At(3, 2).IsDone);
        }

        [Theory]
        [InlineData(0, 1, 1, false)]
        public void MistakesLightMarkersUntilGameOver(int wrongPaints, int rightCrosses, int lit, bool over)
        {
            Open(1, 1);
            Stroke(0, 0, 0, 0, 9);
            for (int i = 0; i < wrongPaints; i++)
            {
                // (2 + i, 0) are cells that were crossed without a mistake in
                // DraggingPaintsOrCrossesARunAndHoverLightsItsLines, so painting one is a mistake.
                Stroke(0, 2 + i, 0, 2 + i, 0);
            }
            for (int i = 0; i < rightCrosses; i++)
            {
                // The one case crosses (1, 0) after green is done: the cell ends up done, yet one
                // marker lights, and there is no game over.
                Stroke(1, 1, i, 1, i);
                Assert.True(At(1, i).IsDone);
            }
            Assert.Equal(lit, gc.Mistakes.Count(m => m.CrossObject.activeSelf));
            Assert.Equal(over, gc.GameoverWindowObject.activeSelf);
        }

        [Theory]
        [InlineData(1, 2)]
        [InlineData(2, 1)]
        [InlineData(3, 1)]
        public void StarsGoByMistakes(int mistakes, int stars)
        {
            // Each case makes its mistakes in column 0 before painting the rest; one mistake
            // leaves 2 stars, two or three leave 1, both in the saved data and on the Finish
            // window.
            Open(1, 1);
            Stroke(0, 0, 0, 0, 9);
            for (int i = 0; i < mistakes; i++)
            {
                Stroke(0, 2 + i, 0, 2 + i, 0);
            }
            PaintRuns();
            Engine.RunSeconds(4);
            Assert.Equal(stars, Data.WorldsData[0].LevelsData[0].StarsCount);
            Assert.Equal(stars, gc.Finish.StarsObjects.Count(star => star.activeSelf));
        }

        [Theory]
        [InlineData(1, 1, 57, 11)]
        public void ACoinComesEveryNumAvailableCellsOverCoinsPerLevel(int world, int level, int cells, int spacing)
        {
            Open(world, level);
            Assert.Equal(cells, gc.NumAvailableCells);
            // With a coin each 11 done cells, each threshold is checked from both sides: 10 gives
            // 0 and 11 gives 10, 21 gives 10 and 22 gives 20, 32 gives 20 and 33 gives 30.
            for (int coins = 0; coins < 3; coins++)
            {
                PaintRuns(spacing * (coins + 1) - 1);
                Assert.Equal(10 * coins, gc.CurrencyOnLevel);
                PaintRuns(spacing * (coins + 1));
                Assert.Equal(10 * coins + 10, gc.CurrencyOnLevel);
            }
        }

        [Theory]
        [InlineData(0, false, 4, false, 10)]
        [InlineData(2, false, 1, false, 10)]
        [InlineData(1, false, 0, true, 10)]
        [InlineData(0, true, 0, true, 0)]
        public void LeavingSavesTheCoinsLeft(int stored, bool achieved, int left, bool achievedAfter, int currency)
        {
            // Both early dialogs and pages are marked, then the coin counter and level 1's coin
            // flag are set before the level loads; 11 cells earn one coin before Home.
            Start();
            Data.NumberСoinsToСollect = stored;
            PlayerController.Instance.SetAchievedCoinState(1, achieved);
            Play(1, 1);
            PaintRuns(11);
            Press("GUI/Menu");
            Press("Windows/Menu Window/Home");
            // Cases: stored 0 and not achieved leaves 4; 2 leaves 1; 1 leaves 0 and sets the flag;
            // an achieved flag earns nothing, currency 0. Home also sets Game.OpenGameplaySelect
            // for the map.
            Assert.Equal(left, Data.NumberСoinsToСollect);
            Assert.Equal(achievedAfter, PlayerController.Instance.GetAchievedCoinsState(1).Achieved);
            Assert.Equal(currency, Data.CurrencyQuantity);
            Assert.True(Game.OpenGameplaySelect);
        }

        [Theory]
        [InlineData(1, 50)]
        [InlineData(2, 125)]
        public void DoneCellsRechargeAHint(int number, int cells)
        {
            Open(2, 6);
            // Level 2-6 serves both hints; the target is the first cell, row by row, of the
            // current colour, with Index.x as its row and Index.y as its column.
            Hint hint = gc.Hints[number - 1];
            Press("GUI/Hint " + number);
            Cell target = gc.Cells.SelectMany(row => row).First(cell => cell.MyColor == gc.CurrentColor);
            Stroke(0, (int)target.Index.x, (int)target.Index.y, (int)target.Index.x, (int)target.Index.y);
            Engine.RunFrames(60);
            // A used hint is enabled while recharging with its image near empty, and pressing it
            // then starts no hint.
            Assert.True(hint.enabled && hint.BoosterProgressImage.fillAmount < 0.1f);
            Press("GUI/Hint " + number);
            Assert.False(gc.UseHint);
            // The counts are done cells over the whole level, hint cells included: 50 for hint 1
            // and 125 for hint 2; one short it still recharges, at the count it is ready with a
            // full image.
            PaintRuns(cells - 1);
            Engine.RunFrame();
            Assert.True(hint.enabled);
            PaintRuns(cells);
            Engine.RunFrame();
            Assert.False(hint.enabled);
            Assert.Equal(1f, hint.BoosterProgressImage.fillAmount);
        }

        [Theory]
        [InlineData(1, 1, 10, 10, null, 0.95f, 0.2f)]
        [InlineData(1, 5, 10, 15, null, 0.95f, 0.2f)]
        [InlineData(2, 6, 15, 15, null, 0.72f, 0.13f)]
        [InlineData(2, 1, 10, 20, "01.lvl", 0.8f, 0.16f)]
        [InlineData(2, 1, 15, 10, "1.lvl", 0.72f, 0.13f)]
        [InlineData(2, 1, 15, 20, "01.lvl", 0.72f, 0.13f)]
        public void TheGridIsScaledForItsSize(int world, int level, int lines, int columns, string file, float scale, float finish)
        {
            // A case with a file writes a level of that size under the world's folder before
            // opening; a case without one opens the shipped level, and the path named "none" is
            // only deleted.
            string path = Path.Combine(Application.dataPath, "Resources/Levels/World " + world, file ?? "none");
            if (file != null)
            {
                // Cells where (i + j) % 3 == 0 get a colour, the rest white at 255 per channel.
                string cell(int i, int j) => (i + j) % 3 == 0 ? "{\"r\":0.5,\"g\":0.2,\"b\":0.1}" : "{\"r\":255,\"g\":255,\"b\":255}";
                File.WriteAllText(path, "{\"lineCount\":" + lines + ",\"columnCount\":" + columns + ",\"cellsColors\":[" + string.Join(",",
                    Enumerable.Range(0, lines).Select(i => "[" + string.Join(",", Enumerable.Range(0, columns).Select(j => cell(i, j))) + "]")) + "]}");
            }
            try
            {
                Open(world, level);
                Assert.Equal(lines, gc.Cells.Count);
                Assert.Equal(columns, gc.Cells[0].Count);
                // The cases give 0.72 for 15 rows at 10, 15 or 20 columns, while 10 rows give 0.95
                // up to 15 columns and 0.8 at 20.
                Assert.Equal(scale, gc.GridMainObject.transform.localScale.x);
                Assert.Equal(finish, gc.FinishSize.x);
            }
            finally
            {
                // The written file is removed even when an assertion fails, so later tests open
                // the shipped level.
                File.Delete(path);
            }
        }

        /// <summary>
        /// Each use reads PlayerController.Instance.CurrentPlayerData again, so it follows the data
        /// after a deletion.
        /// </summary>
        private PlayerData Data => PlayerController.Instance.CurrentPlayerData;

        /// <summary>
        /// Effects such as bonuses, captions and hint objects are found as components under the
        /// scene object named Effects.
        /// </summary>
        private T[] Effects<T>() => Engine.Find("Effects").GetComponentsInChildren<T>();

        /// <summary>
        /// Paints the unpainted runs of the current colour, row by row, until limit cells are done or the level is.
        /// </summary>
        private void PaintRuns(int limit = int.MaxValue)
        {
            // Each pass goes over all rows for the current colour; when a colour is done the
            // current colour moves on, so the next pass paints the next one. Six passes bound the
            // loop, which also stops once gc is no longer enabled.
            for (int pass = 0; pass < 6 && gc.enabled; pass++)
            {
                for (int r = 0; r < gc.LinesCount; r++)
                {
                    for (int c = 0; c < gc.ColomnsCount && gc.CellsDone < limit && gc.enabled; c++)
                    {
                        int end = c;
                        // A run grows over cells of the current colour that are not done, capped
                        // so the done count cannot pass limit: with 10 done and limit 11 the run
                        // is one cell.
                        while (end < gc.ColomnsCount && end - c < limit - gc.CellsDone && At(r, end).MyColor == gc.CurrentColor && !At(r, end).IsDone)
                        {
                            end++;
                        }
                        if (end > c)
                        {
                            Stroke(0, r, c, r, end - 1);
                            // Setting c to end and the loop's c++ skip the cell that stopped the
                            // run; it is of another colour, already done or past the row, or the
                            // limit is reached, so no run starts there.
                            c = end;
                        }
                    }
                }
            }
        }
    }
}
