/*
 * Holds one dialog's settings and steps and walks through them. Initialize shows step 0, and
 * IncreaseStep and DecreaseStep move one step and show it through
 * DialogsController.Instance.ShowStep. The position lives only in currentStep, so Initialize must
 * run before the other two.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MelsaVo
{
    /// <summary>
    /// A dialog: its steps, where it plays and the event raised when it ends.
    /// </summary>
    [System.Serializable]
    public class DialogPage
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private string key;
        [SerializeField]
        private int world;
        [SerializeField]
        private int level;
        [SerializeField]
        private bool autoplay;
        [SerializeField]
        private LevelStates levelToAvailableState;
        [SerializeField]
        private UnityEvent endDialogEvent;
        [SerializeField]
        private List<DialogStep> steps;

        /// <summary>
        /// Not serialized; Initialize resets it, and it stays within 0..Steps.Count-1 as long as
        /// the list doesn't shrink.
        /// </summary>
        private int currentStep;

        public int Id { get => id; set => id = value; }
        public string Key { get => key; set => key = value; }
        public int World { get => world; set => world = value; }
        public int Level { get => level; set => level = value; }
        public bool Autoplay { get => autoplay; set => autoplay = value; }
        public LevelStates LevelToAvailableState { get => levelToAvailableState; set => levelToAvailableState = value; }
        public UnityEvent EndDialogEvent { get => endDialogEvent; set => endDialogEvent = value; }
        public List<DialogStep> Steps { get => steps; set => steps = value; }

        /// <summary>
        /// Shows the first step.
        /// </summary>
        public void Initialize()
        {
            currentStep = 0;
            // Needs at least one step, because an empty list throws here.
            DialogsController.Instance.ShowStep(Steps[currentStep]);
        }

        /// <summary>
        /// Shows the next step; false after the last.
        /// </summary>
        public bool IncreaseStep()
        {
            // With three steps at position 2, 3 >= 3 returns false and the position stays put, so
            // the caller can treat false as the end of the dialog.
            if (currentStep + 1 >= Steps.Count)
            {
                return false;
            }

            currentStep++;
            DialogsController.Instance.ShowStep(Steps[currentStep]);
            return true;
        }

        /// <summary>
        /// Shows the step before, if there is one.
        /// </summary>
        public void DecreaseStep()
        {
            // At step 0 nothing is shown again.
            if (currentStep > 0)
            {
                currentStep--;
                DialogsController.Instance.ShowStep(Steps[currentStep]);
            }
        }
    }
}
