using System.Collections.Generic;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Saved state of one world and its levels.
    /// </summary>
    [System.Serializable]
    public class WorldData
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private bool isOpen;
        [SerializeField]
        private List<LevelData> levelsData = new List<LevelData>();

        public int Id { get => id; set => id = value; }
        public bool IsOpen { get => isOpen; set => isOpen = value; }
        public List<LevelData> LevelsData { get => levelsData; set => levelsData = value; }

        /// <summary>
        /// Opens the level and sets whether it is passed; the higher star count is kept.
        /// </summary>
        public void SetLevelData(int id, bool passed, int stars)
        {
            LevelData level = LevelsData.Find(x => x.Id == id);

            level.IsOpen = true;
            level.IsPassed = passed;
            level.StarsCount = Mathf.Max(level.StarsCount, stars);
        }
    }
}
