/*
 * Plain serialized fields with no logic; PlayerController saves them as JSON whose keys are the
 * field names, so renaming a field drops its saved value.
 */
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Saved state of one level.
    /// </summary>
    [System.Serializable]
    public class LevelData
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private bool isOpen;
        [SerializeField]
        private bool isAvailable;
        [SerializeField]
        private bool isPassed;
        /// <summary>
        /// WorldData.SetLevelData keeps the higher of the stored and new count, so a worse replay
        /// does not lower it.
        /// </summary>
        [SerializeField]
        private int starsCount;

        public int Id { get => id; set => id = value; }
        public bool IsOpen { get => isOpen; set => isOpen = value; }
        public bool IsAvailable { get => isAvailable; set => isAvailable = value; }
        public bool IsPassed { get => isPassed; set => isPassed = value; }
        public int StarsCount { get => starsCount; set => starsCount = value; }
    }
}
