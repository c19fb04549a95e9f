using System.Collections;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Hint object
    /// </summary>
    public class HintObject : MovingObject
    {
        /// <summary>
        /// Currently selected cell
        /// </summary>
        [SerializeField]
        private Cell currentCell;

        /// <summary>
        /// Current position
        /// </summary>
        [SerializeField]
        private Vector3 currentPosition;


        /// <summary>
        /// Currently selected cell
        /// </summary>
        public Cell CurrentCell { get => currentCell; set => currentCell = value; }

        /// <summary>
        /// Current position
        /// </summary>
        public Vector3 CurrentPosition { get => currentPosition; set => currentPosition = value; }


        /// <summary>
        /// Initialize method
        /// </summary>
        /// <param name="poistion">Finish position</param>
        /// <param name="cell">The cell in which you need to call drawing function</param>
        public void Initialize(Vector3 poistion, Cell cell)
        {
            // update
            FinishPosition = new Vector3(poistion.x, poistion.y, transform.position.z);
            CurrentPosition = transform.position;
            CurrentCell = cell;

            // run
            StartCoroutine(Move());
        }

        /// <summary>
        /// Move coroutine
        /// </summary>
        /// <returns></returns>
        public new IEnumerator Move()
        {
            // Moves in world space, unlike the base Move, which uses local position. Speed is a
            // distance per frame, not per second. The loop ends when MoveTowards lands exactly on
            // the target on the last step.
            while (gameObject.transform.position != FinishPosition)
            {
                gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, FinishPosition, Speed);
                yield return null;
            }

            // Hides the object before the hint paints the cell.
            gameObject.SetActive(false);
            AudioController.PlaySound(AudioKey.Hint1);
            CurrentCell.Hint();

            // reset
            GameplayController.Instance.Drawing = false;
            // Resets the drawing state so the hinted cell is not mixed into a stroke that is in
            // progress.
            GameplayController.Instance.CurrentDrawingType = DrawingType.None;
            GameplayController.Instance.ResetPaintStack();

            // destroy; the object is inactive, so this coroutine does not run again
            Destroy(gameObject, 1F);
        }
    }
}
