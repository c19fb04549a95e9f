/*
 * At Start, fills a TextMeshPro text with the localized string for its key, optionally lowercased.
 */
using TMPro;
using UnityEngine;

namespace MelsaVo
{
    public class LocalizationModule : MonoBehaviour
    {
        [SerializeField]
        private string key;
        [SerializeField]
        private TMP_Text localizableText;
        [SerializeField]
        private bool toLower;

        public string Key { get => key; set => key = value; }
        public TMP_Text LocalizableText { get => localizableText; set => localizableText = value; }
        public bool ToLowe { get => toLower; set => toLower = value; }

        private void Start()
        {
            LocalizeText();
        }

        public void LocalizeText()
        {
            // A missing key comes back as the key itself, so an untranslated label shows its key.
            var text = Localizator.GetText(Key);

            if (ToLowe)
            {
                // ToLower follows the current culture's casing rules.
                text = text.ToLower();
            }

            // With no target text assigned, the lookup still runs but nothing is shown.
            if (LocalizableText != null)
            {
                LocalizableText.SetText(text);
            }
        }
    }
}
