/*
 * Runs a minigame where the player finds NumberTriggers spots shown on paired left and right
 * sides. Awake lays out the trigger areas, label images and margin sprites for the selected
 * background and starts the counter at zero. CheckLabel, called with a trigger index, animates
 * that spot's paired labels through ShowLabel and updates the counter. When no spots remain,
 * CheckFinish grants coins on the first completion and plays the ending events. LabelIndices is
 * the shared state holding unfound spots. The hint button pulses until used, then points an effect
 * at an unfound spot, and a countdown re-enables it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace MelsaVo
{
    /// <summary>
    /// Отображение мини-игры
    /// </summary>
    public class MinigameController : MonoBehaviour
    {
        /// <summary>
        /// Static singleton reference set in Awake; the most recently awoken instance replaces any
        /// earlier one.
        /// </summary>
        private static MinigameController instance;

        [Header("Minigame")]
        
        [Space]
        [Header("Other")]
        [SerializeField]
        private SequentialEvents sequentialEvents;
        [Space]
        [SerializeField]
        private TMP_Text counterNumberOfDiffFound;

        /// <summary>
        /// Rate of the hint button's colour pulse: with 0.5, one fade from white to the focus
        /// colour takes 2 seconds.
        /// </summary>
        [Header("Hint")]

        [Space]
        [SerializeField]
        private float speedHintFocuEffect;
        [Space]
        [SerializeField]
        private TMP_Text timeRemainingText;
        /// <summary>
        /// Countdown length in seconds; because of the initial one-second wait, the whole reload
        /// lasts one second longer.
        /// </summary>
        [Space]
        [SerializeField]
        private float timeAwaitedInSec;
        /// <summary>
        /// Seconds left in the hint reload countdown; not serialized.
        /// </summary>
        private float timeRemaining;
        /// <summary>
        /// Number of spots to find; it also sizes LabelIndices and the label image loop, so the
        /// label image lists and each background's area positions need at least this many entries.
        /// </summary>
        [Space]
        [SerializeField]
        private int numberTriggers;
        [Space]
        [SerializeField]
        private ButtonState hintButtonState;
        [Space]
        [SerializeField]
        private MovingObjectEx movingHintEffect;
        [Space]
        [SerializeField]
        private Image hintButtonImage;
        [Space]
        [SerializeField]
        private Color hintColorButtonImageForFocus;

        /// <summary>
        /// Margin sprites are indexed by background, one-based like Game.CurrentBackSelect, so
        /// element 0 belongs to background 1.
        /// </summary>
        [Header("Backgrounds")]

        [Space]
        [SerializeField]
        private List<Sprite> leftMarginImages;
        [Space]
        [SerializeField]
        private List<Sprite> rightMarginImages;
        [Space]
        [SerializeField]
        private Image leftMarginImagesSource;
        [Space]
        [SerializeField]
        private Image rightMarginImagesSource;

        /// <summary>
        /// Paired label images for the left and right sides; index i in both lists is placed at the
        /// same position and marks the same spot.
        /// </summary>
        [Header("Label")]

        [Space]
        [SerializeField]
        private List<Image> leftLabelImages;
        [Space]
        [SerializeField]
        private List<Image> rightLabelImages;
        [Space]
        [SerializeField]
        private int labelRadius;
        /// <summary>
        /// Divided by 1000 in ShowLabel, so a value of 1000 advances the reveal progress by 1 per
        /// second.
        /// </summary>
        [Space]
        [SerializeField]
        private float labelAnimeSpeed;
        /// <summary>
        /// True while a label reveal runs; CheckLabel rejects every call in that time.
        /// </summary>
        private bool isLabelAnime;
        /// <summary>
        /// Indices of spots not yet found, filled 0 to NumberTriggers-1 in Awake and shrunk as
        /// spots are revealed.
        /// </summary>
        private List<int> labelIndices = new List<int>();

        /// <summary>
        /// Per background, the anchored position of each spot, used for the label images, the hint
        /// target and the star burst.
        /// </summary>
        [Header("Triggers")]

        [Space]
        [SerializeField]
        private List<ItemVector2Part> triggerAreasPositions;
        /// <summary>
        /// Per background, per trigger, three vectors: [0] Euler x and z rotation, [1] anchored
        /// position, [2] size.
        /// </summary>
        [Space]
        [SerializeField]
        private List<PolygonCollider2DTrigger> pointsTriggerPolygon;
        [Space]
        [SerializeField]
        private List<RectTransform> leftLabelTriggers;
        [Space]
        [SerializeField]
        private List<RectTransform> rightLabelTriggers;

        [Header("Particle")]

        [Space]
        [SerializeField]
        private GameObject fanfarObject;
        [Space]
        [SerializeField]
        private RectTransform starsExplosion;

        [Header("Windows")]

        [Space]
        [SerializeField]
        private GameObject pauseWindowObject;
        [SerializeField]
        private GameObject rulesWindowObject;

        public static MinigameController Instance { get => instance; set => instance = value; }
        public SequentialEvents SequentialEvents { get => sequentialEvents; set => sequentialEvents = value; }
        public TMP_Text CounterNumberOfDiffFound { get => counterNumberOfDiffFound; set => counterNumberOfDiffFound = value; }
        public float SpeedHintFocuEffect { get => speedHintFocuEffect; set => speedHintFocuEffect = value; }
        public TMP_Text TimeRemainingText { get => timeRemainingText; set => timeRemainingText = value; }
        public float TimeAwaitedInSec { get => timeAwaitedInSec; set => timeAwaitedInSec = value; }
        public float TimeRemaining { get => timeRemaining; set => timeRemaining = value; }
        public int NumberTriggers { get => numberTriggers; set => numberTriggers = value; }
        public ButtonState HintButtonState { get => hintButtonState; set => hintButtonState = value; }
        public MovingObjectEx MovingHintEffect { get => movingHintEffect; set => movingHintEffect = value; }
        public Image HintButtonImage { get => hintButtonImage; set => hintButtonImage = value; }
        public Color HintColorButtonImageForFocus { get => hintColorButtonImageForFocus; set => hintColorButtonImageForFocus = value; }
        public List<Sprite> LeftMarginImages { get => leftMarginImages; set => leftMarginImages = value; }
        public List<Sprite> RightMarginImages { get => rightMarginImages; set => rightMarginImages = value; }
        public Image LeftMarginImagesSource { get => leftMarginImagesSource; set => leftMarginImagesSource = value; }
        public Image RightMarginImagesSource { get => rightMarginImagesSource; set => rightMarginImagesSource = value; }
        public List<Image> LeftLabelImages { get => leftLabelImages; set => leftLabelImages = value; }
        public List<Image> RightLabelImages { get => rightLabelImages; set => rightLabelImages = value; }
        public int LabelRadius { get => labelRadius; set => labelRadius = value; }
        public float LabelAnimeSpeed { get => labelAnimeSpeed; set => labelAnimeSpeed = value; }
        public bool IsLabelAnime { get => isLabelAnime; set => isLabelAnime = value; }
        public List<int> LabelIndices { get => labelIndices; set => labelIndices = value; }
        public List<ItemVector2Part> TriggerAreasPositions { get => triggerAreasPositions; set => triggerAreasPositions = value; }
        public List<PolygonCollider2DTrigger> PointsTriggerPolygon { get => pointsTriggerPolygon; set => pointsTriggerPolygon = value; }
        public List<RectTransform> LeftLabelTriggers { get => leftLabelTriggers; set => leftLabelTriggers = value; }
        public List<RectTransform> RightLabelTriggers { get => rightLabelTriggers; set => rightLabelTriggers = value; }
        public GameObject FanfarObject { get => fanfarObject; set => fanfarObject = value; }
        public RectTransform StarsExplosion { get => starsExplosion; set => starsExplosion = value; }
        public GameObject PauseWindowObject { get => pauseWindowObject; set => pauseWindowObject = value; }
        public GameObject RulesWindowObject { get => rulesWindowObject; set => rulesWindowObject = value; }

        private void Awake()
        {
            instance = this;
            
            for (int i = 0; i < NumberTriggers; i++)
            {
                LabelIndices.Add(i);
            }
            // Left and right triggers get identical placement, so RightLabelTriggers needs at
            // least as many entries as LeftLabelTriggers, and every trigger needs a BoxCollider2D
            // whose size is set to match its rect.
            for (int i = 0; i < LeftLabelTriggers.Count; i++)
            {
                // Game.CurrentBackSelect is one-based, so background 1 reads element 0 of the
                // per-background lists.
                LeftLabelTriggers[i].anchoredPosition = new Vector2(PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[1].x, PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[1].y);
                // Only x and z Euler angles come from the data; the y rotation stays 0.
                LeftLabelTriggers[i].transform.localRotation = Quaternion.Euler(PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[0].x, 0, PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[0].y);
                LeftLabelTriggers[i].sizeDelta = new Vector2(PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[2].x, PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[2].y);
                LeftLabelTriggers[i].gameObject.GetComponent<BoxCollider2D>().size = new Vector2(PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[2].x, PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[2].y);

                RightLabelTriggers[i].anchoredPosition = new Vector2(PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[1].x, PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[1].y);
                RightLabelTriggers[i].transform.localRotation = Quaternion.Euler(PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[0].x, 0, PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[0].y);
                RightLabelTriggers[i].sizeDelta = new Vector2(PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[2].x, PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[2].y);
                RightLabelTriggers[i].gameObject.GetComponent<BoxCollider2D>().size = new Vector2(PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[2].x, PointsTriggerPolygon[Game.CurrentBackSelect-1].PointsTrigger[i].Vector2s[2].y);
            }
            for (int i = 0; i < NumberTriggers; i++)
            {
                LeftLabelImages[i].rectTransform.anchoredPosition = TriggerAreasPositions[Game.CurrentBackSelect - 1].Vector2s[i];
                RightLabelImages[i].rectTransform.anchoredPosition = TriggerAreasPositions[Game.CurrentBackSelect - 1].Vector2s[i];
            }

            LeftMarginImagesSource.sprite = LeftMarginImages[Game.CurrentBackSelect - 1];
            RightMarginImagesSource.sprite = RightMarginImages[Game.CurrentBackSelect - 1];

            // The counter reads found over total, for example "0/5" with five triggers.
            CounterNumberOfDiffFound.text = "0/" + NumberTriggers.ToString();

            // The hint button pulses from the start until it is disabled.
            StartCoroutine(HintButtonFocus());
        }

        /// <summary>
        /// Reveals a found spot: removes it from LabelIndices and updates the counter, then grows
        /// both label fills to 1 before checking for the end.
        /// </summary>
        public IEnumerator ShowLabel(int index)
        {
            IsLabelAnime = true;
            float progress = 0;

            LabelIndices.Remove(index);
            // Found count is total minus remaining: with 5 triggers and 3 left, it shows "2/5".
            CounterNumberOfDiffFound.text = (NumberTriggers - LabelIndices.Count).ToString() + "/" + NumberTriggers.ToString();

            while(LeftLabelImages[index].fillAmount < 1)
            {
                // Each frame adds sqrt(1 - (progress - 1)^2), a quarter-circle curve, to the fill;
                // with progress at 0.01 the step is about 0.14.
                progress += Time.deltaTime * LabelAnimeSpeed/1000;
                LeftLabelImages[index].fillAmount += Mathf.Sqrt(1 - Mathf.Pow(progress - 1, 2));
                RightLabelImages[index].fillAmount += Mathf.Sqrt(1 - Mathf.Pow(progress - 1, 2));
                yield return null;
            }

            // The flag clears before CheckFinish so that further calls are accepted again while
            // spots remain.
            IsLabelAnime = false;
            CheckFinish();
        }
        /// <summary>
        /// Acts only once every spot has been found.
        /// </summary>
        private void CheckFinish()
        {
            if(LabelIndices.Count <= 0)
            {
                // Stopping all coroutines on this component also ends the hint pulse and any
                // running reload countdown.
                StopAllCoroutines();
                AudioController.PlaySound(AudioKey.LevelComplete);

                // Coins are available only if this background's achievement was not already set,
                // so they come with the first completion alone; the achievement is then recorded.
                Game.MinigameCoinsAvailable = !PlayerController.Instance.GetAchievedMICoinsState(Game.CurrentBackSelect).Achieved;
                if (Game.MinigameCoinsAvailable)
                {
                    PlayerController.Instance.SetAchievedMICoinsState(Game.CurrentBackSelect, true);
                }

                FanfarObject.SetActive(true);
                SequentialEvents.StartEvets();
            }
        }
        /// <summary>
        /// Ignores calls while a label animates, once all spots are found, or for an index already
        /// found, so repeated taps on one spot count once.
        /// </summary>
        public void CheckLabel(int index)
        {
            if (!IsLabelAnime && LabelIndices.Count > 0)
            {
                if (LabelIndices.Contains(index))
                {
                    AudioController.PlaySound(AudioKey.HintReady);
                    StartCoroutine(ShowLabel(index));
                }
            }
        }

        /// <summary>
        /// Pulses the button colour between white and the focus colour with PingPong until
        /// HintButtonState reports disabled; the colour then stays as it was on the last frame.
        /// </summary>
        private IEnumerator HintButtonFocus()
        {
            float t = 0.0f;
            while (!HintButtonState.OnDisabled)
            {
                t += Time.deltaTime * SpeedHintFocuEffect;
                HintButtonImage.color = Color.Lerp(Color.white, HintColorButtonImageForFocus, Mathf.PingPong(t, 1.0f));
                yield return null;
            }
        }
        /// <summary>
        /// Targets LabelIndices[0], the smallest unfound index because the list starts sorted and
        /// only loses items, so at least one spot must remain. The effect restarts from its default
        /// start position and moves to that spot, where the star burst is also placed.
        /// </summary>
        public void UseHint()
        {
            AudioController.PlaySound(AudioKey.Hint2);
            HintButtonState.Disabled();
            MovingHintEffect.DefaultFinishPosition = TriggerAreasPositions[Game.CurrentBackSelect - 1].Vector2s[LabelIndices[0]];
            StarsExplosion.anchoredPosition = TriggerAreasPositions[Game.CurrentBackSelect - 1].Vector2s[LabelIndices[0]];
            MovingHintEffect.transform.localPosition = MovingHintEffect.DefaultStartPosition;
            MovingHintEffect.gameObject.SetActive(true);
            MovingHintEffect.MoveTo(true);
        }
        /// <summary>
        /// Begins the countdown that re-enables the hint button.
        /// </summary>
        public void ReloadHint()
        {
            StopCoroutine(HintButtonFocus());
            StartCoroutine(StartReloadHint());
        }
        private IEnumerator StartReloadHint()
        {
            // Shows the full length for one second, then counts down each frame; Mathf.Round makes
            // 9.6 read as 10, so with 10 seconds the text shows 10 for about 1.5 s.
            TimeRemaining = TimeAwaitedInSec;
            TimeRemainingText.text = TimeAwaitedInSec.ToString();
            yield return new WaitForSeconds(1);
            while(TimeRemaining > 0)
            {
                TimeRemaining -= Time.deltaTime;
                TimeRemainingText.text = Mathf.Round(TimeRemaining).ToString();
                yield return null;
            }
            // Re-enables the button, restores its localized label and restarts the pulse.
            HintButtonState.Enabled();
            TimeRemainingText.text = Localizator.GetText("hint_button");
            StartCoroutine(HintButtonFocus());
        }
        public void EnableRulesWindow(bool value)
        {
            RulesWindowObject.SetActive(value);
        }
        public void Restart()
        {
            ScenesController.LoadSceneAsync(Scenes.Minigame);
        }
        public void GoToBack(bool openMinigamesSelect)
        {
            // The flag is stored in Game before the map scene loads.
            Game.OpenMinigamesSelect = openMinigamesSelect;
            ScenesController.LoadSceneAsync(Scenes.Map);
        }
    }
    /// <summary>
    /// One background's trigger shapes: one ItemVector2Part per trigger, whose Vector2s are read in
    /// Awake at indices 0, 1 and 2.
    /// </summary>
    [System.Serializable]
    public class PolygonCollider2DTrigger
    {
        [SerializeField]
        private List<ItemVector2Part> pointsTrigger;

        public List<ItemVector2Part> PointsTrigger { get => pointsTrigger; set => pointsTrigger = value; }
    }
}
