/*
 * Plain serialized fields with public get/set and no logic; PlayerController fills, reads and
 * saves them as JSON keyed by field name. The list fields start empty through their initializers,
 * so a new PlayerData can be filled with Add.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// The player's saved progress.
    /// </summary>
    [System.Serializable]
    public class PlayerData
    {
        /// <summary>
        /// 1-based ids of the world and level being played, matched against WorldData.Id and
        /// LevelData.Id; a new player starts at 1 and 1.
        /// </summary>
        [SerializeField]
        private int currentWorld;
        [SerializeField]
        private int currentLevel;
        /// <summary>
        /// PlayerController's currency methods add and subtract with no bound, so this can drop
        /// below zero.
        /// </summary>
        [SerializeField]
        private int currencyQuantity;
        /// <summary>
        /// Coins still to collect on the level being played; 0 means not started.
        /// </summary>
        [SerializeField]
        private int numberСoinsToСollect;
        [SerializeField]
        private List<WorldData> worldsData = new List<WorldData>();
        /// <summary>
        /// Each AchievedObject list is looked up by its Id and holds ids 1 to its Game count in a
        /// new player.
        /// </summary>
        [SerializeField]
        private List<AchievedObject> achievedObjectsStates = new List<AchievedObject>();
        /// <summary>
        /// One entry per level numbered across all worlds, with ids 1 to Game.LevelsCount; the
        /// per-world LevelData ids restart at 1 in each world instead.
        /// </summary>
        [SerializeField]
        private List<AchievedObject> levelsCoinsStates = new List<AchievedObject>();
        [SerializeField]
        private List<AchievedObject> minigamesCoinsStates = new List<AchievedObject>();
        [SerializeField]
        private List<AchievedObject> dialogsStates = new List<AchievedObject>();
        [SerializeField]
        private List<AchievedObject> tutorialPagesStates = new List<AchievedObject>();
        /// <summary>
        /// The chosen part of each horse-part group, -1 for none.
        /// </summary>
        [SerializeField]
        private List<int> horsePartStates = new List<int>();

        public int CurrentWorld { get => currentWorld; set => currentWorld = value; }
        public int CurrentLevel { get => currentLevel; set => currentLevel = value; }
        public int CurrencyQuantity { get => currencyQuantity; set => currencyQuantity = value; }
        public int NumberСoinsToСollect { get => numberСoinsToСollect; set => numberСoinsToСollect = value; }
        public List<WorldData> WorldsData { get => worldsData; set => worldsData = value; }
        public List<AchievedObject> AchievedObjectsStates { get => achievedObjectsStates; set => achievedObjectsStates = value; }
        public List<AchievedObject> LevelsCoinsStates { get => levelsCoinsStates; set => levelsCoinsStates = value; }
        public List<AchievedObject> MinigamesCoinsStates { get => minigamesCoinsStates; set => minigamesCoinsStates = value; }
        public List<AchievedObject> DialogsStates { get => dialogsStates; set => dialogsStates = value; }
        public List<AchievedObject> TutorialPagesStates { get => tutorialPagesStates; set => tutorialPagesStates = value; }
        public List<int> HorsePartStates { get => horsePartStates; set => horsePartStates = value; }
    }
}
