using System.Collections;
using System.IO;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Cheats in Map scene
    /// </summary>
    public class Cheats : MonoBehaviour
    {
        /// <summary>
        /// Number levels
        /// </summary>
        [SerializeField]
        private int numberLevels;

        /// <summary>
        /// Cheats help text
        /// </summary>
        [SerializeField, TextArea(10, 4)]
        private string cheatsHelpText;

        /// <summary>
        /// GUIStyle to show help
        /// </summary>
        [SerializeField]
        private GUIStyle textStyle;



        /// <summary>
        /// Number levels
        /// </summary>
        public int NumberLevels { get => numberLevels; set => numberLevels = value; }

        /// <summary>
        /// Cheats help text
        /// </summary>
        public string CheatsHelpText { get => cheatsHelpText; set => cheatsHelpText = value; }


        /// <summary>
        /// GUIStyle to show help
        /// </summary>
        public GUIStyle TextStyle { get => textStyle; set => textStyle = value; }



        /// <summary>
        /// MonoBehaviour function, called when script is loaded
        /// </summary>
        private void Awake()
        {
            // check root file
            if (File.Exists(Application.dataPath + "/Cheats"))
            {
                // keep
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // destroy
                Debug.Log("Step 1, path = " + Application.dataPath + "/Cheats");
                // Cheats stay only when a file named Cheats exists in the data folder. In that
                // case the object survives scene loads through DontDestroyOnLoad.
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// MonoBehaviour function, trigger some state
        /// </summary>
        private void Update()
        {
            // Map cheats change the saved data and then reload the scene so the map redraws.
            if (ScenesController.GetActiveSceneName() == Scenes.Map)
            {
                // check: open last open level
                if (Input.GetKeyDown(KeyCode.Keypad0))
                {
                    OpenTheLastOpenLevel();
                    ScenesController.LoadScene(ScenesController.GetActiveSceneName());
                }
                // check: open all levels
                else if (Input.GetKeyDown(KeyCode.Keypad1))
                {
                    OpenAllLevels();
                    ScenesController.LoadScene(ScenesController.GetActiveSceneName());
                }
                // check: add money
                else if (Input.GetKeyDown(KeyCode.Keypad2))
                {
                    AddMoney();
                    ScenesController.LoadScene(ScenesController.GetActiveSceneName());
                }
                // check: open specified number levels
                else if (Input.GetKeyDown(KeyCode.Keypad5))
                {
                    // The object survives the reload, so the coroutine keeps opening one level
                    // every 0.1 seconds of real time after the reload starts. It then
                    // re-initialises the map.
                    StartCoroutine(OpenSpecifiedNumberLevels());
                    ScenesController.LoadScene(ScenesController.GetActiveSceneName());
                }
                // check: delete current profile
                else if (Input.GetKeyDown(KeyCode.Keypad9))
                {
                    DeleteCurrentProfile();
                    ScenesController.LoadScene(Scenes.Title);
                }
            }
            else if (ScenesController.GetActiveSceneName() == Scenes.Gameplay)
            {
                // check: pass current level
                if (Input.GetKeyDown(KeyCode.Keypad0))
                {
                    PassCurrentLevel();
                }
                // check: add money
                if (Input.GetKeyDown(KeyCode.Keypad2))
                {
                    AddMoney();
                }
                // check: delete current profile
                else if (Input.GetKeyDown(KeyCode.Keypad9))
                {
                    DeleteCurrentProfile();
                    ScenesController.LoadScene(Scenes.Title);
                }
            }
        }

        /// <summary>
        /// Opens the specified number of levels
        /// </summary>
        /// <returns>Cortoutine</returns>
        private IEnumerator OpenSpecifiedNumberLevels()
        {
            for (int i = 0; i < NumberLevels; i++)
            {
                OpenTheLastOpenLevel();
                yield return new WaitForSecondsRealtime(0.1F);
            }

            MapController.Instance.Initialize(false);
        }

        /// <summary>
        /// Open next level relatively to the last open level
        /// </summary>
        private void OpenTheLastOpenLevel()
        {
            PlayerController.Instance.CurrentPlayerData.CurrentWorld = PlayerController.Instance.GetMaxOpenWorld().Id;
            PlayerController.Instance.CurrentPlayerData.CurrentLevel = PlayerController.Instance.GetMaxOpenLevel().Id;
            // Marks the current level as passed with the value 3 before asking for the next level.
            PlayerController.Instance.SetLevelState(PlayerController.Instance.CurrentPlayerData.CurrentWorld, PlayerController.Instance.CurrentPlayerData.CurrentLevel, true, 3);
            PlayerController.Instance.RequestOpenNextLevel();
        }

        /// <summary>
        /// Open all levels
        /// </summary>
        private void OpenAllLevels()
        {
            for (int i = 0; i < PlayerController.Instance.CurrentPlayerData.WorldsData.Count; i++)
            {
                PlayerController.Instance.CurrentPlayerData.WorldsData[i].IsOpen = true;

                for (int j = 0; j < PlayerController.Instance.CurrentPlayerData.WorldsData[i].LevelsData.Count; j++)
                {
                    // Level ids are 1-based, so index j maps to id j + 1.
                    PlayerController.Instance.CurrentPlayerData.WorldsData[i].SetLevelData(j + 1, true, 3);
                }
            }

            PlayerController.Instance.CurrentPlayerData.CurrentWorld = PlayerController.Instance.GetMaxOpenWorld().Id;
            PlayerController.Instance.CurrentPlayerData.CurrentLevel = PlayerController.Instance.GetMaxOpenLevel().Id;
            PlayerController.Instance.SaveData();
        }

        /// <summary>
        /// Pass the current level
        /// </summary>
        private void PassCurrentLevel()
        {
            if (GameplayController.Instance != null)
            {
                try
                {
                    // Exceptions from passing the level are swallowed.
                    GameplayController.Instance.PassLevel();
                }
                catch
                {
                    
                }
            }
        }

        /// <summary>
        /// Add money
        /// </summary>
        private void AddMoney()
        {
            PlayerController.Instance.AddCurrency(5000);
        }

        /// <summary>
        /// Delete current profile
        /// </summary>
        private void DeleteCurrentProfile()
        {
            PlayerController.Instance.DeletePlayer();
        }

        /// <summary>
        /// MonoBehaviour function, events via GUI
        /// </summary>
        private void OnGUI()
        {
            // The help text is shown only while F1 is held.
            if (Input.GetKey(KeyCode.F1))
            {
                GUI.Label(new Rect(10, 10, 400, 500), CheatsHelpText, TextStyle);
            }
        }
    }
}
