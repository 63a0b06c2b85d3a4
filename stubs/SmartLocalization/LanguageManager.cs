// Stand-in for the SmartLocalization library, a working replacement: a language is the text asset
// Resources/Languages/<code> with one key=value a line.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.ChangeLanguage("en");
                }
                return instance;
            }
        }

        /// <summary>Loads the language of that code; the current one stays when there is none.</summary>
        public void ChangeLanguage(string code)
        {
            TextAsset asset = Resources.Load<TextAsset>("Languages/" + code);
            if (asset == null)
            {
                return;
            }
            texts.Clear();
            foreach (string line in asset.text.Split('\n'))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r');
                }
            }
        }

        public string GetTextValue(string key)
        {
            return texts.TryGetValue(key, out string value) ? value : null;
        }
    }

    public static class LanguageHelper
    {
        public static string Get2LetterISOCodeFromSystemLanguage()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }
    }
}
