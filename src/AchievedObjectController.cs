using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace MelsaVo
{
    /// <summary>
    ///  Script for controlling facades of achieved objects
    /// </summary>
    public class AchievedObjectController : MonoBehaviour
    {

        //==========================================================

        /// <summary>
        ///  Id of the achieved object
        /// </summary>
        [Space]
        [SerializeField]
        private int id;

        /// <summary>
        ///  Achievement price
        /// </summary>
        [Space]
        [SerializeField]
        private int price;

        /// <summary>
        ///  Map work from which the object opens for receipt
        /// </summary>
        [Space]
        [SerializeField]
        private int openingLevel;

        /// <summary>
        ///  Panel with amount of currency needed to receive the object
        /// </summary>
        [Space]
        [SerializeField]
        private GameObject currencyPanel;



        /// <summary>
        ///  This event will be called if the object was successfully received
        /// </summary>
        [Space]
        [SerializeField]
        private UnityEvent receivedObject;

        /// <summary>
        ///  This event will be called for display object
        /// </summary>
        [Space]
        [SerializeField]
        private UnityEvent showObject;

        /// <summary>
        ///  This event will be called if to display of object is not required
        /// </summary>
        [Space]
        [SerializeField]
        private UnityEvent hideObject;

        /// <summary>
        ///  Reference to the script of the received object in the player's data
        /// </summary>
        [Space]
        [HideInInspector]
        private AchievedObject achievedObject;

        /// <summary>
        ///  Is the controller initialized
        /// </summary>
        [Space]
        [HideInInspector]
        private bool initialized;



        /// <summary>
        ///  This event will be called if this object have been achieved
        /// </summary>
        [Space]
        [Header("Check mark")]
        [SerializeField]
        private UnityEvent checkMarkOn;

        /// <summary>
        ///  This event will be called if this object hasn't been achieved
        /// </summary>
        [Space]
        [SerializeField]
        private UnityEvent checkMarkOff;

        /// <summary>
        ///  This event will be called if this object have been achieved to enable clear image
        /// </summary>
        [Space]
        [SerializeField]
        private UnityEvent mainImageOn;

        /// <summary>
        ///  This event will be called if this object have been achieved to disable clear image
        /// </summary>
        [Space]
        [SerializeField]
        private UnityEvent mainImageOff;

        /// <summary>
        ///  Object that blocks UI input after the object was received
        /// </summary>
        [Space]
        [SerializeField]
        private GameObject blockerUI;



        /// <summary>
        ///  Id of the achieved object
        /// </summary>
        public int Id { get => id; set => id = value; }

        /// <summary>
        ///  Achievement price
        /// </summary>
        public int Price { get => price; set => price = value; }

        /// <summary>
        ///  Map work from which the object opens for receipt
        /// </summary>
        public int OpeningLevel { get => openingLevel; set => openingLevel = value; }

        /// <summary>
        ///  Panel with amount of currency needed to receive the object
        /// </summary>
        public GameObject CurrencyPanel { get => currencyPanel; set => currencyPanel = value; }

        /// <summary>
        ///  This event will be called if the object was successfully received
        /// </summary>
        public UnityEvent ReceivedObject { get => receivedObject; set => receivedObject = value; }

        /// <summary>
        ///  This event will be called for display object
        /// </summary>
        public UnityEvent ShowObject { get => showObject; set => showObject = value; }

        /// <summary>
        ///  This event will be called if to display of object is not required
        /// </summary>
        public UnityEvent HideObject { get => hideObject; set => hideObject = value; }

        /// <summary>
        ///  Reference to the script of the received object in the player's data
        /// </summary>
        public AchievedObject AchievedObject { get => achievedObject; set => achievedObject = value; }

        /// <summary>
        ///  Is the controller initialized
        /// </summary>
        public bool Initialized { get => initialized; set => initialized = value; }



        /// <summary>
        ///  This event will be called if this object have been achieved
        /// </summary>
        public UnityEvent CheckMarkOn { get => (AchievedObject != null) ? (AchievedObject.Achieved) ? checkMarkOn : null : null; set => checkMarkOn = value; }

        /// <summary>
        ///  This event will be called if this object hasn't been achieved
        /// </summary>
        public UnityEvent CheckMarkOff { get => (AchievedObject != null) ? (AchievedObject.Achieved || Id == 1) ? checkMarkOff : null : null; set => checkMarkOff = value; }

        /// <summary>
        ///  This event will be called if this object have been achieved to enable clear image
        /// </summary>
        public UnityEvent MainImageOn { get => mainImageOn; set => mainImageOn = value; }

        /// <summary>
        ///  This event will be called if this object have been achieved to disable clear image
        /// </summary>
        public UnityEvent MainImageOff { get => mainImageOff; set => mainImageOff = value; }

        /// <summary>
        ///  Object that blocks UI input after the object was received
        /// </summary>
        public GameObject BlockerUI { get => blockerUI; set => blockerUI = value; }



        //==========================================================

        /// <summary>
        ///  MonoBehaviour function, called when script is enabled
        /// </summary>
        private void OnEnable()
        {
            // Awake runs before the first OnEnable, so data is loaded by then. Later re-enables
            // only refresh the visuals.
            ResetState();
        }

        /// <summary>
        ///  MonoBehaviour function, called when script is loaded
        /// </summary>
        private void Awake()
        {
            Initialize();
        }

        /// <summary>
        ///  Called for initializing achieved object, also requests achievement data object
        ///  from PlayerController, stores it inside this controller
        /// </summary>
        public void Initialize()
        {
            // The object unlocks when OpeningLevel is at most the max open level's number over all
            // worlds. For example, with 6 levels a world, level 4 in world 2 gives 10.
            Initialized = OpeningLevel <= Game.LevelsInWorldCount * (PlayerController.Instance.GetMaxOpenWorld().Id - 1) + PlayerController.Instance.GetMaxOpenLevel().Id;
            AchievedObject = PlayerController.Instance.GetAchievedObjectState(Id);
            ResetState();
        }

        /// <summary>
        ///  Called for resetting current state based on retrieved achievement data
        /// </summary>
        public void ResetState()
        {
            if (Initialized && AchievedObject != null)
            {
                if (!AchievedObject.Achieved)
                {
                    // The CheckMarkOff getter only returns the event when the object is achieved
                    // or Id is 1. In this branch that means it fires only for Id 1.
                    CheckMarkOff?.Invoke();
                    CurrencyPanel?.SetActive(true);
                }
                else
                {
                    CurrencyPanel?.SetActive(false);
                    if (Id == 1)
                    {
                        // Only the object with Id 1 switches on its main image here.
                        MainImageOn?.Invoke();
                    }
                }
            }
        }

        /// <summary>
        ///  Called for requesting object receiving
        ///  Checks PlayerController to receive object, if the ammount is sufficent -
        ///  substracts Price of this object from PlayersController, calls ReceivedObject event
        ///  
        ///  If currency ammount is not sufficent - shows the no currency window.
        /// </summary>
        public void RequestReceive()
        {
            if (Initialized && AchievedObject != null && !AchievedObject.Achieved)
            {
                // A balance equal to the price is enough.
                if (PlayerController.Instance.CurrentPlayerData.CurrencyQuantity >= Price)
                {
                    // The input blocker is raised before the currency is spent and the events
                    // fire.
                    BlockerUI?.SetActive(true);
                    PlayerController.Instance.RemoveCurrency(Price);
                    PlayerController.Instance.SetAchievedObjectState(Id, true);
                    ReceivedObject.Invoke();
                    // The CheckMarkOn getter returns the event only when AchievedObject reports
                    // achieved at this point. Otherwise the null check skips it.
                    CheckMarkOn?.Invoke();
                    HideObject?.Invoke();
                }
                else
                {
                    MapController.Instance.NoCurrencyWindow.SetActive(true);
                }
            }
        }

        /// <summary>
        ///  Called by zone's trigger to display current mythical creature or to hide it
        /// </summary>
        /// <param name="value">Should Map Controller display current object or not</param>
        public void DisplayObject(bool value)
        {
            if (Initialized && AchievedObject != null && !AchievedObject.Achieved)
            {
                if (value)
                {
                    // Showing a creature hides the horse parts, and hiding it shows them again, so
                    // the two never appear together.
                    MapController.Instance.HideHorseParts();
                    ShowObject.Invoke();
                }
                else
                {
                    MapController.Instance.ShowHorseParts();
                    HideObject.Invoke();
                }
            }
        }

        /// <summary>
        /// Runs the action after the delay in scaled time. The caller must start it with
        /// StartCoroutine.
        /// </summary>
        public IEnumerator DoWithDelay(UnityAction action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action?.Invoke();
        }
    }
}
