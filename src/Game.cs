/*
 * Holds game-wide settings in static properties, such as platform, language, level and world
 * counts, and the AnyWindowActive and PauseWindow flags. The static Initialize loads the Game.xml
 * config from the data folder, a sibling Data folder or the bundled Resources asset. It takes
 * platform and language from the root element's attributes, copies the counts from a
 * GameplaySettings asset, and then sets LoaderController.Instance.GameReady. The instance
 * Initialize calls it with the Inspector-assigned settings and keeps this object across scene
 * loads. Losing application focus creates a pause window from Resources when none exists.
 */
using UnityEngine;
using System.Xml;
using System.Xml.XPath;
using System;
using System.IO;

namespace MelsaVo
{
    public class Game : MonoBehaviour
    {
        // Public Variables

        [Header("Gameplay Settings")]
        [SerializeField]
        private GameplaySettings currentGameplaySettings;

        // Static Variables

        [Header("Platform Settings")]
        private static string platform = "windows";
        /// <summary>
        /// The default until Initialize reads the config, which sets a short code such as "ru" or
        /// "en".
        /// </summary>
        private static string language = "en";

        /// <summary>
        /// These counts are copied from the GameplaySettings asset in Initialize and can then be
        /// read from anywhere as static values.
        /// </summary>
        private static int worldsCount;
        private static int levelsCount;
        private static int levelsInWorldCount;
        private static int maximumStarsCount;
        private static int achievedObjectsCount;
        private static int horsePartStateCount;
        private static int tutorialPagesCount;
        private static int comicsCount;

        [Header("Other")]
        private static bool anyWindowActive = false;
        /// <summary>
        /// Set in OnApplicationFocus. While it is non-null, no second pause window is created.
        /// </summary>
        private static GameObject pauseWindow;

        private static int currentBackSelect;
        private static bool openMinigamesSelect;
        private static bool openGameplaySelect;
        private static int dialogsCount;
        private static int minigameCount;

        /// <summary>
        /// The public field behind MinigameCoinsAvailable. The field and the property read and
        /// write the same value.
        /// </summary>
        public static bool minigameCoinsAvailable = false;

        // Platform Accessors

        public static string Platform { get { return platform; } set { platform = value; } }
        public static string Language { get { return language; } set { language = value; } }

        /// <summary>
        /// Текущие настройки геймплея.
        /// </summary>
        public GameplaySettings CurrentGameplaySettings { get { return currentGameplaySettings; } set { currentGameplaySettings = value; } }

        // Static Variables Accessors

        /// <summary>
        /// Количество миров.
        /// </summary>
        public static int WorldsCount { get { return worldsCount; } set { worldsCount = value; } }

        /// <summary>
        /// Количество уровней. Используется только для показа информации.
        /// </summary>
        public static int LevelsCount { get { return levelsCount; } set { levelsCount = value; } }

        /// <summary>
        /// Количество уровней в мире.
        /// </summary>
        public static int LevelsInWorldCount { get { return levelsInWorldCount; } set { levelsInWorldCount = value; } }

        /// <summary>
        /// Максимальное количество звёзд на уровне.
        /// </summary>
        public static int MaximumStarsCount { get { return maximumStarsCount; } set { maximumStarsCount = value; } }

        /// <summary>
        /// Количество достижений. Используется только для показа информации.
        /// </summary>
        public static int AchievedObjectsCount { get { return achievedObjectsCount; } set { achievedObjectsCount = value; } }

        /// <summary>
        /// Количество состояний деталей скакуна. Используется только для показа информации.
        /// </summary>
        public static int HorsePartStateCount { get { return horsePartStateCount; } set { horsePartStateCount = value; } }

        /// <summary>
        /// Количество страниц обучения. Используется только для показа информации.
        /// </summary>
        public static int TutorialPagesCount { get { return tutorialPagesCount; } set { tutorialPagesCount = value; } }

        /// <summary>
        /// Количество комиксов. Используется только для показа информации.
        /// </summary>
        public static int ComicsCount { get { return comicsCount; } set { comicsCount = value; } }
        
        /// <summary>
        /// Открыто ли какое либо окно.
        /// </summary>
        public static bool AnyWindowActive { get { return anyWindowActive; } set { anyWindowActive = value; } }

        /// <summary>
        /// Окно паузы.
        /// </summary>
        public static GameObject PauseWindow { get { return pauseWindow; } set { pauseWindow = value; } }

        /// <summary>
        /// Устанавливает сцену при нажатии кнопки "Назад"
        /// </summary>
        public static int CurrentBackSelect { get { return currentBackSelect; } set { currentBackSelect = value; } }

        /// <summary>
        /// Устанавливает страницу в сцене Minigames.
        /// </summary>
        public static bool OpenMinigamesSelect { get { return openMinigamesSelect; } set { openMinigamesSelect = value; } }

        /// <summary>
        /// Устанавливает страницу в сцене Gameplay.
        /// </summary>
        public static bool OpenGameplaySelect { get { return openGameplaySelect; } set { openGameplaySelect = value; } }

        /// <summary>
        /// Number of dialogs
        /// </summary>
        public static int DialogsCount { get { return dialogsCount; } set { dialogsCount = value; } }

        /// <summary>
        /// Number of minigames 
        /// </summary>
        public static int MinigameCount { get { return minigameCount; } set { minigameCount = value; } }

        public static bool MinigameCoinsAvailable { get { return minigameCoinsAvailable; } set { minigameCoinsAvailable = value; } }

        // Functions

        public void Initialize()
        {
            // Runs the static setup with this object's serialized settings before marking the
            // object to survive scene loads.
            Initialize(CurrentGameplaySettings);

            DontDestroyOnLoad(gameObject);
        }

        private void OnApplicationFocus(bool value)
        {
            // Unity calls this when the application gains or loses focus. On loss, a "Pause
            // Window" prefab is instantiated from Resources unless one is already set.
            if (value == false && PauseWindow == null)
            {
                PauseWindow = Instantiate(Resources.Load("Pause Window")) as GameObject;
            }
        }

        /// <summary>
        /// Инициализация платформы.
        /// </summary>
        /// 
        /// <param name="settings">
        /// Настройки геймплея.
        /// </param>
        public static void Initialize(GameplaySettings settings)
        {
            XmlDocument doc = new XmlDocument();
            // A null XmlResolver stops the loader from fetching external DTDs or entities that the
            // file refers to.
            doc.XmlResolver = null;
            // The data-folder path is the default. The second path, one level above, is used only
            // when the first file is missing and the second file exists.
            string path = Application.dataPath + "/Resources/Game.xml";

            // Чтение настроек с файла.

            if (File.Exists(Application.dataPath + "/Resources/Game.xml"))
            {
                path = Application.dataPath + "/Resources/Game.xml";
            }
            else if (File.Exists(Application.dataPath + "/../Data/Resources/Game.xml"))
            {
                path = Application.dataPath + "/../Data/Resources/Game.xml";
            }

            // If the chosen file is missing or fails to load or parse, the catch reads the bundled
            // "Game" text asset from Resources instead.
            try
            {
                doc.Load(path);
            }
            catch
            {
                TextAsset textAsset = (TextAsset)Resources.Load("Game");

                doc.LoadXml(textAsset.text);
            }

            // The root element is the config element, whatever declaration or comment comes first.
            XmlElement configNode = doc.DocumentElement;
            
            Platform = configNode.GetAttribute("platform");

            // autoLocalization must parse as a boolean. When it is absent or is neither "true" nor
            // "false", Convert.ToBoolean throws, and the catch falls back to the language
            // attribute, just as when it is false.
            try
            {
                if (Convert.ToBoolean(configNode.GetAttribute("autoLocalization")))
                {
                    // The system language maps to a short code. Any language not listed, such as
                    // Japanese, gets "en".
                    if (Application.systemLanguage == SystemLanguage.Russian)
                        Language = "ru";
                    else if (Application.systemLanguage == SystemLanguage.German)
                        Language = "de";
                    else if (Application.systemLanguage == SystemLanguage.Czech)
                        Language = "cz";
                    else if (Application.systemLanguage == SystemLanguage.French)
                        Language = "fr";
                    else if (Application.systemLanguage == SystemLanguage.Spanish)
                        Language = "sp";
                    else if (Application.systemLanguage == SystemLanguage.Italian)
                        Language = "it";
                    else if (Application.systemLanguage == SystemLanguage.Dutch)
                        Language = "du";
                    else if (Application.systemLanguage == SystemLanguage.Portuguese)
                        Language = "br";
                    else
                        Language = "en";
                }
                else
                {
                    // Used as read, with no check against the codes chosen above.
                    Language = configNode.GetAttribute("language");
                }
            }
            catch
            {
                Language = configNode.GetAttribute("language");
            }

            // Copied after the language is chosen. A null settings object throws here, and
            // GameReady is then never set.
            WorldsCount = settings.WorldsCount;
            LevelsCount = settings.LevelsCount;
            LevelsInWorldCount = settings.LevelsInWorldCount;
            MaximumStarsCount = settings.MaximumStarsCount;
            AchievedObjectsCount = settings.AchievedObjectsCount;
            HorsePartStateCount = settings.HorsePartStateCount;
            TutorialPagesCount = settings.TutorialPagesCount;
            ComicsCount = settings.ComicsCount;
            DialogsCount = settings.DialogsCount;
            MinigameCount = settings.MinigameCount;

            // Set last, so the loader sees the flag only after platform, language and every count
            // are in place.
            LoaderController.Instance.GameReady = true;
        }
    }
}
