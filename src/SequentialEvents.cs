/*
 * Fires a list of UnityEvents one after another, waiting each item's delay after it fires before
 * the next one starts.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace MelsaVo
{
    public class SequentialEvents : MonoBehaviour
    {
        [SerializeField]
        private List<SequentialEventsItem> events;

        public List<SequentialEventsItem> Events
        {
            get => events;
            set => events = value;
        }

        public void StartEvets()
        {
            StartCoroutine(SequentialInvoke());
        }
        public IEnumerator SequentialInvoke()
        {
            for (int i = 0; i < Events.Count; i++)
            {
                // Yielding the nested coroutine waits until its delay ends; with delays 0.5 and 1,
                // the second event fires at 0.5 s and the run ends at 1.5 s.
                yield return StartCoroutine(Invoke(i));
            }
        }
        private IEnumerator Invoke(int index)
        {
            Events[index].Events.Invoke();
            yield return new WaitForSeconds(Events[index].WaitForSeconds);
        }
    }
    /// <summary>
    /// One step of the sequence: an event and the seconds to wait after invoking it.
    /// </summary>
    [System.Serializable]
    public class SequentialEventsItem
    {
        [SerializeField]
        private UnityEvent events;
        [SerializeField]
        private float waitForSeconds;

        public UnityEvent Events { get => events; set => events = value; }
        public float WaitForSeconds { get => waitForSeconds; set => waitForSeconds = value; }
    }
}
