/*
 * Builds the Gameplay scene in code and hands every part to one GameplayController. The parts are
 * made in this order: the grid and its parent objects, the prefabs for cells, clues, borders and
 * clue panels, the effects, the windows, the GUI, and then the dialogs and the tutorial. The order
 * matters because later sections reuse earlier locals. The windows object must exist before the
 * hint loop puts hint windows under it, and the menu's Restart and ToHome serve the other windows'
 * buttons too. The tutorial's steps are UnityEvents whose listeners show six shared panels and
 * switch cell colliders, and any closing dialog starts the tutorial.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MelsaVo.Host
{
    public static partial class SceneBuilders
    {
        /// <summary>
        /// The Gameplay scene: the grid that GameplayController fills from the level (cells, clues, clue panels,
        /// borders), the GUI (colours, hints, mistakes, coins, menu), the mode buttons, the windows, the dialogs
        /// of World 1 levels 1 and 2 and the tutorial of World 1 levels 1, 2 and 6.
        /// </summary>
        public static void BuildGameplay()
        {
            // The controller comes first because every later section stores its objects in fields
            // of gc.
            GameplayController gc = Add<GameplayController>("Gameplay");
            GameplayAnimationController animation = gc.gameObject.AddComponent<GameplayAnimationController>();
            animation.Animator = gc.gameObject.AddComponent<Animator>();
            animation.CaptionsCount = 5;
            gc.CellSize = new Vector2(50, 50);
            gc.BorderSize = new Vector2(6, 6);
            gc.StartNumbersUpPanelPosition = new Vector2(0, 400);
            gc.StartNumbersLeftPanelPosition = new Vector2(-400, 125);
            gc.NumbersLeftPanelStep = new Vector2(0, -252);
            gc.CurrencyAmount = 10;
            gc.NumberCoinsPerLevel = 5;
            // The two textures are added in order, so they sit at indices 0 and 1, the same count
            // as the two texture choices (0 and 1) that the Loader scene's Options window offers.
            gc.CellTextures.Add(Engine.BlankSprite("cell_texture_1"));
            gc.CellTextures.Add(Engine.BlankSprite("cell_texture_2"));

            // The grid: GameplayController sizes it and fills its parents from the level.
            GameObject grid = Obj("Grid");
            // Obj makes a plain Transform, so a RectTransform is added by hand to give the grid a
            // 500 by 500 rect.
            grid.AddComponent<RectTransform>().sizeDelta = new Vector2(500, 500);
            gc.GridMainObject = grid;
            // blackPanel is written through Set (reflection) because it has no setter. The panel
            // image starts hidden, and only its RectTransform is stored.
            Set(gc, "blackPanel", Image("Black Panel", grid, "black_panel", false).GetComponent<RectTransform>());
            // All five parents hang under the grid, so moving or resizing the grid carries the
            // cells, clues, borders and panels with it.
            gc.CellParent = Obj("Cells", grid);
            gc.NumberParentLeft = Obj("Numbers Left", grid);
            gc.NumberParentUp = Obj("Numbers Up", grid);
            gc.BordersParent = Obj("Borders", grid);
            gc.NumbersPanelsParent = Obj("Panels", grid);
            // Unlike the parents above, the dark back is a scene root (parent null) and starts
            // hidden.
            gc.DarkGridBack = Image("Dark Grid Back", null, "dark_grid_back", false).gameObject;

            // On the cell prefab, only the collider sits on the root. The colour, mistake, shadow,
            // block and number children are all created inactive.
            GameObject cellPrefab = Engine.NewPrefab("Cell");
            Cell cell = cellPrefab.AddComponent<Cell>();
            cell.Collider = cellPrefab.AddComponent<BoxCollider2D>();
            // ColorImage and ColorObject are one child: the renderer and its own GameObject.
            cell.ColorImage = Add<SpriteRenderer>("Color", cellPrefab, false);
            cell.ColorObject = cell.ColorImage.gameObject;
            cell.MistakeObject = GameplaySprite("Mistake", cellPrefab);
            cell.SelectShadow = GameplaySprite("Select Shadow", cellPrefab);
            cell.MouseEnterShadow = GameplaySprite("Enter Shadow", cellPrefab);
            cell.BlockObject = GameplaySprite("Block", cellPrefab);
            cell.MyNumber = Add<TextMeshPro>("Number", cellPrefab, false);
            gc.CellPrefab = cellPrefab;

            // The clue number keeps its text on the root itself. The strike is a hidden child with
            // its own Animator.
            GameObject numberPrefab = Engine.NewPrefab("Number");
            Number number = numberPrefab.AddComponent<Number>();
            number.TextValue = numberPrefab.AddComponent<TextMeshProUGUI>();
            number.StrikeImage = Image("Strike", numberPrefab, "number_strike", false);
            number.StrikeImage.gameObject.AddComponent<Animator>();
            gc.NumberPrefab = numberPrefab;

            // These are four corner and four side border prefabs, each a named prefab whose image
            // uses the sprite of the same name.
            gc.LeftUpAngleBorderPrefab = GameplayPrefab("Border Left Up");
            gc.LeftDownAngleBorderPrefab = GameplayPrefab("Border Left Down");
            gc.RightUpAngleBorderPrefab = GameplayPrefab("Border Right Up");
            gc.RightDownAngleBorderPrefab = GameplayPrefab("Border Right Down");
            gc.LeftBorderPrefab = GameplayPrefab("Border Left");
            gc.RightBorderPrefab = GameplayPrefab("Border Right");
            gc.UpBorderPrefab = GameplayPrefab("Border Up");
            gc.DownBorderPrefab = GameplayPrefab("Border Down");
            // A clue panel covers five columns or rows; its select panels light the hovered one, in order.
            gc.NumbersPanelUpPrefab = GameplayPrefab("Numbers Panel Up");
            gc.NumbersPanelLeftPrefab = GameplayPrefab("Numbers Panel Left");
            // Both clue-panel prefabs get the same setup. The RectTransform read back here came
            // with the Image that GameplayPrefab added.
            foreach (GameObject prefab in new[] { gc.NumbersPanelUpPrefab, gc.NumbersPanelLeftPrefab })
            {
                NumbersPanel panel = prefab.AddComponent<NumbersPanel>();
                panel.RectTransform = prefab.GetComponent<RectTransform>();
                // Counting from 1 to 5 fills SelectPanels[0..4] with "Select 1" to "Select 5", all
                // hidden.
                for (int i = 1; i <= 5; i++)
                {
                    panel.SelectPanels.Add(Image("Select " + i, prefab, "numbers_select", false).gameObject);
                }
            }

            // Bonus texts, combo captions and flying hints.
            GameObject effects = Obj("Effects");
            // Bonus objects and combo captions share the one Effects parent.
            gc.BonusObjectParent = gc.AnimationTextObjectParent = effects;
            GameObject bonusPrefab = Engine.NewPrefab("Bonus");
            BonusObject bonus = bonusPrefab.AddComponent<BonusObject>();
            bonus.Text = bonusPrefab.AddComponent<TextMeshProUGUI>();
            // The order of these texts sets their indices: 0 is the coins text, and 1 and 2 are
            // the two hint texts.
            bonus.InitialTexts.AddRange(new[] { "Coins ", "Hint 1 ready", "Hint 2 ready" });
            gc.BonusObjectPrefab = bonusPrefab;
            GameObject captionPrefab = Engine.NewPrefab("Combo");
            captionPrefab.AddComponent<GameplayAnimationText>().Text = captionPrefab.AddComponent<TextMeshProUGUI>();
            gc.AnimationTextObjectPrefab = captionPrefab;
            // The hint prefab is not stored on gc. It is handed to each Hint in the GUI loop
            // below.
            GameObject hintPrefab = GameplayPrefab("Hint Object");
            hintPrefab.AddComponent<HintObject>().Speed = 25f;

            // Windows: the menu, game over, the level complete window and the hint windows.
            GameObject windows = Obj("Windows");
            gc.WindowsObject = windows;
            // The menu starts hidden. Its Restart and ToHome are reused by the game over and level
            // complete windows.
            MenuWindow menu = Add<MenuWindow>("Menu Window", windows, false);
            Button("Continue", menu.gameObject, "button_continue", menu.Contineu);
            Button("Restart", menu.gameObject, "button_restart", menu.Restart);
            // The listeners run in the order given, so ApplyCoinsState runs before ToHome here.
            // The other Home buttons call ToHome alone.
            Button("Home", menu.gameObject, "button_home", gc.ApplyCoinsState, menu.ToHome);
            Button("Options", menu.gameObject, "button_options", menu.EnableOptions);
            gc.GameoverWindowObject = Add<Window>("Gameover Window", windows, false).gameObject;
            Label("Title", gc.GameoverWindowObject, "gameover_title");
            Button("Restart", gc.GameoverWindowObject, "button_restart", menu.Restart);
            Button("Home", gc.GameoverWindowObject, "button_home", menu.ToHome);
            // Finish and LevelCompleteWindow refer to the same object: the component and its
            // GameObject.
            gc.Finish = Add<Finish>("Finish Window", windows, false);
            gc.LevelCompleteWindow = gc.Finish.gameObject;
            Label("Title", gc.LevelCompleteWindow, "level_complete_title");
            // Stars 1 to 3 go in at indices 0 to 2, all hidden.
            for (int i = 1; i <= 3; i++)
            {
                gc.Finish.StarsObjects.Add(Image("Star " + i, gc.LevelCompleteWindow, "star", false).gameObject);
            }
            gc.Finish.CurrencyText = Text("Coins", gc.LevelCompleteWindow);
            gc.Finish.LevelNameText = Text("Level Name", gc.LevelCompleteWindow);
            Button("Home", gc.LevelCompleteWindow, "button_home", menu.ToHome);
            // The background text is a scene root and is hidden right after Label creates it
            // active.
            gc.ShowBackgroundText = Label("Background Text", null, "gameplay_background_text").gameObject;
            gc.ShowBackgroundText.SetActive(false);

            // The GUI: colour buttons, hints, mistake markers, coins, menu and background buttons.
            GameObject gui = Obj("GUI");
            gc.GuiPanelObject = gui;
            // The colour buttons pass a null key, so Button adds no caption. The Image that Button
            // adds becomes the ColorImage, and each button starts hidden.
            for (int i = 1; i <= 5; i++)
            {
                Button button = Button("Color " + i, gui, null);
                ColorButton colorButton = button.gameObject.AddComponent<ColorButton>();
                colorButton.ColorImage = button.GetComponent<Image>();
                colorButton.SelectObject = Image("Select", button.gameObject, "color_select", false).gameObject;
                // This listener is added after Button returns because the ColorButton only exists
                // once the button does.
                button.onClick.AddListener(colorButton.EnableColor);
                button.gameObject.SetActive(false);
                gc.ColorButtons.Add(colorButton);
            }
            for (int i = 1; i <= 2; i++)
            {
                // For i = 1 and 2, Type is (HintType)0 and (HintType)1, the cooldowns are 60 and
                // 120 seconds, and CreatPosition is (-600, -100, 0) and (-600, -200, 0).
                Button button = Button("Hint " + i, gui, "hint_button");
                Hint hint = button.gameObject.AddComponent<Hint>();
                hint.Type = (HintType)(i - 1);
                hint.CooldownTime = 60f * i;
                hint.HintAnimator = button.gameObject.AddComponent<Animator>();
                hint.BoosterProgressImage = Image("Progress", button.gameObject, "hint_progress");
                hint.BoosterProgressImage.fillAmount = 1f;
                hint.BoosterOnObject = Image("On", button.gameObject, "hint_on");
                // Each hint window is a hidden label under the shared windows object, keyed
                // "hint_1_window" or "hint_2_window".
                hint.HintWindow = Label("Hint Window " + i, windows, "hint_" + i + "_window").gameObject;
                hint.HintWindow.SetActive(false);
                hint.HintObjectPrefab = hintPrefab;
                hint.HintObjectParent = effects;
                hint.CreatPosition = new Vector3(-600, -100 * i, 0);
                // A hint is ready while its component is off; using it turns it on to recharge.
                hint.enabled = false;
                button.onClick.AddListener(hint.Use);
                gc.Hints.Add(hint);
            }
            for (int i = 1; i <= 3; i++)
            {
                Mistake mistake = Add<Mistake>("Mistake " + i, gui);
                mistake.CrossObject = Image("Cross", mistake.gameObject, "mistake_cross", false).gameObject;
                gc.Mistakes.Add(mistake);
            }
            gc.CurrencyOnLevelText = Add<TextMeshProUGUI>("Coins", gui);
            // Lambdas are needed because these methods take a bool argument.
            Button("Menu", gui, "button_menu", () => menu.EnableMainWindow(true));
            Button("Background", gui, "button_background", () => gc.EnableBackground(true));
            gc.ModeChangerObject = Obj("Mode", gui);
            Button("Paint", gc.ModeChangerObject, "button_paint", () => gc.EnableCrossMode(false));
            Button("Cross", gc.ModeChangerObject, "button_cross", () => gc.EnableCrossMode(true));

            // Dialogs 1 and 2 at the start of World 1 levels 1 and 2; their end starts the tutorial.
            DialogsController dialogs = Dialogs(Dialog(1, 1, 1, 10, "dialog_gameplay_1_1", "dialog_gameplay_1_2"), Dialog(2, 1, 2, 10, "dialog_gameplay_2_1"));
            TutorialController tutorial = Add<TutorialController>("Tutorial");
            // Every dialog of this scene that closes calls Initialize, not only the last one.
            dialogs.ClosingDialogEvent.AddListener(tutorial.Initialize);

            // Tutorial pages 1 (paint a row, cross a column, then the rest), 2 (the second hint, which moves it on)
            // and 6 (the first minigame is open on the map).
            UnityAction next = () => tutorial.CurrentPage.NextStep();
            GameObject[] panels = new GameObject[6];
            // There are six hidden panels with texts tutorial_1 to tutorial_6. Panel 4 (index 3)
            // gets no Next button, so only page 2's second step hides it.
            for (int i = 0; i < 6; i++)
            {
                GameObject panel = panels[i] = Image("Panel " + (i + 1), tutorial.gameObject, "tutorial_panel", false).gameObject;
                Label("Text", panel, "tutorial_" + (i + 1));
                if (i != 3)
                {
                    // panel is declared inside the loop, so each Next button hides its own panel
                    // before advancing.
                    Button("Next", panel, "button_next", () => panel.SetActive(false), next);
                }
            }
            // Listeners in a step run in the order passed. For example, step 2 shows panel 2,
            // calls EnableCellColider, then DisableCellColiderByColomns(0).
            tutorial.TutorialPages.Add(new TutorialPage { Id = 1, World = 1, Level = 1, Steps = new List<UnityEvent> {
                GameplayStep(() => panels[0].SetActive(true), () => gc.DisableCellColiderByRows(0)),
                GameplayStep(() => panels[1].SetActive(true), gc.EnableCellColider, () => gc.DisableCellColiderByColomns(0)),
                GameplayStep(() => panels[2].SetActive(true), gc.EnableCellColider) } });
            tutorial.TutorialPages.Add(new TutorialPage { Id = 2, World = 1, Level = 2, Steps = new List<UnityEvent> {
                GameplayStep(() => panels[3].SetActive(true)),
                GameplayStep(() => panels[3].SetActive(false), () => panels[4].SetActive(true)) } });
            // Page 6 has a single step that shows panel 6; its Next button then calls NextStep.
            tutorial.TutorialPages.Add(new TutorialPage { Id = 6, World = 1, Level = 6, Steps = new List<UnityEvent> {
                GameplayStep(() => panels[5].SetActive(true)) } });
        }

        /// <summary>
        /// A prefab with a placeholder image.
        /// </summary>
        private static GameObject GameplayPrefab(string name)
        {
            // The prefab's Image takes the sprite of the prefab's own name.
            GameObject prefab = Engine.NewPrefab(name);
            prefab.AddComponent<Image>().sprite = Engine.BlankSprite(name);
            return prefab;
        }

        /// <summary>
        /// A hidden part of a cell with a placeholder sprite.
        /// </summary>
        private static GameObject GameplaySprite(string name, GameObject parent)
        {
            // Cell parts start inactive, and each uses the sprite of its own name.
            SpriteRenderer renderer = Add<SpriteRenderer>(name, parent, false);
            renderer.sprite = Engine.BlankSprite(name);
            return renderer.gameObject;
        }

        /// <summary>
        /// Bundles the actions into one UnityEvent, with listeners in argument order. Passing no
        /// actions gives an event with no listeners.
        /// </summary>
        private static UnityEvent GameplayStep(params UnityAction[] actions)
        {
            UnityEvent step = new UnityEvent();
            foreach (UnityAction action in actions)
            {
                step.AddListener(action);
            }
            return step;
        }
    }
}
