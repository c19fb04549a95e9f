using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Plays the level's colour-complete and level-complete animations and picks combo captions.
    /// </summary>
    public class GameplayAnimationController : MonoBehaviour
    {
        private static GameplayAnimationController instance;

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private int captionsCount;

        public static GameplayAnimationController Instance { get { return instance; } set { instance = value; } }

        public Animator Animator { get { return animator; } set { animator = value; } }

        /// <summary>
        /// Number of combo captions game_animation_N_txt.
        /// </summary>
        public int CaptionsCount { get { return captionsCount; } set { captionsCount = value; } }

        private void Awake()
        {
            Instance = this;
        }

        public void ColorCompliteAnimation()
        {
            Animator.Play("ColorCompliteAnimation");
        }

        public void LevelCompleteAnimation()
        {
            Animator.Play("LevelCompleteAnimation");
        }

        /// <summary>
        /// The N of a combo caption, from 1 to CaptionsCount.
        /// </summary>
        public int GetRandom()
        {
            return Random.Range(1, CaptionsCount + 1);
        }
    }
}
