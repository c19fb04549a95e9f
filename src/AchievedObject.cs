/*
 * Serializable pair of an integer id and an achieved flag, kept in private fields that Unity
 * serializes and exposed through properties.
 */
using UnityEngine;

namespace MelsaVo
{
    [System.Serializable]
    public class AchievedObject
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private bool achieved;

        public int Id { get => id; set => id = value; }
        public bool Achieved { get => achieved; set => achieved = value; }

        /// <summary>
        /// The empty constructor leaves id at 0 and achieved false.
        /// </summary>
        public AchievedObject() { }
        public AchievedObject(int id, bool achieved)
        {
            Id = id;
            Achieved = achieved;
        }
    }
}
