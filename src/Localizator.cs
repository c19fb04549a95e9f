/*
 * Loads key-to-string pairs for the current language into a static dictionary, falling back to the
 * bundled English resource, and answers lookups that return the key itself when no entry exists;
 * Initialize also retitles the game window.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Runtime.InteropServices;
using UnityEngine;

namespace MelsaVo
{
    public class Localizator
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(String lpClassName, String lpWindowName);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SetWindowText(IntPtr hwnd, String lpString);

        private static Dictionary<string, string> text = new Dictionary<string, string>();

        public static Dictionary<string, string> Text { get => text; set => text = value; }

        public static void Initialize()
        {
            Text = new Dictionary<string, string>();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            XmlNodeList xmlNodes;
            try
            {
                xmlDoc.Load(Application.dataPath+"/Resources/Localization/"+Game.Language+"/strings.xml");
            }
            catch
            {
                // Any load failure, such as a missing file for the language, falls back to the
                // English text asset.
                TextAsset locData = (TextAsset)Resources.Load("Localization/en/strings");
                xmlDoc.LoadXml(locData.text);
            }

            xmlNodes = xmlDoc.GetElementsByTagName("Row");

            for (int i = 0; i < xmlNodes.Count; i++)
            {
                // A Row's first cell holds the key and its last cell the value; empty keys are
                // skipped, and among duplicates the first row wins.
                string firstKey = xmlNodes[i].FirstChild.FirstChild.InnerText;
                if (!Text.ContainsKey(firstKey)&&firstKey.Length>=1)
                {
                    Text.Add(firstKey, xmlNodes[i].LastChild.FirstChild.InnerText);
                }
            }

            // Finds the top-level window titled with the product name and retitles it with the
            // "windowname_pc" string.
            IntPtr windowPtr = FindWindow(null, Application.productName);
            SetWindowText(windowPtr, GetText("windowname_pc"));
        }

        public static string GetText(string key)
        {
            if (Text.ContainsKey(key))
            {
                return Text[key];
            }
            else
            {
                return key;
            }
        }
        public static string GetRegexText(string key, string symbol, string replace)
        {
            string keyText = GetText(key);

            // symbol is used as a regex pattern followed by one optional dot: text "N. items" with
            // symbol "N" and replace "3" gives "3 items".
            var regex = new Regex("(" + symbol + "\\.?)");
            var result = regex.Replace(keyText, replace);

            return result;
        }
    }
}
