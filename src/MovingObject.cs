using System.Collections;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// This script is moving object using from another script
    /// </summary>
    public class MovingObject : MonoBehaviour
    {
        /// <summary>
        /// Finish position
        /// </summary>
        [SerializeField]
        private Vector3 finishPosition;

        /// <summary>
        /// Speed
        /// </summary>
        [SerializeField]
        private float speed;



        /// <summary>
        /// Finish position
        /// </summary>
        public Vector3 FinishPosition { get => finishPosition; set => finishPosition = value; }

        /// <summary>
        /// Speed
        /// </summary>
        public float Speed { get => speed; set => speed = value; }


        /// <summary>
        /// Move coroutine
        /// </summary>
        /// <returns></returns>
        public IEnumerator Move()
        {
            // Moves in local space at Speed per frame. The object is destroyed one second after it
            // arrives.
            while (gameObject.transform.localPosition != FinishPosition)
            {
                gameObject.transform.localPosition = Vector3.MoveTowards(gameObject.transform.localPosition, FinishPosition, Speed);
                yield return null;
            }

            yield return new WaitForSeconds(1F);
            Destroy(gameObject);
        }
    }
}
