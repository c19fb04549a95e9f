/*
 * Moves a sprite object from its current local position to a target over a set time while blending
 * its scale, and in one overload its sprite size, then runs a finish callback and deactivates the
 * object. Initialize sets up the renderer and activates the object, and a MoveTo overload then
 * starts a MoveToTarge coroutine. The parameterless MoveTo overloads use the serialized default
 * target, time and scale and raise DefaultFinishMoveEvent. The five-argument overload takes all of
 * these from the caller.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace MelsaVo
{
    public class MovingObjectEx : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer mainSpriteRenderer = default;

        [Header("Default Value"), Space]
        [SerializeField] private Vector3 defaultStartPosition = Vector3.zero;
        [Space, SerializeField] private Vector3 defaultFinishPosition = Vector3.zero;
        [Space, SerializeField] private float defaultTime = 1;
        [Space]
        [SerializeField] private Vector3 defaultFinishScale = Vector3.one;
        [Space, SerializeField] private Vector3 defaultFinishSize = Vector3.one;


        [Space, SerializeField] private Animator animator = default;

        [Space, SerializeField] private UnityEvent defaultFinishMoveEvent = default;

        [Header("Buffer"), Space, SerializeField] private Vector3 bufferFinishPosition = default;

        /// <summary>
        /// True from the start of a move, including its opening delay, and cleared just before the
        /// finish callback runs.
        /// </summary>
        [Space, SerializeField] private bool isMove = default;
        #region Properties
        public SpriteRenderer MainSpriteRenderer 
        { 
            get => mainSpriteRenderer;
            set => mainSpriteRenderer = value;
        }
        public Animator Animator 
        { 
            get => animator;
            set => animator = value; 
        }

        public Vector3 DefaultStartPosition
        {
            get => defaultStartPosition;
            set => defaultStartPosition = value;
        }
        public Vector3 DefaultFinishPosition
        {
            get => defaultFinishPosition;
            set => defaultFinishPosition = value;
        }
        public float DefaultTime
        {
            get => defaultTime;
            set => defaultTime = value;
        }
        public Vector3 DefaultFinishScale
        {
            get => defaultFinishScale;
            set => defaultFinishScale = value;
        }
        public Vector3 DefaultFinishSize
        {
            get => defaultFinishSize;
            set => defaultFinishSize = value;
        }


        public UnityEvent DefaultFinishMoveEvent 
        { 
            get => defaultFinishMoveEvent;
            set => defaultFinishMoveEvent = value;
        }
        public Vector3 BufferFinishPosition
        {
            get => bufferFinishPosition;
            set => bufferFinishPosition = value;
        }
        public bool IsMove
        {
            get => isMove;
            set => isMove = value;
        }
        #endregion

        /// <summary>
        /// Sprite size only affects drawing when the renderer uses the Sliced or Tiled draw mode.
        /// </summary>
        public void Initialize(Sprite sprite, string sortingLayerName, int sortingOrder, Vector3 startScale, Vector2 startSize)
        {
            MainSpriteRenderer.sprite = sprite;
            MainSpriteRenderer.sortingLayerName = sortingLayerName;
            MainSpriteRenderer.sortingOrder = sortingOrder;
            MainSpriteRenderer.size = startSize;
            gameObject.SetActive(true);
        }
        public void PlayAnimation(string animationName)
        {
            Animator.enabled = true;
            Animator.Play(animationName);
        }
        public void MoveTo()
        {
            StartCoroutine(MoveToTarge(DefaultFinishPosition, DefaultTime, DefaultFinishScale, () =>
            {
                DefaultFinishMoveEvent.Invoke();
            }));
        }
        public void MoveTo(bool resetToStartPosition)
        {
            // MoveToTarge reads the current position as its base, so snapping here makes the move
            // start from DefaultStartPosition.
            if (resetToStartPosition)
            {
                transform.localPosition = DefaultStartPosition;
            }
            StartCoroutine(MoveToTarge(DefaultFinishPosition, DefaultTime, DefaultFinishScale, () =>
            {
                DefaultFinishMoveEvent.Invoke();
            }));
        }
        public void MoveTo(Vector3 targetPosition, float time, Vector3 finishScale, Vector2 finishSize, UnityAction finishMoveAction)
        {
            // Resetting scale makes the blend start from one instead of wherever an earlier move
            // left it. StopAllCoroutines cancels any move still running on this component, which
            // the other overloads do not do.
            transform.localScale = Vector3.one;
            StopAllCoroutines();
            StartCoroutine(MoveToTarge(targetPosition, time, finishScale, finishSize, finishMoveAction));
        }
        private IEnumerator MoveToTarge(Vector3 targetPosition, float time, Vector3 finishScale, Vector2 finishSize, UnityAction finishMoveAction)
        {
            IsMove = true;

            // Base values are read before the 0.15 second wait, so changes made during the wait
            // are overwritten on the first blended frame.
            Vector3 tempBasePosition = transform.localPosition;
            Vector3 tempBaseScale = transform.localScale;
            Vector2 tempBaseSize = MainSpriteRenderer.size;

            float currentMoveTime = 0;
            yield return new WaitForSeconds(0.15f);

            // Lerp clamps its fraction to 1, so once currentMoveTime reaches time the object is at
            // the target and the loop exits; with time 1, after 0.5 seconds it sits halfway. If it
            // already starts at the target, the loop is skipped and scale and size stay as they
            // were.
            while (transform.localPosition != targetPosition)
            {
                transform.localPosition = Vector3.Lerp(tempBasePosition, targetPosition, currentMoveTime / time);
                transform.localScale = Vector3.Lerp(tempBaseScale, finishScale, currentMoveTime / time);
                MainSpriteRenderer.size = Vector2.Lerp(tempBaseSize, finishSize, currentMoveTime / time);

                // Time advances after the blend is applied, so the first frame after the wait uses
                // fraction 0.
                currentMoveTime += Time.deltaTime;
                yield return null;
            }

            IsMove = false;
            if (finishMoveAction != null) finishMoveAction();
            // The callback runs while the object is still active; it is hidden only afterwards.
            gameObject.SetActive(false);

        }
        /// <summary>
        /// Same as the overload above, but it does not touch the sprite size.
        /// </summary>
        private IEnumerator MoveToTarge(Vector3 targetPosition, float time, Vector3 finishScale, UnityAction finishMoveAction)
        {
            IsMove = true;

            Vector3 tempBasePosition = transform.localPosition;
            Vector3 tempBaseScale = transform.localScale;

            float currentMoveTime = 0;
            yield return new WaitForSeconds(0.15f);

            while (transform.localPosition != targetPosition)
            {
                transform.localPosition = Vector3.Lerp(tempBasePosition, targetPosition, currentMoveTime / time);
                transform.localScale = Vector3.Lerp(tempBaseScale, finishScale, currentMoveTime / time);

                currentMoveTime += Time.deltaTime;
                yield return null;
            }

            IsMove = false;
            if (finishMoveAction != null) finishMoveAction();
            gameObject.SetActive(false);
        }
    }
}
