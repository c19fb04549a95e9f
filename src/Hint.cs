using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVo
{
    /// <summary>
    /// Game hint
    /// </summary>
    public class Hint : MonoBehaviour
    {
        /// <summary>
        /// Hint type
        /// </summary>
        [SerializeField]
        private HintType type;

        /// <summary>
        /// Full cooldown time
        /// </summary>
        [Space]
        [SerializeField]
        private float cooldownTime;

        /// <summary>
        /// Current cooldown time
        /// </summary>
        [SerializeField]
        private float currentCooldownTime;

        /// <summary>
        /// The minimum allowable cooldown time
        /// </summary>
        [SerializeField]
        private float minAllowableCooldownTime;

        /// <summary>
        /// Hint animator reference
        /// </summary>
        [SerializeField]
        private Animator hintAnimator;

        /// <summary>
        /// Booster image reference
        /// </summary>
        [SerializeField]
        private Image boosterProgressImage;

        /// <summary>
        /// Booster image reference
        /// </summary>
        [SerializeField]
        private Image boosterOnObject;

        /// <summary>
        /// Hint window
        /// </summary>
        [Space]
        [SerializeField]
        private GameObject hintWindow;

        /// <summary>
        /// Hint object
        /// </summary>
        [SerializeField]
        private GameObject hintObjectPrefab;

        /// <summary>
        /// Hint object parent
        /// </summary>
        [SerializeField]
        private GameObject hintObjectParent;

        /// <summary>
        /// Position of creation
        /// </summary>
        [SerializeField]
        private Vector3 creatPosition;


        /// <summary>
        /// Hint type
        /// </summary>
        public HintType Type { get => type; set => type = value; }

        /// <summary>
        /// Full cooldown time
        /// </summary>
        public float CooldownTime { get => cooldownTime; set => cooldownTime = value; }

        /// <summary>
        /// Current cooldown time
        /// </summary>
        public float CurrentCooldownTime { get => currentCooldownTime; set => currentCooldownTime = value; }

        /// <summary>
        /// The minimum allowable cooldown time
        /// </summary>
        public float MinAllowableCooldownTime { get => minAllowableCooldownTime; set => minAllowableCooldownTime = value; }

        /// <summary>
        /// Animator reference
        /// </summary>
        public Animator HintAnimator { get => hintAnimator; set => hintAnimator = value; }

        /// <summary>
        /// Booster image reference
        /// </summary>
        public Image BoosterProgressImage { get => boosterProgressImage; set => boosterProgressImage = value; }

        /// <summary>
        /// Booster image reference
        /// </summary>
        public Image BoosterOnObject { get => boosterOnObject; set => boosterOnObject = value; }

        /// <summary>
        /// Hint window
        /// </summary>
        public GameObject HintWindow { get => hintWindow; set => hintWindow = value; }

        /// <summary>
        /// Hint object
        /// </summary>
        public GameObject HintObjectPrefab { get => hintObjectPrefab; set => hintObjectPrefab = value; }

        /// <summary>
        /// Hint object parent
        /// </summary>
        public GameObject HintObjectParent { get => hintObjectParent; set => hintObjectParent = value; }

        /// <summary>
        /// Position of creation
        /// </summary>
        public Vector3 CreatPosition { get => creatPosition; set => creatPosition = value; }


        /// <summary>
        /// MonoBehaviour function, trigger state update
        /// </summary>
        private void Update()
        {
            // Enabled means the hint is still recharging. Update only runs on an enabled
            // component, so this check follows the same state.
            if (this.enabled)
            {
                // When the remaining time reaches the floor, the hint becomes ready. The bar is
                // shown full, the ready animation plays, and the component disables itself, which
                // stops Update until Disable turns it back on.
                if (CurrentCooldownTime <= MinAllowableCooldownTime)
                {
                    BoosterProgressImage.fillAmount = 1F;
                    PlayAnimator("HintRec");
                    this.enabled = false;
                    AudioController.PlaySound(AudioKey.HintReady);

                    return;
                }

                // The fill grows from 0 to 1 as the remaining time falls. For example, a cooldown
                // of 10 with 2.5 left gives 1 - 2.5 / 10 = 0.75. CooldownTime must be non-zero.
                CurrentCooldownTime = CurrentCooldownTime - Time.deltaTime;
                BoosterProgressImage.fillAmount = 1F - CurrentCooldownTime / CooldownTime;
            }
        }

        /// <summary>
        /// Check script state
        /// </summary>
        public bool HintNotFull()
        {
            // True while recharging, meaning the hint cannot be used yet.
            return this.enabled;
        }

        /// <summary>
        /// Use
        /// </summary>
        public void Use()
        {
            // check
            if (this.enabled) return;

            //
            GameplayController.Instance.UseHint = true;
            // Stores this hint on the controller so later steps can reach the hint that is in use.
            GameplayController.Instance.CurrentHint = this;

            // The first type fires at once at an unfinished cell of the current colour. The second
            // only opens a window and leaves the flag set until Cancel or Disable.
            switch (Type)
            {
                case HintType.Type_1:

                    // collect unfinished cells of the current color
                    List<Cell> candidates = new List<Cell>();
                    for (int i = 0; i < GameplayController.Instance.LinesCount; i++)
                    {
                        for (int j = 0; j < GameplayController.Instance.ColomnsCount; j++)
                        {
                            if (GameplayController.Instance.Cells[i][j].MyColor == GameplayController.Instance.CurrentColor && !GameplayController.Instance.Cells[i][j].IsDone)
                            {
                                candidates.Add(GameplayController.Instance.Cells[i][j]);
                            }
                        }
                    }

                    // With every cell of the colour done there is nothing to solve: the hint stays ready.
                    if (candidates.Count == 0)
                    {
                        Cancel();
                        break;
                    }

                    // Integer Random.Range excludes the upper bound, so any candidate index from 0
                    // to Count - 1 can be picked.
                    CreateHintObject(candidates[Random.Range(0, candidates.Count)]);

                    // The cooldown starts as soon as the hint object is launched, not when it
                    // lands.
                    Disable();
                    break;

                case HintType.Type_2:

                    HintWindow.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Create animated object
        /// </summary>
        /// <param name="cell">The cell in which you need to call drawing function</param>
        public void CreateHintObject(Cell cell)
        {
            GameObject tempObject = Instantiate(HintObjectPrefab);
            tempObject.transform.SetParent(HintObjectParent.transform);
            // Resets the scale after parenting so the parent's scale does not change the object's
            // size.
            tempObject.transform.localScale = new Vector3(1F, 1F, 1F);
            tempObject.transform.localPosition = CreatPosition;

            // The target is the cell's world position, which HintObject uses in world space.
            tempObject.GetComponent<HintObject>().Initialize(cell.gameObject.transform.position, cell);
        }

        /// <summary>
        /// Cancel
        /// </summary>
        public void Cancel()
        {
            HintWindow.SetActive(false);
            // Clears the flag without starting the cooldown, so the hint stays ready.
            GameplayController.Instance.UseHint = false;
        }

        /// <summary>
        /// Disable animator
        /// </summary>
        public void DisableAnimator()
        {
            HintAnimator.enabled = false;
        }

        /// <summary>
        /// Play the animation corresponding to the name
        /// </summary>
        /// <param name="name"></param>
        public void PlayAnimator(string name)
        {
            HintAnimator.enabled = true;
            HintAnimator.Play(name);
        }

        /// <summary>
        /// Disable this script
        /// </summary>
        public void Disable()
        {
            // Despite its name, this starts the cooldown. Enabling the component lets Update count
            // the time down from the full value.
            CurrentCooldownTime = CooldownTime;
            PlayAnimator("HintUse");
            BoosterProgressImage.fillAmount = 0F;
            HintWindow.SetActive(false);
            // Setting this to true is what restarts the countdown in Update.
            this.enabled = true;
            GameplayController.Instance.UseHint = false;
        }

        /// <summary>
        /// Reduce cooldown time
        /// </summary>
        /// <param name="type">Hint type</param>
        public void ReduceCooldownTime(HintType type)
        {
            // Only a recharging hint of the matching type is affected. Setting the time to the
            // floor makes the next Update finish the cooldown.
            if (this.enabled == true && this.type == type)
            {
                CurrentCooldownTime = MinAllowableCooldownTime;
            }
        }
    }
}
