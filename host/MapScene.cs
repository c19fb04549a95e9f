/*
 * Builds the Map scene around one MapController. There are four layer objects, and only the first
 * starts active. The map Animator's integer "State" clips fire named custom events, and each event
 * enables one layer and disables another. Layer 1 holds the worlds and a hover menu, layer 2 a
 * paged list of six levels, layer 3 the stable with three groups of two horse-part slots, and
 * layer 4 the minigame buttons. Loop indices are copied into locals before lambdas capture them,
 * so each button acts on its own group, slot or world. The twelve level preview sprites are
 * registered at the end.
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
        /// The Map scene: worlds (layer 1), the levels list (layer 2), the stable with the shop's horse parts
        /// (layer 3), the minigames window (layer 4), the world lock and no-currency windows and the dialogs.
        /// </summary>
        public static void BuildMap()
        {
            MapController map = Add<MapController>("Map");
            map.MapAnimator = map.gameObject.AddComponent<Animator>();
            AnimationEvents mapEvents = map.gameObject.AddComponent<AnimationEvents>();
            // Only layer 1 (i == 0) starts active. UILayersObjects[0..3] hold layers 1 to 4.
            GameObject[] layers = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                layers[i] = Obj("Layer " + (i + 1), null, i == 0);
                map.UILayersObjects.Add(layers[i]);
            }
            map.Layer1Animator = layers[0].AddComponent<Animator>();
            // The clips of the "State" integer switch the UI layers: show, hide, clip length.
            MapState(map, mapEvents, WindowMapStates.ShowLayer1, 1, 2, 0.5f);
            // Each call gives a state, the layer it shows, the layer it hides, and a clip value.
            // ShowLayer2 shows 2 and hides 1 with 0.5, and the Immediately states pass 0 instead.
            MapState(map, mapEvents, WindowMapStates.ShowLayer2, 2, 1, 0.5f);
            MapState(map, mapEvents, WindowMapStates.ShowLayer2Immediately, 2, 1, 0f);
            MapState(map, mapEvents, WindowMapStates.ShowMG, 4, 1, 0.5f);
            MapState(map, mapEvents, WindowMapStates.HideMG, 1, 4, 0.5f);
            MapState(map, mapEvents, WindowMapStates.HideMGImmediately, 4, 1, 0f);

            // Layer 1: the worlds and the menu that slides out on hover.
            for (int w = 1; w <= 2; w++)
            {
                MapWorld world = Add<MapWorld>("World " + w, layers[0]);
                world.Id = w;
                world.Animator = world.gameObject.AddComponent<Animator>();
                // The collider lets mouse events reach the world object.
                world.gameObject.AddComponent<BoxCollider2D>();
                world.gameObject.AddComponent<WindowSelect>();
                Label("Name", world.gameObject, "world_" + w + "_name");
                // The lock starts visible, and OpenStateEvent hides it.
                GameObject worldLock = Image("Lock", world.gameObject, "world_lock").gameObject;
                world.OpenStateEvent.AddListener(() => worldLock.SetActive(false));
                // world is declared inside the loop, so each hover lambda plays the animation of
                // its own world.
                world.OnMouseEnterEvent.AddListener(() => world.PlayAnimation("Hover"));
                world.OnMouseExitEvent.AddListener(() => world.PlayAnimation("Idle"));
                map.Worlds.Add(world);
            }
            ObjectHider hider = Add<ObjectHider>("Menu Zone", layers[0]);
            hider.gameObject.AddComponent<BoxCollider2D>();
            hider.MainObject = Obj("Menu", hider.gameObject);
            hider.ActivePosition = Vector3.zero;
            // The chained assignment puts the menu at its hidden position (0, -120, 0) from the
            // start, while ActivePosition is the origin.
            hider.DisablePosition = hider.MainObject.transform.localPosition = new Vector3(0, -120, 0);
            Button("Play", hider.MainObject, "button_play", map.OpenMaxLevel);
            Button("Minigames", hider.MainObject, "map_minigames", () => map.EnablingMGWindow(true));
            // The four listeners run in order: show UI layer 3, EnableLayer3(true),
            // InitializeButonsReceive, then HorseInitialize.
            Button("Stable", hider.MainObject, "map_stable", () => map.EnableUILayer(3), () => map.EnableLayer3(true), map.InitializeButonsReceive, map.HorseInitialize);
            Button("Title", hider.MainObject, "map_title", map.BackToTitle);
            Button("Options", hider.MainObject, "button_options", map.EnableOptions);

            // Layer 2: the levels list of the chosen world, three levels a page.
            map.LevelWindowHeadText = Text("Head", layers[1]);
            map.LevelWindowScrollRectMover = Add<ScrollRectMover>("Levels", layers[1]);
            PagesSwitcher pages = map.PagesSwitcher = map.LevelWindowScrollRectMover.gameObject.AddComponent<PagesSwitcher>();
            pages.Page = Obj("Page", pages.gameObject);
            // Six levels over two pages gives three a page. Each page step is -900 on x.
            pages.MaxPages = 2;
            pages.StepPagePosition = new Vector3(-900, 0, 0);
            pages.Speed = 60f;
            for (int l = 1; l <= 6; l++)
            {
                MapLevel level = Add<MapLevel>("Level " + l, pages.Page);
                level.Id = l;
                level.gameObject.AddComponent<Image>();
                level.gameObject.AddComponent<Button>().onClick.AddListener(level.RequestLoadLevel);
                // StatesObjects holds Locked, Open and Completed at indices 0, 1 and 2, with
                // sprite keys such as "level_completed".
                foreach (string state in new[] { "Locked", "Open", "Completed" })
                {
                    level.StatesObjects.Add(Image(state, level.gameObject, "level_" + state.ToLower()).gameObject);
                }
                for (int s = 1; s <= 3; s++)
                {
                    // The stars are children of the Completed image (StatesObjects[2]), so they
                    // show only with that state.
                    level.StarsObjects.Add(Image("Star " + s, level.StatesObjects[2], "star").gameObject);
                }
                level.LevelImage = Image("Preview", level.gameObject);
                level.LevelNameText = Text("Name", level.gameObject);
                map.Levels.Add(level);
            }
            pages.PreviosPageButton = PageButton("Previous", layers[1], "button_previous", pages.PreviousPage);
            pages.NextPageButton = PageButton("Next", layers[1], "button_next", pages.NextPage);
            Button("Last", layers[1], "button_last", pages.LastPage);
            Button("Back", layers[1], "button_back", map.DeselectWorld);

            // Layer 3: the stable. Group g shows its parts; parts are the shop's collectables.
            Animator layer3Animator = layers[2].AddComponent<Animator>();
            // The Hide clip's event at 0.5 disables layer 3 through its own AnimationEvents.
            layer3Animator.AddStateEvent("Hide", 0.5f, layers[2].AddComponent<AnimationEvents>().Disable);
            GameObject horse = Image("Horse", layers[2], "horse").gameObject;
            map.Layer3Blocker = Obj("Blocker", layers[2], false);
            // Group 0 holds parts 1 and 2, group 1 parts 3 and 4, and group 2 none.
            int[][] parts = { new[] { 1, 2 }, new[] { 3, 4 }, new int[0] };
            // prices and openingLevels are indexed by part Id, so part 3 costs 500 and opens at
            // level 6. Index 0 matches no part built here.
            int[] prices = { 0, 100, 300, 500, 1000 };
            int[] openingLevels = { 0, 1, 3, 6, 8 };
            // There is one list per slot (0 and 1). Each group adds one entry to both lists, so
            // ReceiveElements[slot].ReceiveElements[g] is the element of slot `slot` in group g.
            map.ReceiveElements.Add(new ReceiveElementsObjects { ReceiveElements = new List<GameObject>() });
            map.ReceiveElements.Add(new ReceiveElementsObjects { ReceiveElements = new List<GameObject>() });
            map.ButtonsForReceive = new ButtonState[3];
            map.GroupAnimator = new Animator[3];
            for (int g = 0; g < 3; g++)
            {
                // g is copied into group so each group button's lambda keeps its own index. part
                // does the same for the slot.
                int group = g;
                map.ButtonsForReceive[g] = PageButton("Group " + (g + 1), layers[2], "map_group_" + (g + 1), () => map.SetRecieveElements(group));
                GameObject panel = Obj("Group Panel " + (g + 1), layers[2]);
                map.GroupAnimator[g] = panel.AddComponent<Animator>();
                map.GroupAnimator[g].AddStateEvent("GroupHide", 0.5f, map.DoAnimationReceiveGroup);
                map.GroupAnimator[g].AddStateEvent("GroupShow", 0.5f, () => map.Layer3Blocker.SetActive(false));
                map.HorseParts.Add(new AchievedElements { Elements = new List<AchievedObjectController>() });
                for (int slot = 0; slot < 2; slot++)
                {
                    int part = slot;
                    if (slot >= parts[g].Length)
                    {
                        // Group 2 has no parts, so both slots get an inactive "Empty" object to
                        // keep the per-slot lists aligned by group.
                        map.ReceiveElements[slot].ReceiveElements.Add(Obj("Empty", panel, false));
                        continue;
                    }
                    // The part's controller wakes with the stable; its card is the receive element of the group.
                    AchievedObjectController item = Add<AchievedObjectController>("Part " + parts[g][slot], panel);
                    GameObject card = Obj("Card", item.gameObject, false);
                    map.ReceiveElements[slot].ReceiveElements.Add(card);
                    item.Id = parts[g][slot];
                    // For example, part 4 gets Price 1000 and OpeningLevel 8.
                    item.Price = prices[item.Id];
                    item.OpeningLevel = openingLevels[item.Id];
                    // The price text starts hidden and holds the Buy button, so the Buy button
                    // hides and shows with it.
                    item.CurrencyPanel = Text("Price", card, item.Price.ToString()).gameObject;
                    item.CurrencyPanel.SetActive(false);
                    Button("Buy", item.CurrencyPanel, "button_buy", item.RequestReceive);
                    GameObject check = Image("Check", card, "check_mark", false).gameObject;
                    // The part's image lives under the horse image, hidden, and all four image
                    // events below switch it.
                    GameObject look = Image("Part " + item.Id, horse, "horse_part_" + item.Id, false).gameObject;
                    // The check-mark getters give the events only for bought objects, so they are set whole.
                    UnityEvent checkOn = new UnityEvent(), checkOff = new UnityEvent();
                    checkOn.AddListener(() => check.SetActive(true));
                    checkOff.AddListener(() => check.SetActive(false));
                    item.CheckMarkOn = checkOn;
                    item.CheckMarkOff = checkOff;
                    item.MainImageOn.AddListener(() => look.SetActive(true));
                    item.MainImageOff.AddListener(() => look.SetActive(false));
                    item.ShowObject.AddListener(() => look.SetActive(true));
                    item.HideObject.AddListener(() => look.SetActive(false));
                    // ResetState runs before the sound plays, in listener order.
                    item.ReceivedObject.AddListener(item.ResetState);
                    item.ReceivedObject.AddListener(() => AudioController.PlaySound(AudioKey.EnableObject));
                    // SelectHorsePart gets the slot index (0 or 1), not the part Id.
                    Button("Select", card, "button_select", () => map.SelectHorsePart(part));
                    // The zone's collider sits beside the HoverTrigger on the same object, so
                    // mouse events reach it.
                    HoverTrigger zone = Add<HoverTrigger>("Zone", card);
                    zone.gameObject.AddComponent<BoxCollider2D>();
                    zone.Enter.AddListener(() => item.DisplayObject(true));
                    zone.Exit.AddListener(() => item.DisplayObject(false));
                    map.HorseParts[g].Elements.Add(item);
                }
            }
            // ResetGroupAnimatorId runs before EnableLayer3(false).
            Button("Close", layers[2], "button_close", map.ResetGroupAnimatorId, () => map.EnableLayer3(false));

            // Layer 4: the minigames window.
            for (int m = 1; m <= 3; m++)
            {
                Button button = Button("Minigame " + m, layers[3], "map_minigame_" + m);
                MinigameButton minigame = button.gameObject.AddComponent<MinigameButton>();
                // The minigame buttons get Index 1 to 3, each with a visible lock image.
                minigame.Index = m;
                button.onClick.AddListener(minigame.LoadMinigame);
                minigame.LockImageObject = Image("Lock", minigame.gameObject, "minigame_lock").gameObject;
            }
            Button("Close", layers[3], "button_close", () => map.EnablingMGWindow(false));

            // Both message windows are hidden scene roots. Each OK button hides its own window.
            map.WorldLockWindow = Add<Window>("World Lock Window", null, false);
            Label("Text", map.WorldLockWindow.gameObject, "map_world_locked");
            map.ButtonOk = Button("OK", map.WorldLockWindow.gameObject, "button_ok", () => map.WorldLockWindow.SetActive(false));
            map.ButtonState = map.ButtonOk.gameObject.AddComponent<ButtonState>();
            map.ButtonState.Button = map.ButtonOk;

            map.NoCurrencyWindow = Add<Window>("No Currency Window", null, false);
            Label("Text", map.NoCurrencyWindow.gameObject, "map_no_currency");
            Button("OK", map.NoCurrencyWindow.gameObject, "button_ok", () => map.NoCurrencyWindow.SetActive(false));

            // Dialogs 3 and 4: on the first visit, and when world 2 opens.
            Dialogs(Dialog(3, 1, 1, 60, "dialog_map_1_1", "dialog_map_1_2"), Dialog(4, 2, 1, 60, "dialog_map_2_1"));

            // Registers 2 × 6 = 12 sprites, under paths from "Level Preview/World 1/Level 1" to
            // "Level Preview/World 2/Level 6".
            for (int w = 1; w <= 2; w++)
            {
                for (int l = 1; l <= 6; l++)
                {
                    Engine.RegisterAsset("Level Preview/World " + w + "/Level " + l, Engine.BlankSprite("preview_" + w + "_" + l));
                }
            }
        }

        /// <summary>
        /// The clip that the map animator plays for a "State" value: its event shows one UI layer and hides another.
        /// </summary>
        private static void MapState(MapController map, AnimationEvents events, WindowMapStates state, int show, int hide, float clip)
        {
            // The event's name is the enum name, and the animator callback looks the event up by
            // that name.
            CustomEvent custom = new CustomEvent { Name = state.ToString(), MainEvent = new UnityEvent() };
            custom.MainEvent.AddListener(() => map.EnableUILayer(show));
            custom.MainEvent.AddListener(() => map.DisableUILayer(hide));
            // Only ShowLayer1 and HideMG show layer 1, so only they also play "Show" on
            // Layer1Animator.
            if (show == 1)
            {
                custom.MainEvent.AddListener(() => map.Layer1Animator.Play("Show"));
            }
            events.CustomEvents.Add(custom);
            // The integer condition value is the enum's own int, so the order of WindowMapStates
            // fixes which clip belongs to which state.
            map.MapAnimator.AddIntegerEvent("State", (int)state, clip, () => events.EnableCustomWithName(custom.Name));
        }

        private static ButtonState PageButton(string name, GameObject parent, string key, UnityAction onClick)
        {
            // ButtonState sits on the button's root, so GetComponent finds the Button there.
            ButtonState state = Button(name, parent, key, onClick).gameObject.AddComponent<ButtonState>();
            state.Button = state.GetComponent<Button>();
            return state;
        }
    }

    /// <summary>
    /// Stands in for the EventTrigger (pointer enter and exit) on a shop zone: the engine stand-in has none.
    /// </summary>
    public class HoverTrigger : MonoBehaviour
    {
        /// <summary>
        /// The events are created here so listeners can be added right after AddComponent.
        /// </summary>
        public UnityEvent Enter = new UnityEvent();
        public UnityEvent Exit = new UnityEvent();

        /// <summary>
        /// Unity calls OnMouseEnter and OnMouseExit only for objects with a collider, which is why
        /// each zone gets a BoxCollider2D.
        /// </summary>
        private void OnMouseEnter() { Enter.Invoke(); }
        private void OnMouseExit() { Exit.Invoke(); }
    }
}
