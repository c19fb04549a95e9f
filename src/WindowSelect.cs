/*
 * Grows this object to 1.1 scale when the pointer enters and returns it to 1 when the pointer
 * exits. Pulsate is a separate coroutine that swings the scale between those two values
 * indefinitely.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelsaVo
{
    public class WindowSelect : MonoBehaviour
    {
        public void OnMouseEnter()
        {
            StartCoroutine(Scale());
        }
        public void OnMouseExit()
        {
            StartCoroutine(Normalize());
        }
        public IEnumerator Scale()
        {
            // The loop has no yield inside it, so the whole change completes within one frame.
            // Steps of 0.01 along the diagonal from (1,1,1) to (1.1,1.1,1.1), a distance of about
            // 0.173, take 18 iterations.
            while (gameObject.transform.localScale != new Vector3(1.1f, 1.1f, 1.1f))
            {
                gameObject.transform.localScale = Vector3.MoveTowards(gameObject.transform.localScale, new Vector3(1.1f, 1.1f, 1.1f), 0.01f);
            }
            yield return null;
        }
        public IEnumerator Normalize()
        {
            while (gameObject.transform.localScale != new Vector3(1f, 1f, 1f))
            {
                gameObject.transform.localScale = Vector3.MoveTowards(gameObject.transform.localScale, new Vector3(1f, 1f, 1f), 0.1f);
            }
            yield return null;
        }
        /// <summary>
        /// Yields every frame, so at 0.025 per frame each half of the swing takes about seven
        /// frames. It ends only when the coroutine is stopped or the object is deactivated.
        /// </summary>
        public IEnumerator Pulsate()
        {
            bool temp = true;
            while (true)
            {
                if (temp)
                {
                    if (gameObject.transform.localScale != new Vector3(1.1f, 1.1f, 1.1f))
                    { 
                        gameObject.transform.localScale = Vector3.MoveTowards(gameObject.transform.localScale, new Vector3(1.1f, 1.1f, 1.1f), 0.025f); 
                    }
                    else
                    {
                        temp = false;
                    }
                }
                else
                {
                    if (gameObject.transform.localScale != new Vector3(1f, 1f, 1f))
                    {
                        gameObject.transform.localScale = Vector3.MoveTowards(gameObject.transform.localScale, new Vector3(1f, 1f, 1f), 0.025f);
                    }
                    else
                    {
                        temp = true;
                    }
                }
                yield return null;
            }
        }

    }
}
