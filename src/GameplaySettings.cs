/*
 * Ten plain integer counts that Unity serializes for the inspector; there is no logic and no range
 * check, so zero or negative values are kept as entered. The matching Game counts size the lists a
 * new player gets.
 */
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Counts of the game's content, set in the Loader scene and copied by Game.Initialize.
    /// </summary>
    [System.Serializable]
    public class GameplaySettings
    {
        /// <summary>
        /// A new player gets worlds with ids 1 up to this count; it and levelsInWorldCount must be
        /// at least 1, because CreatePlayer opens the first level of the first world.
        /// </summary>
        [SerializeField]
        private int worldsCount;
        [SerializeField]
        private int levelsCount;
        [SerializeField]
        private int levelsInWorldCount;
        [SerializeField]
        private int maximumStarsCount;
        [SerializeField]
        private int achievedObjectsCount;
        /// <summary>
        /// Number of horse-part groups; each one starts at -1, meaning no part chosen.
        /// </summary>
        [SerializeField]
        private int horsePartStateCount;
        [SerializeField]
        private int tutorialPagesCount;
        [SerializeField]
        private int comicsCount;
        [SerializeField]
        private int dialogsCount;
        [SerializeField]
        private int minigameCount;

        public int WorldsCount { get => worldsCount; set => worldsCount = value; }
        public int LevelsCount { get => levelsCount; set => levelsCount = value; }
        public int LevelsInWorldCount { get => levelsInWorldCount; set => levelsInWorldCount = value; }
        public int MaximumStarsCount { get => maximumStarsCount; set => maximumStarsCount = value; }
        public int AchievedObjectsCount { get => achievedObjectsCount; set => achievedObjectsCount = value; }
        public int HorsePartStateCount { get => horsePartStateCount; set => horsePartStateCount = value; }
        public int TutorialPagesCount { get => tutorialPagesCount; set => tutorialPagesCount = value; }
        public int ComicsCount { get => comicsCount; set => comicsCount = value; }
        public int DialogsCount { get => dialogsCount; set => dialogsCount = value; }
        public int MinigameCount { get => minigameCount; set => minigameCount = value; }
    }
}
