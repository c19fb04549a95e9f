/*
 * Slides a child object between an active and a hidden local position when the pointer enters or
 * leaves this object's collider, after a configurable delay. Each mouse event stops the slide in
 * progress before starting the new one, so the latest event wins. The reveal is skipped while
 * Game.AnyWindowActive is set.
 */
using System.Collections;
using UnityEngine;

namespace MelsaVo
{
    public class ObjectHider : MonoBehaviour
    {
       
        [SerializeField] private GameObject mainObject = default;
        [SerializeField] private Vector3 activePosition = default;
        [SerializeField] private Vector3 disablePosition = default;

        [SerializeField] private float waitActiveTime = 0.25f;
        [SerializeField] private float waitDisableTime = 0.5f;

        public GameObject MainObject 
        {
            get => mainObject;
            set => mainObject = value;
        }
        public Vector3 ActivePosition
        {
            get => activePosition;
            set => activePosition = value;
        }
        public Vector3 DisablePosition
        {
            get => disablePosition;
            set => disablePosition = value;
        }
        public float WaitActiveTime 
        {
            get => waitActiveTime;
            set => waitActiveTime = value;
        }
        public float WaitDisableTime
        {
            get => waitDisableTime;
            set => waitDisableTime = value;
        }

        private void OnMouseEnter()
        {
            StopAllCoroutines();
            StartCoroutine(Actived(WaitActiveTime));
        }
        private void OnMouseExit()
        {
            StopAllCoroutines();
            StartCoroutine(Disable(WaitDisableTime));
        }

        private IEnumerator Actived(float waitTime = 0)
        {
            // The window check happens once, before the delay, so a window opened during the wait
            // does not stop the reveal.
            if (!Game.AnyWindowActive)
            {
                yield return new WaitForSeconds(waitTime);
                while (MainObject.transform.localPosition != ActivePosition)
                {
                    // MoveTowards moves at most 10 units per frame regardless of frame time. Going
                    // from 0 to 25 on one axis takes three frames: 10, 20, then 25.
                    MainObject.transform.localPosition = Vector3.MoveTowards(MainObject.transform.localPosition, ActivePosition, 10);
                    yield return null;
                }
            }
        }
        private IEnumerator Disable(float waitTime = 0)
        {
            yield return new WaitForSeconds(waitTime);
            while (MainObject.transform.localPosition != DisablePosition)
            {
                MainObject.transform.localPosition = Vector3.MoveTowards(MainObject.transform.localPosition, DisablePosition, 10);
                yield return null;

            }
        }
        /// <summary>
        /// Unlike the mouse handlers, these start a slide without stopping coroutines already
        /// running on this component.
        /// </summary>
        public void ActivedWithWaitTime(float value)
        {
            StartCoroutine(Actived(value));
        }
        public void DisableWithWaitTime(float value)
        {
            StartCoroutine(Disable(value));
        }
    }
}
