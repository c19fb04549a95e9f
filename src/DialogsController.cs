using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.Collections;
using System.Collections.Generic;

namespace MelsaVo
{
    /// <summary>
    /// Drives scripted dialog pages: one page at a time is held in CurrentPage, and clicks advance
    /// it only while IsClickAvailable is set.
    /// </summary>
    public class DialogsController : MonoBehaviour
    {
        // Static Variables

        private static DialogsController instance;

        // Editor Variables


        [SerializeField]
        private Animator animator;
        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        private TMP_Text dialogText;
        [SerializeField]
        private GameObject skipButtonObject;
        [Space]
        [SerializeField]
        private List<DialogPage> dialogPages;
        [HideInInspector]
        private DialogPage currentPage;
        [Space]
        [SerializeField]
        private UnityEvent closingDialogEvent;
        [Space]
        [SerializeField]
        private bool isClickAvailable = false;

        // Unity Functions

        private void Awake()
        {
            // The last controller to wake becomes the shared instance; a second copy in a scene
            // replaces the first.
            Instance = this;
        }

        // Static Variables Accessors

        public static DialogsController Instance { get { return instance; } set { instance = value; } }

        // Public Variables Accessors

        public Animator Animator { get { return animator; } set { animator = value; } }
        public Image BackgroundImage { get { return backgroundImage; } set { backgroundImage = value; } }
        public TMP_Text DialogText { get { return dialogText; } set { dialogText = value; } }
        public GameObject SkipButtonObject { get { return skipButtonObject; } set { skipButtonObject = value; } }
        public List<DialogPage> DialogPages { get { return dialogPages; } set { dialogPages = value; } }
        public DialogPage CurrentPage { get { return currentPage; } set { currentPage = value; } }
        public UnityEvent ClosingDialogEvent { get { return closingDialogEvent; } set { closingDialogEvent = value; } }
        public bool IsClickAvailable { get { return isClickAvailable; } set { isClickAvailable = value; } }

        // Functions

        /// <summary>
        /// Инициализация контроллера диалогов.
        /// </summary>
        public void Initialize()
        {
            // The first autoplay page whose world matches the highest open world, whose level is
            // reached and whose level state holds is shown, and the method returns without raising
            // ClosingDialogEvent.
            for (int i = 0; i < DialogPages.Count; i++)
            {
                if (DialogPages[i].Autoplay)
                {
                    try
                    {
                        // Any exception while looking up player state, such as a missing entry, is
                        // swallowed and the loop moves on to the next page.
                        if (PlayerController.Instance.GetMaxOpenWorld().Id == DialogPages[i].World && 
                            PlayerController.Instance.GetMaxOpenLevel().Id >= DialogPages[i].Level &&
                            !PlayerController.Instance.GetDialogsShowedStateWithId(DialogPages[i].Id).Achieved)
                        {
                            LevelData tempLevel = PlayerController.Instance.GetLevelState(DialogPages[i].World, DialogPages[i].Level);

                            // && binds tighter than ||, so each line pairs one required state with
                            // the matching flag on the level.
                            if (DialogPages[i].LevelToAvailableState == LevelStates.Available && tempLevel.IsAvailable ||
                                DialogPages[i].LevelToAvailableState == LevelStates.Passed && tempLevel.IsPassed || 
                                DialogPages[i].LevelToAvailableState == LevelStates.IsOpen && tempLevel.IsOpen)
                            {
                                EnablePage(i);

                                // The page is marked as shown at the moment it opens, so it never
                                // autoplays again for this player, even if the dialog is skipped.
                                PlayerController.Instance.SetDialogsShowedStateWithId(DialogPages[i].Id, true);
                                return;
                            }
                        }
                    }
                    catch { }

                    continue; 
                }
            }

            // Raised only when no autoplay page was shown, so listeners can go on as if a dialog
            // had already closed.
            ClosingDialogEvent.Invoke();
        }

        private void Update()
        {
            // Reacts on release rather than press, so the press that opened a page does not
            // advance it too.
            if (Input.GetMouseButtonUp(0) && IsClickAvailable)
            {
                NextStep();
            }
        }

        /// <summary>
        /// Возвращает true, если диалог активен.
        /// </summary>
        public bool DialogIsActive()
        {
            return CurrentPage != null;
        }

        /// <summary>
        /// Завершить текущий диалог.
        /// </summary>
        public void SkipDialog()
        {
            // Сбросить все корутины.

            StopAllCoroutines();

            // The animator is reset before the end event fires, so listeners see the idle state.
            Animator.Play("Dialogs Idle");

            IsClickAvailable = false;

            if (CurrentPage != null)
            {
                // The end event fires before CurrentPage is cleared; a listener that opens a new
                // page has it overwritten by the null assignment that follows.
                CurrentPage.EndDialogEvent.Invoke();
            }

            CurrentPage = null;

            BackgroundImage.gameObject.SetActive(false);

            ClosingDialogEvent.Invoke();
        }

        /// <summary>
        /// Включить диалоговое окно с заданным индеком.
        /// </summary>
        /// <param name="value">
        /// Индекс.
        /// </param>
        public void EnablePage(int value)
        {
            // A bad index is swallowed silently, and CurrentPage may already have been set if
            // Initialize throws.
            try
            {
                CurrentPage = DialogPages[value];

                CurrentPage.Initialize();

                BackgroundImage.gameObject.SetActive(true);
            } catch { }
        }

        /// <summary>
        /// Включить диалоговое окно с заданным ключом.
        /// </summary>
        /// <param name="key">
        /// Ключ.
        /// </param>
        public void EnablePage(string key)
        {
            // With duplicate keys only the first page is opened. An unknown key leaves the state
            // unchanged.
            for (int i = 0; i < DialogPages.Count; i++)
            {
                if (DialogPages[i].Key == key)
                {
                    CurrentPage = DialogPages[i];

                    CurrentPage.Initialize();

                    BackgroundImage.gameObject.SetActive(true);

                    break;
                }
            }
        }

        /// <summary>
        /// Показать заданный шаг диалога.
        /// </summary>
        /// <param name="step">
        /// Шаг.
        /// </param>
        public void ShowStep(DialogStep step)
        {
            // Сбросить все корутины.

            StopAllCoroutines();

            // Every step restarts both timers. Clicks stay locked for LockClickTime whole seconds,
            // and the step advances by itself after AutoClickTime seconds, so a zero value
            // advances on the next frame.
            StartCoroutine(LockClick(step.LockClickTime));
            StartCoroutine(AutoClick(step.AutoClickTime));

            BackgroundImage.sprite = step.StepBackgroundSprite;
            BackgroundImage.color = step.StepColor;

            SkipButtonObject.SetActive(step.AvailableSkipButton);

            // With an empty key the previous step's text stays on screen.
            if (step.TextKey != "")
            {
                DialogText.text = Localizator.GetText(step.TextKey);
            }

            if (step.Animation != DialogAnimations.Blank)
            {
                // The enum name is used directly as the animator state name, so every value other
                // than Blank needs a state with exactly that name.
                Animator.Play(step.Animation.ToString());
            }
        }


        /// <summary>
        /// Следующий шаг диалога.
        /// </summary>
        public void NextStep()
        {
            // Advancing is ignored while any window is open. That includes an auto-click timer
            // that fires under a window, and since that timer is not restarted, the step then
            // waits for a click.
            if (CurrentPage != null && !Game.AnyWindowActive)
            {
                // IncreaseStep returning false means the page has run out of steps, which closes
                // the dialog just as SkipDialog does.
                if (!CurrentPage.IncreaseStep())
                {
                    // Сбросить все корутины.

                    StopAllCoroutines();

                    IsClickAvailable = false;

                    BackgroundImage.gameObject.SetActive(false);

                    if (CurrentPage != null)
                    {
                        CurrentPage.EndDialogEvent.Invoke();
                    }

                    CurrentPage = null;

                    ClosingDialogEvent.Invoke();
                }
            }
        }

        /// <summary>
        /// Предыдущий шаг диалога.
        /// </summary>
        public void PreviousStep()
        {
            if (CurrentPage != null)
            {
                CurrentPage.DecreaseStep();
            }
        }

        public void UnLockClick()
        {
            // The short delay keeps the click that triggered the unlock from also counting as a
            // dialog click.
            StartCoroutine(UnLockClick(0.15f));
        }
        
        private IEnumerator UnLockClick(float time)
        {
            yield return new WaitForSeconds(time);

            IsClickAvailable = true;
        }

        private IEnumerator LockClick(int time)
        {
            IsClickAvailable = false;

            yield return new WaitForSeconds(time);

            IsClickAvailable = true;
        }

        private IEnumerator AutoClick(int time)
        {
            yield return new WaitForSeconds(time);

            NextStep();
        }
    }
}
