/*
 * Shows a short-lived bonus label and can also fly the object to a target. Initialize picks the
 * text by type index, optionally adds "+amount", and starts a coroutine that destroys the object
 * 1.5 seconds later. BonusObjectFinishPosition pairs a target position with a text index, which
 * GetFinishPosition matches. MoveToFinish moves the object to a local position, then credits the
 * amount to the player and the level total, sets IsFinish, unregisters from GameplayController and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelsaVo
{
    /// <summary>
    /// Serializable so that lists of these can be edited on a BonusObject in the Inspector.
    /// </summary>
    [Serializable]
    public class BonusObjectFinishPosition
    {
        [SerializeField]
        private Vector2 finishPosition;
        [SerializeField]
        private int idxInitialText;

        public Vector2 FinishPosition { get { return finishPosition; } set { finishPosition = value; } }
        public int IdxInitialText { get { return idxInitialText; } set { idxInitialText = value; } }
    }

    public class BonusObject : MonoBehaviour
    {
        [Space]
        [SerializeField]
        private TMPro.TMP_Text text;
        [Space]
        [SerializeField]
        private List<string> initialTexts;
        [Space]
        [SerializeField]
        private List<BonusObjectFinishPosition> finishPositions;
        [Space]
        [SerializeField]
        private Animator animatorsBO;
        [Space]
        [SerializeField]
        private bool isFinish = false;

        public TMPro.TMP_Text Text { get { return text; } set { text = value; } }
        public List<string> InitialTexts { get { return initialTexts; } set { initialTexts = value; } }
        public List<BonusObjectFinishPosition> FinishPositions { get { return finishPositions; } set { finishPositions = value; } }
        public Animator AnimatorsBO { get { return animatorsBO; } set { animatorsBO = value; } }
        public bool IsFinish { get { return isFinish; } set { isFinish = value; } }

        public void Initialize(int type, int amount, bool useAmount = false)
        {
            // For example, type 1, amount 5 and useAmount true give InitialTexts[1] + "+5". A type
            // outside the list throws before the timer starts.
            Text.text = InitialTexts[type] + (useAmount ? "+" + amount.ToString() : "");

            StartCoroutine(Destroy());
        }

        private Vector2? GetFinishPosition(int type)
        {
            // The first entry whose IdxInitialText equals type wins. Null means that no entry
            // matches.
            for (int i = 0; i < FinishPositions.Count; i++)
            {
                if (type == FinishPositions[i].IdxInitialText)
                {
                    return FinishPositions[i].FinishPosition;
                }
            }

            return null;
        }

        private IEnumerator MoveToFinish(Vector3 finishPos, int amount)
        {
            IsFinish = false;

            // The distance uses only x and y. Dividing it by 100 gives each step one hundredth of
            // it, so the trip takes about 100 frames at any distance: 250 units go at 2.5 per
            // frame.
            float distance = Mathf.Sqrt(
                Mathf.Pow(finishPos.x - transform.localPosition.x, 2) +
                Mathf.Pow(finishPos.y - transform.localPosition.y, 2)
                );

            float speed = distance / 100;

            // MoveTowards lands exactly on the target once it is within one step, and that ends
            // this loop.
            while (transform.localPosition != finishPos)
            {
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, finishPos, speed);

                yield return null;
            }

            AudioController.PlaySound(AudioKey.Coin);
            PlayerController.Instance.AddCurrency(amount);

            GameplayController.Instance.CurrencyOnLevel += amount;

            IsFinish = true;

            GameplayController.Instance.RemoveMoveCoinsObjects(gameObject);

            Destroy(gameObject);
        }

        public void DestroyImmediately()
        {
            Destroy(gameObject);
        }

        private IEnumerator Destroy()
        {
            yield return new WaitForSeconds(1.5f);
            
            Destroy(gameObject);
        }
    }
}
