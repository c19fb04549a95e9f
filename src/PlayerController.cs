/*
 * Keeps one PlayerData in memory and mirrors it to PlayerData.json under
 * Application.persistentDataPath with DataContractJsonSerializer. LoadData reads that file, or
 * when it is absent CreatePlayer builds worlds, levels and state lists from the Game counts, so
 * those counts must be set first. Worlds, levels and most state lists are looked up by 1-based Id,
 * while horse-part states are indexed by position from 0. Each setter rewrites the whole file
 * right after changing memory, so the file matches memory after each of them.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Loads, changes and saves the player's data. Kept across scenes; every change is saved.
    /// </summary>
    public class PlayerController : MonoBehaviour
    {
        private static PlayerController instance;

        [SerializeField]
        private PlayerData currentPlayerData;

        public static PlayerController Instance { get { return instance; } set { instance = value; } }

        public PlayerData CurrentPlayerData { get { return currentPlayerData; } set { currentPlayerData = value; } }

        private static string SavePath { get { return Application.persistentDataPath + "/PlayerData.json"; } }

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Loads the save, or makes a new player from the Game counts when there is none.
        /// </summary>
        public void LoadData()
        {
            if (File.Exists(SavePath))
            {
                using (FileStream stream = File.OpenRead(SavePath))
                {
                    // A corrupt or unreadable file makes ReadObject throw; nothing here catches
                    // it, so LoadData fails rather than starting a new player.
                    CurrentPlayerData = (PlayerData)new DataContractJsonSerializer(typeof(PlayerData)).ReadObject(stream);
                }
            }
            else
            {
                CreatePlayer();
            }
        }

        public void SaveData()
        {
            // CreateDirectory does nothing when the folder exists; it makes sure File.Create,
            // which truncates any old file, has a folder to write into.
            Directory.CreateDirectory(Application.persistentDataPath);

            using (FileStream stream = File.Create(SavePath))
            {
                new DataContractJsonSerializer(typeof(PlayerData)).WriteObject(stream, CurrentPlayerData);
            }
        }

        /// <summary>
        /// Removes the save and starts a new player.
        /// </summary>
        public void DeletePlayer()
        {
            File.Delete(SavePath);
            CreatePlayer();
        }

        private void CreatePlayer()
        {
            CurrentPlayerData = new PlayerData();
            CurrentPlayerData.CurrentWorld = 1;
            CurrentPlayerData.CurrentLevel = 1;

            // Ids start at 1; with 2 worlds of 3 levels this builds worlds 1 and 2, each with
            // levels 1 to 3, all closed and unpassed.
            for (int i = 1; i <= Game.WorldsCount; i++)
            {
                WorldData world = new WorldData();
                world.Id = i;

                for (int j = 1; j <= Game.LevelsInWorldCount; j++)
                {
                    LevelData level = new LevelData();
                    level.Id = j;
                    world.LevelsData.Add(level);
                }

                CurrentPlayerData.WorldsData.Add(world);
            }

            // Only world 1 and its level 1 start open; the other flags stay false.
            CurrentPlayerData.WorldsData[0].IsOpen = true;
            CurrentPlayerData.WorldsData[0].LevelsData[0].IsOpen = true;

            CurrentPlayerData.AchievedObjectsStates = CreateStates(Game.AchievedObjectsCount);
            CurrentPlayerData.LevelsCoinsStates = CreateStates(Game.LevelsCount);
            CurrentPlayerData.MinigamesCoinsStates = CreateStates(Game.MinigameCount);
            CurrentPlayerData.DialogsStates = CreateStates(Game.DialogsCount);
            CurrentPlayerData.TutorialPagesStates = CreateStates(Game.TutorialPagesCount);

            // Unlike the lists above these have no Id; the group number is the 0-based index.
            for (int i = 0; i < Game.HorsePartStateCount; i++)
            {
                CurrentPlayerData.HorsePartStates.Add(-1);
            }

            SaveData();
        }

        private static List<AchievedObject> CreateStates(int count)
        {
            // Ids run 1 to count, all unachieved; a count of 0 or less gives an empty list, and
            // any later Find on it returns null.
            List<AchievedObject> states = new List<AchievedObject>();

            for (int i = 1; i <= count; i++)
            {
                states.Add(new AchievedObject(i, false));
            }

            return states;
        }

        public void AddCurrency(int value)
        {
            CurrentPlayerData.CurrencyQuantity += value;
            SaveData();
        }

        public void RemoveCurrency(int value)
        {
            // There is no lower bound, so the balance goes negative when value exceeds it.
            CurrentPlayerData.CurrencyQuantity -= value;
            SaveData();
        }

        /// <summary>
        /// The last open world.
        /// </summary>
        public WorldData GetMaxOpenWorld()
        {
            // FindLast returns null when no world is open; a player made by CreatePlayer has world
            // 1 open.
            return CurrentPlayerData.WorldsData.FindLast(x => x.IsOpen);
        }

        /// <summary>
        /// The last open level of the last open world.
        /// </summary>
        public LevelData GetMaxOpenLevel()
        {
            // Throws if no world is open, since GetMaxOpenWorld then returns null.
            return GetMaxOpenWorld().LevelsData.FindLast(x => x.IsOpen);
        }

        /// <summary>
        /// The last passed level of the last open world, or a level with Id 0 when none is passed.
        /// </summary>
        public LevelData GetMaxCompleteLevel()
        {
            // The ?? fallback is a fresh LevelData: Id 0, not open, not passed, 0 stars; it is not
            // added to any world.
            return GetMaxOpenWorld().LevelsData.FindLast(x => x.IsPassed) ?? new LevelData();
        }

        public LevelData GetLevelState(int world, int level)
        {
            // An unknown world throws a NullReferenceException; an unknown level returns null.
            return GetWorld(world).LevelsData.Find(x => x.Id == level);
        }

        public void SetLevelState(int world, int level, bool passed, int stars)
        {
            GetWorld(world).SetLevelData(level, passed, stars);
            SaveData();
        }

        /// <summary>
        /// Opens the level after the current one; after a world's last level, the next world and
        /// its first level.
        /// </summary>
        public void RequestOpenNextLevel()
        {
            // Works from CurrentWorld and CurrentLevel, not from the furthest open level, and does
            // not change them. Example with 10 levels per world: at world 1 level 4 it opens level
            // 5; at world 1 level 10 no level 11 exists, so it opens world 2 and its level 1.
            WorldData world = GetWorld(CurrentPlayerData.CurrentWorld);
            LevelData next = world.LevelsData.Find(x => x.Id == CurrentPlayerData.CurrentLevel + 1);

            if (next == null)
            {
                world = GetWorld(CurrentPlayerData.CurrentWorld + 1);
                // In the last world GetWorld returns null; ?. keeps next null, so nothing is
                // opened or saved.
                next = world?.LevelsData.Find(x => x.Id == 1);
            }

            if (next != null)
            {
                world.IsOpen = true;
                next.IsOpen = true;
                SaveData();
            }
        }

        private WorldData GetWorld(int id)
        {
            return CurrentPlayerData.WorldsData.Find(x => x.Id == id);
        }

        public AchievedObject GetAchievedObjectState(int id)
        {
            return CurrentPlayerData.AchievedObjectsStates.Find(x => x.Id == id);
        }

        public void SetAchievedObjectState(int id, bool value)
        {
            SetState(CurrentPlayerData.AchievedObjectsStates, id, value);
        }

        /// <summary>
        /// Coins state of a level by its number over all worlds.
        /// </summary>
        public AchievedObject GetAchievedCoinsState(int id)
        {
            return CurrentPlayerData.LevelsCoinsStates.Find(x => x.Id == id);
        }

        public void SetAchievedCoinState(int id, bool value)
        {
            SetState(CurrentPlayerData.LevelsCoinsStates, id, value);
        }

        public AchievedObject GetAchievedMICoinsState(int id)
        {
            return CurrentPlayerData.MinigamesCoinsStates.Find(x => x.Id == id);
        }

        public void SetAchievedMICoinsState(int id, bool value)
        {
            SetState(CurrentPlayerData.MinigamesCoinsStates, id, value);
        }

        public AchievedObject GetDialogsShowedStateWithId(int id)
        {
            return CurrentPlayerData.DialogsStates.Find(x => x.Id == id);
        }

        public void SetDialogsShowedStateWithId(int id, bool value)
        {
            SetState(CurrentPlayerData.DialogsStates, id, value);
        }

        public AchievedObject GetTutorialPageState(int id)
        {
            return CurrentPlayerData.TutorialPagesStates.Find(x => x.Id == id);
        }

        public void SetTutorialPageState(int id, bool value)
        {
            SetState(CurrentPlayerData.TutorialPagesStates, id, value);
        }

        private void SetState(List<AchievedObject> states, int id, bool value)
        {
            // An id with no entry makes Find return null and throws before anything is saved.
            states.Find(x => x.Id == id).Achieved = value;
            SaveData();
        }

        /// <summary>
        /// The chosen part of a horse-part group, -1 for none.
        /// </summary>
        public int GetHorsePartState(int group)
        {
            // Indexed by position, so group must be 0 to HorsePartStateCount - 1, or the list
            // throws ArgumentOutOfRangeException.
            return CurrentPlayerData.HorsePartStates[group];
        }

        public void SetHorsePartState(int group, int part)
        {
            CurrentPlayerData.HorsePartStates[group] = part;
            SaveData();
        }

        /// <summary>
        /// The 1-based background of the picture chosen for the minigame.
        /// </summary>
        public int GetCurrentBack()
        {
            // Read from Game, not PlayerData, so this value is not saved with the player.
            return Game.CurrentBackSelect;
        }
    }
}
