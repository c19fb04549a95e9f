/*
 * Scrolls a page strip so that page index n sits at StartPagePosition plus StepPagePosition times
 * n, and keeps the previous and next buttons enabled or disabled to match. NextPage and
 * PreviousPage change CurrentPage and call SetPage, which either jumps the strip or slides it with
 * the MovePages coroutine. While a slide runs, MovingPage blocks further next and previous clicks.
 * LastPage and ResetPage jump straight to an end. Buttons follow one rule throughout: previous is
 * off on page 0, next is off on page MaxPages - 1, and both are off when MaxPages is 0.
 */
using System.Collections;
using UnityEngine;

namespace MelsaVo
{
    public class PagesSwitcher : MonoBehaviour
    {
        [SerializeField] private GameObject page = default;
        [SerializeField] private int currentPage;
        [SerializeField] private int maxPages;
        [SerializeField] private Vector3 startPagePosition = default;
        [SerializeField] private Vector3 stepPagePosition = default;
        /// <summary>
        /// Distance in local units that MovePages covers per frame, not scaled by frame time.
        /// </summary>
        [SerializeField] private float speed = default;
        [SerializeField] private bool movingPage = default;

        [SerializeField] private ButtonState nextPageButton = default;
        [SerializeField] private ButtonState previousPageButton = default;


        #region Properties

        public GameObject Page
        {
            get => page;
            set => page = value;
        }

        /// <summary>
        /// Negative values are clamped to 0, which also catches the -1 that NextPage and LastPage
        /// produce when MaxPages is 0.
        /// </summary>
        public int CurrentPage
        {
            get => currentPage;
            set
            {
                currentPage = value;
                if (currentPage < 0) currentPage = 0;
            }
        }
        public int MaxPages
        {
            get => maxPages;
            set
            {
                maxPages = value;
                if (maxPages < 0) maxPages = 0;
            }

        }
        public Vector3 StartPagePosition 
        {
            get => startPagePosition;
            set => startPagePosition = value;
        }

        public Vector3 StepPagePosition  
        {
            get => stepPagePosition;
            set => stepPagePosition = value;
        }

        public float Speed
        {
            get => speed;
            set => speed = value;
        }

        public bool MovingPage
        {
            get => movingPage;
            set => movingPage = value;
        }

        public ButtonState NextPageButton 
        {
            get => nextPageButton;
            set => nextPageButton = value;
        }
        public ButtonState PreviosPageButton 
        {
            get => previousPageButton;
            set => previousPageButton = value;
        }
        #endregion

        private void OnEnable()
        {
            StartCoroutine(OnEnableCoroutine());
        }
        private IEnumerator OnEnableCoroutine()
        {
            // Waits one frame so the buttons are set after the other objects enabled in the same
            // frame have run their OnEnable and Start.
            yield return null;
            if (MaxPages > 0)
            {
                if (CurrentPage == 0)
                    PreviosPageButton.Disabled();
                else
                    PreviosPageButton.Enabled();

                if (CurrentPage == MaxPages-1)
                    NextPageButton.Disabled();
                else
                    NextPageButton.Enabled();
            }
            else
            {
                PreviosPageButton.Disabled();
                NextPageButton.Disabled();
            }
        }


        public void NextPage()
        {
            if (!MovingPage)
            {
                CurrentPage++;
                // With MaxPages 3 and CurrentPage 2, the increment gives 3, which is clamped back
                // to 2. With MaxPages 0, the first branch sets -1 and the setter turns it into 0.
                if (CurrentPage > MaxPages- 1 && maxPages >= 0)
                    CurrentPage = MaxPages - 1;
                else if (maxPages == 0)
                    CurrentPage = 0;

                SetPage(CurrentPage, false);
            }
        }
        public void PreviousPage() 
        {
            if (!MovingPage)
            {
                CurrentPage--;
                if (CurrentPage < 0) 
                    CurrentPage = 0;
                SetPage(CurrentPage, false);
            }
        }
        public void LastPage()
        {
            // Sets the position directly and does not consult MovingPage.
            CurrentPage = maxPages-1;

            PreviosPageButton.Enabled();
            NextPageButton.Disabled();
            
            Page.transform.localPosition = startPagePosition + StepPagePosition * CurrentPage;
        }
        public void ResetPage()
        {
            CurrentPage = 0;

            PreviosPageButton.Disabled();
            NextPageButton.Enabled();
            
            Page.transform.localPosition = startPagePosition;
        }
        /// <summary>
        /// Slides to the page already held in CurrentPage. Unlike NextPage, it does not check
        /// MovingPage, so a second slide can start while one is running.
        /// </summary>
        public void SetPage()
        {
            StartCoroutine(MovePages(startPagePosition + StepPagePosition * CurrentPage));
            if (MaxPages > 0)
            {
                if (CurrentPage == 0)
                    PreviosPageButton.Disabled();
                else
                    PreviosPageButton.Enabled();

                if (CurrentPage == MaxPages - 1)
                    NextPageButton.Disabled();
                else
                    NextPageButton.Enabled();
            }
            else
            {
                PreviosPageButton.Disabled();
                NextPageButton.Disabled();
            }
        }
        /// <summary>
        /// The strip's target comes from the page argument, but the button states are computed from
        /// CurrentPage.
        /// </summary>
        public void SetPage(int page, bool isStatic = false)
        {
            if (isStatic)
                MovePagesStatic(StartPagePosition + StepPagePosition * page);
            else
                StartCoroutine(MovePages(StartPagePosition + StepPagePosition * page));

            if (MaxPages > 0)
            {
                if (CurrentPage == 0)
                    PreviosPageButton.Disabled();
                else
                    PreviosPageButton.Enabled();

                if (CurrentPage == maxPages - 1)
                    NextPageButton.Disabled();
                else
                    NextPageButton.Enabled();
            }
            else
            {
                PreviosPageButton.Disabled();
                NextPageButton.Disabled();
            }
        }

        public void MovePagesStatic(Vector3 finishPosition)
        {
            Page.transform.localPosition = finishPosition;
        }
        /// <summary>
        /// MovingPage is set for the whole slide, so NextPage and PreviousPage ignore clicks until
        /// it ends. The loop stops once the position is within Vector3's equality tolerance of the
        /// target, which MoveTowards reaches exactly on its last step.
        /// </summary>
        public IEnumerator MovePages(Vector3 finishPosition)
        {
            MovingPage = true;
            while (Page.transform.localPosition != finishPosition)
            {
                Page.transform.localPosition = Vector3.MoveTowards(Page.transform.localPosition, finishPosition, Speed);
                yield return null;
            }
            MovingPage = false;
        }
    }
}
