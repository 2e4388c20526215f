/*
 * Loads the localization table from the "Localize" JSON once in Awake and indexes it by key.
 * Localize uses the player's current language, and LocalizeWithLanguage picks that language's
 * column. An empty column falls back to English, and "<br>" markers become newlines. LocalizedPath
 * maps the current language to a short folder code.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Common {
    public class LocalizeManager : SingletonMonoBehaviour<LocalizeManager> {
        private readonly Dictionary<string, LocalizeData> _dataDict = new Dictionary<string, LocalizeData>();

        protected override void Awake() {
            base.Awake();
            LoadDict();
        }

        private void LoadDict() {
            var dataList = JsonUtility.FromJson<LocalizeDataList>(JsonLoader.GetJsonText("Localize"));
            foreach (var data in dataList.list) {
                // Dictionary.Add throws on a duplicate key, which stops the rest of the table from
                // loading.
                _dataDict.Add(data.Key, data);
            }
        }

        /// <summary>
        /// For an unknown key, logs an error and returns the key itself, so the screen shows the
        /// raw key instead of throwing. LocalizeWithLanguage has no such check, and a direct call
        /// with an unknown key throws KeyNotFoundException.
        /// </summary>
        public string Localize(string key) {
            if (!_dataDict.ContainsKey(key)) {
                Debug.LogError("no key for localize: " + key);
                return key;
            }
            return LocalizeWithLanguage(key, PlayerDataStore.Instance.Language);
        }

        public string LocalizeWithLanguage(string key, SystemLanguage language) {
            string result = string.Empty;
            // A language missing from this switch leaves result empty, which sends it to the
            // English fallback below.
            switch (language) {
                case SystemLanguage.English:
                    result = Convert(_dataDict[key].English);
                    break;
                case SystemLanguage.Japanese:
                    result = Convert(_dataDict[key].Japanese);
                    break;
                case SystemLanguage.French:
                    result = Convert(_dataDict[key].French);
                    break;
                case SystemLanguage.German:
                    result = Convert(_dataDict[key].German);
                    break;
                case SystemLanguage.Portuguese:
                    result = Convert(_dataDict[key].Portuguese);
                    break;
                case SystemLanguage.Russian:
                    result = Convert(_dataDict[key].Russian);
                    break;
                case SystemLanguage.Spanish:
                    result = Convert(_dataDict[key].Spanish);
                    break;
                case SystemLanguage.Korean:
                    result = Convert(_dataDict[key].Korean);
                    break;
                case SystemLanguage.ChineseSimplified:
                    result = Convert(_dataDict[key].ChineseSimplified);
                    break;
                case SystemLanguage.ChineseTraditional:
                    result = Convert(_dataDict[key].ChineseTraditional);
                    break;
            }
            // Example: if the Korean column of an entry is empty, the English text of that entry
            // is returned.
            if (result == string.Empty) {
                result = Convert(_dataDict[key].English);
            }
            return result;
        }

        /// <summary>
        /// Korean and any language not listed fall through and return null.
        /// </summary>
        public string LocalizedPath() {
            switch(PlayerDataStore.Instance.Language) {
                case SystemLanguage.English:
                    return "enus";
                case SystemLanguage.Japanese:
                    return "jajp";
                case SystemLanguage.French:
                    return "frfr";
                case SystemLanguage.German:
                    return "dede";
                case SystemLanguage.Portuguese:
                    return "ptpt";
                case SystemLanguage.Russian:
                    return "ruru";
                case SystemLanguage.Spanish:
                    return "eses";
                case SystemLanguage.ChineseSimplified:
                    return "zhcn";
                case SystemLanguage.ChineseTraditional:
                    return "zhtw";
            }

            return null;
        }

        /// <summary>
        /// Turns "&lt;br&gt;" markers in the table into real line breaks for UI Text.
        /// </summary>
        private string Convert(string str) {
            return str.Replace("<br>", "\n");
        }
    }
}
