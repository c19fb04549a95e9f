/*
 * Builds the Minigame scene's objects and wires them to its MinigameController: three rounds of
 * picture pairs, a label and a click trigger for each difference on both sides, the hint button
 * with its flying effect, and the complete, pause and rules windows. Each round adds one entry, in
 * round order, to several parallel lists, so index m-1 of the backgrounds, sprites, places and
 * trigger shapes describes the same round. Buttons and events only call into the controller or
 * show and hide windows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MelsaVo.Host
{
    public static partial class SceneBuilders
    {
        /// <summary>
        /// The Minigame scene: two pictures with five differences, for each of the three minigames; after
        /// the last find the complete window shows for 3 s, then the game returns to the map.
        /// </summary>
        public static void BuildMinigame()
        {
            BackgroundController background = Add<BackgroundController>("Background");
            MinigameController game = Add<MinigameController>("Minigame");
            // Five matches the inner loops below, which each make exactly five places, shapes,
            // labels and triggers.
            game.NumberTriggers = 5;
            game.LabelAnimeSpeed = 500f;
            game.SpeedHintFocuEffect = 2f;
            game.TimeAwaitedInSec = 10f;
            game.HintColorButtonImageForFocus = new Color(1f, 0.85f, 0.3f, 1f);

            GameObject left = Obj("Left", game.gameObject);
            GameObject right = Obj("Right", game.gameObject);
            game.LeftMarginImagesSource = Image("Picture", left);
            game.RightMarginImagesSource = Image("Picture", right);
            for (int m = 1; m <= 3; m++)
            {
                background.BackgroundsObjects.Add(Image("Background " + m, background.gameObject, "minigame_back_" + m).gameObject);
                game.LeftMarginImages.Add(Engine.BlankSprite("minigame_" + m + "_left"));
                game.RightMarginImages.Add(Engine.BlankSprite("minigame_" + m + "_right"));
                // Per difference: its place, and its trigger shape (rotation x/z, place, size).
                ItemVector2Part places = new ItemVector2Part { Vector2s = new List<Vector2>() };
                PolygonCollider2DTrigger shapes = new PolygonCollider2DTrigger { PointsTrigger = new List<ItemVector2Part>() };
                for (int i = 0; i < 5; i++)
                {
                    // x steps through -240, -120, 0, 120, 240 and y cycles through 0, 60, -60
                    // shifted by the round: m = 1, i = 1 gives (-120, 60), while m = 2, i = 1
                    // gives (-120, -60).
                    Vector2 place = new Vector2(-240 + 120 * i, 60 * ((i + m) % 3) - 60);
                    places.Vector2s.Add(place);
                    // For m = 2, i = 3 the first vector is (0, 30) and the size is (80, 65); the
                    // middle vector reuses the place, so each shape lines up with its listed
                    // difference.
                    shapes.PointsTrigger.Add(new ItemVector2Part { Vector2s = new List<Vector2> { new Vector2(0, 15 * m), place, new Vector2(60 + 10 * m, 50 + 5 * i) } });
                }
                game.TriggerAreasPositions.Add(places);
                game.PointsTriggerPolygon.Add(shapes);
            }
            // Outer loop by difference and inner loop by side, so each side's label and trigger
            // lists grow to five in index order.
            for (int i = 0; i < 5; i++)
            {
                foreach (GameObject side in new[] { left, right })
                {
                    Image label = Image("Label " + i, side, "minigame_label");
                    // Labels start empty, and the print command shows them as fill=0 until the
                    // amount rises.
                    label.fillAmount = 0f;
                    (side == left ? game.LeftLabelImages : game.RightLabelImages).Add(label);
                    RectTransform trigger = Add<RectTransform>("Trigger " + i, side);
                    trigger.gameObject.AddComponent<BoxCollider2D>();
                    // Both sides' triggers get the same Index i, tying a click on either picture
                    // to the same difference slot.
                    trigger.gameObject.AddComponent<ClickableLabel>().Index = i;
                    (side == left ? game.LeftLabelTriggers : game.RightLabelTriggers).Add(trigger);
                }
            }

            game.CounterNumberOfDiffFound = Text("Counter", game.gameObject);
            Button hint = Button("Hint", game.gameObject, "hint_button", game.UseHint);
            game.HintButtonImage = hint.GetComponent<Image>();
            game.HintButtonState = hint.gameObject.AddComponent<ButtonState>();
            game.HintButtonState.Button = hint;
            // Expects the hint button's first child to carry a TMP_Text, which serves as the
            // time-remaining text.
            game.TimeRemainingText = hint.transform.GetChild(0).GetComponent<TMPro.TMP_Text>();

            game.StarsExplosion = Add<RectTransform>("Stars Explosion", game.gameObject, false);
            game.MovingHintEffect = Add<MovingObjectEx>("Hint Effect", game.gameObject, false);
            game.MovingHintEffect.MainSpriteRenderer = game.MovingHintEffect.gameObject.AddComponent<SpriteRenderer>();
            game.MovingHintEffect.MainSpriteRenderer.sprite = Engine.BlankSprite("hint_effect");
            game.MovingHintEffect.DefaultStartPosition = new Vector3(0, -400, 0);
            game.MovingHintEffect.DefaultFinishScale = new Vector3(2, 2, 1);
            // When the hint effect ends its move, the listeners run in the order they were added:
            // ReloadHint first, then the stars explosion is switched on.
            game.MovingHintEffect.DefaultFinishMoveEvent.AddListener(game.ReloadHint);
            game.MovingHintEffect.DefaultFinishMoveEvent.AddListener(() => game.StarsExplosion.gameObject.SetActive(true));
            game.FanfarObject = Obj("Fanfare", game.gameObject, false);

            Window complete = Add<Window>("Complete Window", game.gameObject, false);
            Label("Title", complete.gameObject, "minigame_complete");
            game.SequentialEvents = game.gameObject.AddComponent<SequentialEvents>();
            // Items 0 and 1 are wired by position right after each Add, so these Add calls must
            // keep their order: the complete window comes before GoToBack(true).
            game.SequentialEvents.Events.Add(new SequentialEventsItem { Events = new UnityEvent(), WaitForSeconds = 3f });
            game.SequentialEvents.Events[0].Events.AddListener(() => complete.SetActive(true));
            game.SequentialEvents.Events.Add(new SequentialEventsItem { Events = new UnityEvent() });
            game.SequentialEvents.Events[1].Events.AddListener(() => game.GoToBack(true));

            Window pause = Add<Window>("Pause Window", game.gameObject, false);
            game.PauseWindowObject = pause.gameObject;
            Label("Title", pause.gameObject, "pause_title");
            // Continue only hides the window, while Restart and Back call into the controller.
            Button("Continue", pause.gameObject, "button_continue", () => pause.SetActive(false));
            Button("Restart", pause.gameObject, "button_restart", game.Restart);
            Button("Back", pause.gameObject, "button_back", () => game.GoToBack(true));
            Window rules = Add<Window>("Rules Window", game.gameObject, false);
            game.RulesWindowObject = rules.gameObject;
            Label("Text", rules.gameObject, "minigame_rules");
            // The rules window closes through the controller, unlike the pause window, which
            // Continue hides directly.
            Button("Close", rules.gameObject, "button_close", () => game.EnableRulesWindow(false));

            Button("Pause", game.gameObject, "button_pause", () => pause.SetActive(true));
            Button("Rules", game.gameObject, "button_rules", () => game.EnableRulesWindow(true));
            Button("Back", game.gameObject, "button_back", () => game.GoToBack(true));
        }
    }
}
