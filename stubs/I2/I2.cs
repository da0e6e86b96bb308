// Replacement for the I2 Localization library (I2.Loc): terms read from the text asset
// I2Languages in Resources, shaped as language code -> term -> text. A missing term gives null.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static Dictionary<string, Dictionary<string, string>> languages;

        public static string CurrentLanguageCode { get; set; } = "en";

        public static string GetTranslation(string Term)
        {
            if (languages == null)
            {
                var asset = Resources.Load<TextAsset>("I2Languages");
                languages = asset == null
                    ? new Dictionary<string, Dictionary<string, string>>()
                    : JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(asset.text);
            }
            return languages.TryGetValue(CurrentLanguageCode, out var terms) && Term != null && terms.TryGetValue(Term, out string text) ? text : null;
        }

        public static string GetTermTranslation(string Term) => GetTranslation(Term);
    }
}
