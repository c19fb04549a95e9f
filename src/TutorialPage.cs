using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MelsaVo
{
    /// <summary>
    /// A tutorial page of one level: its steps, each an event run when the step begins.
    /// </summary>
    [System.Serializable]
    public class TutorialPage
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private int world;
        [SerializeField]
        private int level;
        [SerializeField]
        private List<UnityEvent> steps;

        private int currentStep;

        public int Id { get => id; set => id = value; }
        public int World { get => world; set => world = value; }
        public int Level { get => level; set => level = value; }
        public List<UnityEvent> Steps { get => steps; set => steps = value; }

        /// <summary>
        /// Begins the first step.
        /// </summary>
        public void Initialize()
        {
            currentStep = 0;
            Steps[currentStep].Invoke();
        }

        /// <summary>
        /// Begins the next step; after the last, marks the page achieved and ends it.
        /// </summary>
        public void NextStep()
        {
            currentStep++;

            if (currentStep < Steps.Count)
            {
                Steps[currentStep].Invoke();
                return;
            }

            PlayerController.Instance.SetTutorialPageState(Id, true);
            TutorialController.Instance.CurrentPage = null;
        }
    }
}
