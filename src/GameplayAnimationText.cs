using System.Collections;
using TMPro;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// A combo caption that shows its text and then removes itself.
    /// </summary>
    public class GameplayAnimationText : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text text;

        public TMP_Text Text { get => text; set => text = value; }

        public void Initialize(string value)
        {
            Text.text = value;

            StartCoroutine(Destroy());
        }

        private IEnumerator Destroy()
        {
            yield return new WaitForSeconds(1.5f);

            Destroy(gameObject);
        }
    }
}
