/*
 * Fills one level tile from the selected world's saved data: MapController.SelectWorld calls
 * Initialize on every tile, which picks the LevelData with this tile's Id, activates the locked,
 * open or starred state object, and loads the preview sprite and localized name. RequestLoadLevel
 * hands the tile back to MapController only when the level is open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MelsaVo
{
    public class MapLevel : MonoBehaviour
    {
        #region > Variables > public
        [SerializeField, Space]
        private int id;
        public int Id { get { return id; } set { id = value; } }

        [SerializeField, Space]
        private LevelData data;
        public LevelData Data { get { return data; } set { data = value; } }

        [SerializeField, Space]
        private List<GameObject> statesObjects;
        public List<GameObject> StatesObjects { get { return statesObjects; } set { statesObjects = value; } }

        [SerializeField, Space]
        private List<GameObject> starsObjects;
        public List<GameObject> StarsObjects { get { return starsObjects; } set { starsObjects = value; } }

        [SerializeField, Space]
        private Image levelImage;
        public Image LevelImage { get { return levelImage; } set { levelImage = value; } }

        [SerializeField, Space]
        private TMP_Text levelNameText;
        public TMP_Text LevelNameText { get { return levelNameText; } set { levelNameText = value; } }
        #endregion

        #region > Methods
        /// <summary>
        /// When no entry matches Id, Data keeps its previous value.
        /// </summary>
        public void Initialize(WorldData worldData)
        {
            for (int i = 0; i < worldData.LevelsData.Count; ++i)
            {
                if (worldData.LevelsData[i].Id == Id)
                {
                    Data = worldData.LevelsData[i];
                    break;
                }
            }

            // Stars are hidden first so a tile reused from another world shows only this level's
            // count.
            for (int i = 0; i < StarsObjects.Count; ++i)
            {
                StarsObjects[i].SetActive(false);
            }

            // StatesObjects entries are 0 locked, 1 open without stars, 2 completed with stars;
            // one is active at a time.
            if (Data.IsOpen)
            {
                if (Data.StarsCount > 0)
                {
                    StatesObjects[0].SetActive(false);
                    StatesObjects[1].SetActive(false);
                    StatesObjects[2].SetActive(true);

                    for (int i = 0; i < Data.StarsCount; ++i)
                    {
                        StarsObjects[i].SetActive(true);
                    }
                }
                else
                {
                    StatesObjects[0].SetActive(false);
                    StatesObjects[1].SetActive(true);
                    StatesObjects[2].SetActive(false);

                    // An open level without stars is also marked available.
                    Data.IsAvailable = true;
                }
            }
            else
            {
                StatesObjects[0].SetActive(true);
                StatesObjects[1].SetActive(false);
                StatesObjects[2].SetActive(false);
            }

            // Both ids are embedded: world 2, level 5 loads "Level Preview/World 2/Level 5" and
            // the text key "world_2_level_5".
            LevelImage.sprite = Resources.Load<Sprite>("Level Preview/World " + worldData.Id + "/Level " + Id);
            LevelNameText.text = Localizator.GetText("world_" + worldData.Id + "_level_" + Id);

            DialogsController.Instance.Initialize();
        }

        public void RequestLoadLevel()
        {
            if (Data.IsOpen)
                MapController.Instance.LoadLevel(this);
        }
        #endregion
    }
}
