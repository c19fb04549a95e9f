/*
 * Drives the map scene: it exposes itself as a static instance, builds worlds and level tiles from
 * the player's saved data, and switches map panels by writing the integer "State" parameter of the
 * map Animator. Start runs Initialize, which resets the UI layers, consumes the
 * Game.OpenMinigamesSelect and Game.OpenGameplaySelect one-shot flags to reopen a panel without
 * animation, and records the max open world. Selecting an open world feeds its WorldData to every
 * level tile, picks the list page and shows layer 2. GroupAnimatorShow and GroupAnimatorHide track
 * the shown and outgoing receive group, whose horse part check marks mirror selections stored in
 * PlayerController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MelsaVo
{
    public class MapController : MonoBehaviour
    {
        #region > Variables > public
        /// <summary>
        /// Its integer "State" parameter is the map panel state; WindowMapState reads and writes
        /// it.
        /// </summary>
        [SerializeField, Space]
        private Animator mapAnimator;
        public Animator MapAnimator { get { return mapAnimator; } set { mapAnimator = value; } }

        /// <summary>
        /// Played with "HideImmediately" when a panel must open without the layer 1 hide
        /// transition.
        /// </summary>
        [SerializeField, Space]
        private Animator layer1Animator;
        public Animator Layer1Animator { get { return layer1Animator; } set { layer1Animator = value; } }

        /// <summary>
        /// Scanned in list order by Initialize; the gameplay return path indexes it by world id
        /// minus one, so entry 0 must be world 1.
        /// </summary>
        [SerializeField, Space, Header("Other")]
        private List<MapWorld> worlds;
        public List<MapWorld> Worlds { get { return worlds; } set { worlds = value; } }

        /// <summary>
        /// The same tiles are re-initialized with each selected world's data.
        /// </summary>
        [SerializeField, Space]
        private List<MapLevel> levels;
        public List<MapLevel> Levels { get { return levels; } set { levels = value; } }

        /// <summary>
        /// Layer ids used by EnableUILayer and DisableUILayer are 1-based, so layer n is entry n -
        /// 1.
        /// </summary>
        [SerializeField, Space]
        private List<GameObject> uiLayersObjects;
        public List<GameObject> UILayersObjects { get { return uiLayersObjects; } set { uiLayersObjects = value; } }

        [SerializeField, Space]
        private TMP_Text levelWindowHeadText;
        public TMP_Text LevelWindowHeadText { get { return levelWindowHeadText; } set { levelWindowHeadText = value; } }

        [SerializeField, Space]
        private ScrollRectMover levelWindowScrollRectMover;
        public ScrollRectMover LevelWindowScrollRectMover { get { return levelWindowScrollRectMover; } set { levelWindowScrollRectMover = value; } }
        #endregion

        #region > Variables > private

        private static MapController instance;

        [SerializeField, Space, Header("World Lock Window")]
        private Window worldLockWindow;
        [SerializeField]
        private Button buttonOk;
        [SerializeField]
        private ButtonState buttonState;

        [SerializeField, Space, Header("Other")]
        private int coinsForMinigame;
        [SerializeField, Space]
        private Window noCurrencyWindow;

        /// <summary>
        /// Null while no world is selected; SelectWorld ignores a click on the world held here, and
        /// DeselectWorld clears it.
        /// </summary>
        [SerializeField, Space]
        private MapWorld currentWorld;
        /// <summary>
        /// Set by Initialize to the last open world in Worlds order, not by comparing ids.
        /// </summary>
        [SerializeField, Space]
        private MapWorld maxOpenWorld;

        private WindowMapStates windowMapState;

        [SerializeField, Space]
        private PagesSwitcher pagesSwitcher;

        #region > Variables > private > Receive

        /// <summary>
        /// One Animator per receive group, sharing the group index used by ReceiveElements entries,
        /// ButtonsForReceive and HorseParts.
        /// </summary>
        [SerializeField, Space, Header("Receive")]
        private Animator[] groupAnimator;

        [SerializeField, Space]
        private List<ReceiveElementsObjects> receiveElements;

        /// <summary>
        /// Button i belongs to world i + 1, as InitializeButonsReceive shows.
        /// </summary>
        [SerializeField, Space]
        private ButtonState[] buttonsForReceive;

        [SerializeField, Space]
        private List<AchievedElements> horseParts;
        #endregion

        #region > Variables > private > Blockers

        [SerializeField, Space]
        private GameObject layer3Blocker;
        public GameObject Layer3Blocker { get { return layer3Blocker; } set { layer3Blocker = value; } }
        #endregion

        #endregion

        #region <<< Properties >>>

        public static MapController Instance { get { return instance; } set { instance = value; } }

        public Window WorldLockWindow { get { return worldLockWindow; } set { worldLockWindow = value; } }
        public Button ButtonOk { get { return buttonOk; } set { buttonOk = value; } }
        public ButtonState ButtonState { get { return buttonState; } set { buttonState = value; } }

        public int CoinsForMinigame { get { return coinsForMinigame; } set { coinsForMinigame = value; } }
        public Window NoCurrencyWindow { get { return noCurrencyWindow; } set { noCurrencyWindow = value; } }

        public MapWorld CurrentWorld { get { return currentWorld; } set { currentWorld = value; } }
        public MapWorld MaxOpenWorld { get { return maxOpenWorld; } set { maxOpenWorld = value; } }

        /// <summary>
        /// Not backed by a field: reading returns the map Animator's current "State" integer and
        /// writing sets it, which drives the Animator's transitions.
        /// </summary>
        public WindowMapStates WindowMapState { get { return (WindowMapStates)MapAnimator.GetInteger("State"); } set { MapAnimator.SetInteger("State", (int)value); } }

        public PagesSwitcher PagesSwitcher { get { return pagesSwitcher; } set { pagesSwitcher = value; } }

        #region >> Receive

        public Animator[] GroupAnimator { get { return groupAnimator; } set { groupAnimator = value; } }

        /// <summary>
        /// Index of the shown receive group, or -1 when none is; -1 makes HideHorseParts and
        /// SelectHorsePart return early.
        /// </summary>
        private int groupAnimatorShow = -1;
        public int GroupAnimatorShow { get { return groupAnimatorShow; } set { groupAnimatorShow = value; } }
        /// <summary>
        /// Index of the group being hidden during a switch; DoAnimationReceiveGroup deactivates its
        /// elements.
        /// </summary>
        private int groupAnimatorHide = -1;
        public int GroupAnimatorHide { get { return groupAnimatorHide; } set { groupAnimatorHide = value; } }

        public List<ReceiveElementsObjects> ReceiveElements { get { return receiveElements; } set { receiveElements = value; } }

        public ButtonState[] ButtonsForReceive { get { return buttonsForReceive; } set { buttonsForReceive = value; } }

        public List<AchievedElements> HorseParts { get { return horseParts; } set { horseParts = value; } }

        #endregion
        #endregion

        #region >>> Singleton >>>

        private void Awake()
        {
            Instance = this;
        }
        #endregion

        #region < MonoBehaviour >

        private void Start()
        {
            // Passing false keeps any world selection; dialogs are initialized after worlds and
            // levels are set up.
            Initialize(false);
            DialogsController.Instance.Initialize();
        }
        #endregion

        #region < Methods >

        /// <summary>
        /// Plays "Show" for true and "Hide" for false on layer 3's Animator; does nothing when that
        /// object has no Animator.
        /// </summary>
        public void EnableLayer3(bool value)
        {
            // Layer 3 is UILayersObjects[2] by EnableUILayer's numbering.
            Animator layerAnimator = UILayersObjects[2].GetComponent<Animator>();

            if (layerAnimator != null)
            {
                if (value == true)
                    layerAnimator.Play("Show");
                else
                    layerAnimator.Play("Hide");
            }
        }

        public void Initialize(bool deselectWorld)
        {
            if (CurrentWorld != null && deselectWorld)
                DeselectWorld();

            // Every layer is hidden, then only layer 1 (entry 0) is shown, whatever was active
            // before.
            DisableAllUILayers();
            EnableUILayer(1);

            // One-shot request to reopen the minigame panel instantly; clearing it makes later
            // Initialize calls open the plain map.
            if (Game.OpenMinigamesSelect == true)
            {
                EnablingMGWindowWithoutAnimation(true);
                Game.OpenMinigamesSelect = false;
            }

            // Each world loads its saved data before IsOpen is read, so MaxOpenWorld reflects
            // current progress.
            for (int i = 0; i < Worlds.Count; ++i)
            {
                Worlds[i].Initialize();

                if (Worlds[i].Data.IsOpen)
                    MaxOpenWorld = Worlds[i];
            }

            // Returning from gameplay reopens the current world's level list without animation.
            // The flag is cleared only after SelectWorld, because SelectWorld skips setting
            // ShowLayer2 while it is true and would otherwise replace ShowLayer2Immediately.
            if (Game.OpenGameplaySelect == true)
            {
                EnablingLevelsListWithoutAnimation(true);
                // World ids are 1-based: a current world of 3 selects Worlds[2].
                SelectWorld(Worlds[PlayerController.Instance.CurrentPlayerData.CurrentWorld - 1]);

                Game.OpenGameplaySelect = false;
            }
        }

        public void SelectWorld(MapWorld world)
        {
            if (CurrentWorld != world)
            {
                if (world.Data.IsOpen)
                {
                    // Saved in player data so the gameplay return path reopens this world.
                    PlayerController.Instance.CurrentPlayerData.CurrentWorld = world.Id;

                    CurrentWorld = world;

                    for (int i = 0; i < Levels.Count; ++i)
                        Levels[i].Initialize(CurrentWorld.Data);

                    // Head text comes from the key "world_{id}_name", e.g. "world_2_name" for
                    // world 2, upper-cased.
                    LevelWindowHeadText.text = Localizator.GetText("world_" + CurrentWorld.Id.ToString() + "_name").ToUpper();

                    // Only the furthest open world jumps to the page holding the max open level;
                    // other worlds reset the page. With 20 levels and 4 pages (5 per page), max
                    // open level 12 gives (12 - 1) / 5 = 2.2, floored to page 2.
                    if (PlayerController.Instance.GetMaxOpenWorld().Id == world.Id)
                    {
                        PagesSwitcher.CurrentPage = Mathf.FloorToInt((PlayerController.Instance.GetMaxOpenLevel().Id - 1) / (Game.LevelsInWorldCount / PagesSwitcher.MaxPages));
                        PagesSwitcher.SetPage(Mathf.FloorToInt((PlayerController.Instance.GetMaxOpenLevel().Id - 1) / (Game.LevelsInWorldCount / PagesSwitcher.MaxPages)), true);
                    }
                    else
                        PagesSwitcher.ResetPage();

                    // While the gameplay return flag is set, the immediate state chosen by
                    // Initialize is kept.
                    if (Game.OpenGameplaySelect == false)
                        WindowMapState = WindowMapStates.ShowLayer2;
                }
                else
                    StartCoroutine(ShowWorldLockWindow());
            }
        }

        /// <summary>
        /// Started as a coroutine by SelectWorld and by MapWorld clicks; the OK button and its
        /// ButtonState stay disabled for the first 0.15 seconds after the window appears.
        /// </summary>
        public System.Collections.IEnumerator ShowWorldLockWindow()
        {
            WorldLockWindow.SetActive(true);
            ButtonState.OnDisabled = true;
            ButtonOk.interactable = false;

            yield return new WaitForSeconds(0.15f);

            ButtonState.OnDisabled = false;
            ButtonOk.interactable = true;
        }

        #region >> Enabling methods

        public void EnablingMGWindow(bool value)
        {
            if (value)
                WindowMapState = WindowMapStates.ShowMG;
            else
                WindowMapState = WindowMapStates.HideMG;
        }

        /// <summary>
        /// Only true does anything: layer 1 hides instantly and the level list opens without its
        /// transition.
        /// </summary>
        public void EnablingLevelsListWithoutAnimation(bool value)
        {
            if (value)
            {
                Layer1Animator.Play("HideImmediately");
                WindowMapState = WindowMapStates.ShowLayer2Immediately;
            }
        }

        /// <summary>
        /// Same as the level list version but sets the HideMGImmediately state; false does nothing.
        /// </summary>
        public void EnablingMGWindowWithoutAnimation(bool value)
        {
            if (value)
            {
                Layer1Animator.Play("HideImmediately");
                WindowMapState = WindowMapStates.HideMGImmediately;
            }
        }
        #endregion

        /// <summary>
        /// Clearing CurrentWorld lets the next SelectWorld proceed even for the world just left.
        /// </summary>
        public void DeselectWorld()
        {
            WindowMapState = WindowMapStates.ShowLayer1;

            CurrentWorld = null;
        }

        /// <summary>
        /// Requires a selected world, since CurrentWorld.Id is read before the gameplay scene
        /// loads.
        /// </summary>
        public void LoadLevel(MapLevel level)
        {
            PlayerController.Instance.CurrentPlayerData.CurrentWorld = CurrentWorld.Id;
            PlayerController.Instance.CurrentPlayerData.CurrentLevel = level.Id;
            ScenesController.LoadSceneAsync(Scenes.Gameplay);
        }

        /// <summary>
        /// Turns off the main image of every element in the shown group.
        /// </summary>
        public void HideHorseParts()
        {
            if (GroupAnimatorShow < 0)
                return;

            for (int i = 0; i < HorseParts[GroupAnimatorShow].Elements.Count; ++i)
            {
                HorseParts[GroupAnimatorShow].Elements[i].MainImageOff?.Invoke();
            }
        }

        /// <summary>
        /// GetHorsePartState gives the chosen element for the group, negative meaning none; only
        /// that element's main image is turned on.
        /// </summary>
        public void ShowHorseParts()
        {
            if (PlayerController.Instance.GetHorsePartState(GroupAnimatorShow) < 0)
                return;

            HorseParts[GroupAnimatorShow].Elements[PlayerController.Instance.GetHorsePartState(GroupAnimatorShow)].MainImageOn?.Invoke();
        }

        /// <summary>
        /// Returns unchanged when no group is shown or the element has no CheckMarkOn event;
        /// otherwise clears every check mark in the group, sets the chosen one and saves the
        /// choice.
        /// </summary>
        public void SelectHorsePart(int id)
        {
            if (GroupAnimatorShow < 0 || HorseParts[GroupAnimatorShow].Elements[id].CheckMarkOn == null)
                return;

            for (int i = 0; i < HorseParts[GroupAnimatorShow].Elements.Count; ++i)
            {
                HorseParts[GroupAnimatorShow].Elements[i].CheckMarkOff?.Invoke();
            }

            HorseParts[GroupAnimatorShow].Elements[id].CheckMarkOn?.Invoke();
            
            PlayerController.Instance.SetHorsePartState(GroupAnimatorShow, id);
        }

        /// <summary>
        /// All buttons are disabled, then button i is enabled while i + 1 is at most the max open
        /// world id; with max open world 2, buttons 0 and 1 are enabled.
        /// </summary>
        public void InitializeButonsReceive()
        {
            for (int i = 0; i < ButtonsForReceive.Length; ++i)
            {
                ButtonsForReceive[i].Disabled();
            }

            int maxOpen = PlayerController.Instance.GetMaxOpenWorld().Id;
            for (int i = 0; i < ButtonsForReceive.Length; ++i)
            {
                if (i + 1 > maxOpen)
                    break;

                ButtonsForReceive[i].Enabled();
            }
        }

        /// <summary>
        /// Restores the saved check mark in each group whose stored part state is 0 or more.
        /// </summary>
        public void HorseInitialize()
        {
            for (int i = 0; i < HorseParts.Count; ++i)
            {
                if (PlayerController.Instance.GetHorsePartState(i) >= 0)
                {
                    HorseParts[i].Elements[PlayerController.Instance.GetHorsePartState(i)].CheckMarkOn?.Invoke();
                }
            }
        }

        /// <summary>
        /// Choosing the shown group is ignored. The new group's elements are activated and the old
        /// group becomes the hidden one; then either the first group shows directly behind the
        /// layer 3 blocker, or the old group plays GroupHide and DoAnimationReceiveGroup completes
        /// the switch. The stored horse part selection is then reapplied.
        /// </summary>
        public void SetRecieveElements(int id)
        {
            if (id == GroupAnimatorShow)
                return;

            ButtonsForReceive[id].Enabled();

            for (int i = 0; i < ReceiveElements.Count; ++i)
            {
                ReceiveElements[i].ReceiveElements[id].SetActive(true);
            }

            groupAnimatorHide = GroupAnimatorShow;
            GroupAnimatorShow = id;

            // A negative previous index means no group was shown, so nothing needs hiding.
            if (groupAnimatorHide < 0)
            {
                Layer3Blocker.SetActive(true);
                GroupAnimator[GroupAnimatorShow].Play("GroupShow");
            }
            else
                GroupAnimator[groupAnimatorHide].Play("GroupHide");

            if (PlayerController.Instance.GetHorsePartState(GroupAnimatorShow) >= 0)
                SelectHorsePart(PlayerController.Instance.GetHorsePartState(GroupAnimatorShow));
        }

        /// <summary>
        /// Second half of a group switch: shows the new group and deactivates the old group's
        /// elements. It indexes with groupAnimatorHide, so it must run only after
        /// SetRecieveElements replaced a shown group.
        /// </summary>
        public void DoAnimationReceiveGroup()
        {
            GroupAnimator[GroupAnimatorShow].Play("GroupShow");

            for (int i = 0; i < ReceiveElements.Count; ++i)
            {
                ReceiveElements[i].ReceiveElements[groupAnimatorHide].SetActive(false);
            }
        }

        /// <summary>
        /// Hides every receive element, returns the shown group's Animator to "State_1" and sets
        /// both indices to -1, so the next SetRecieveElements takes the first-show path.
        /// </summary>
        public void ResetGroupAnimatorId()
        {
            if (GroupAnimatorShow < 0)
                return;

            for (int i = 0; i < ReceiveElements.Count; ++i)
            {
                for (int j = 0; j < ReceiveElements[i].ReceiveElements.Count; ++j)
                {
                    ReceiveElements[i].ReceiveElements[j].SetActive(false);
                }
            }

            GroupAnimator[GroupAnimatorShow].Play("State_1");

            groupAnimatorHide = -1;
            GroupAnimatorShow = -1;
        }

        /// <summary>
        /// Ids are 1-based: EnableUILayer(1) activates entry 0.
        /// </summary>
        public void EnableUILayer(int id)
        {
            UILayersObjects[id - 1].SetActive(true);
        }

        public void DisableUILayer(int id)
        {
            UILayersObjects[id - 1].SetActive(false);
        }

        public void DisableAllUILayers()
        {
            for (int i = 0; i < UILayersObjects.Count; ++i)
            {
                UILayersObjects[i].SetActive(false);
            }
        }

        /// <summary>
        /// Writes the furthest open world and level into player data and loads gameplay without
        /// selecting a world.
        /// </summary>
        public void OpenMaxLevel()
        {
            PlayerController.Instance.CurrentPlayerData.CurrentWorld = PlayerController.Instance.GetMaxOpenWorld().Id;
            PlayerController.Instance.CurrentPlayerData.CurrentLevel = PlayerController.Instance.GetMaxOpenLevel().Id;

            ScenesController.LoadSceneAsync(Scenes.Gameplay);
        }

        public void EnableOptions()
        {
            Options.Instance.EnableOptionsWindow(true);
        }

        public void BackToTitle()
        {
            ScenesController.LoadSceneAsync(Scenes.Title);
        }
        #endregion
    }

    /// <summary>
    /// One list per receive element kind, holding one object per group index.
    /// </summary>
    [System.Serializable]
    public class ReceiveElementsObjects
    {
        [SerializeField]
        private List<GameObject> receiveElements;
        public List<GameObject> ReceiveElements { get { return receiveElements; } set { receiveElements = value; } }
    }

    /// <summary>
    /// Elements of one horse part group; an element's index is the part state stored for that
    /// group.
    /// </summary>
    [System.Serializable]
    public class AchievedElements
    {
        [SerializeField]
        private List<AchievedObjectController> elements;
        public List<AchievedObjectController> Elements { get { return elements; } set { elements = value; } }
    }
}
