using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common {
    /// <summary>
    /// A picture card. Built-in cards are named by their localized key; an own card by its
    /// sentence. Two cards are equal when their keys are.
    /// </summary>
    [Serializable]
    public class Card {
        [SerializeField] private string key;
        [SerializeField] private string image;
        [SerializeField] private string sound;
        [SerializeField] private string description;
        [SerializeField] private string category;

        public Card(string key, string image, string sound, string description, string category) {
            this.key = key;
            this.image = image;
            this.sound = sound;
            this.description = description;
            this.category = category;
        }

        public string Key => key;
        public string Image => image;
        public string Sound => sound;
        public string Category => category;
        public string LocalizeKey => key;

        public string LocalizedDescription() {
            return category == AppConfig.OriginalCategory ? description : LocalizeManager.Instance.Localize(LocalizeKey);
        }

        public override bool Equals(object obj) {
            return obj is Card card && card.key == key;
        }

        public override int GetHashCode() {
            return key.GetHashCode();
        }
    }

    [Serializable]
    public class CardDataList {
        public List<Card> list;
    }

    [Serializable]
    public class Category {
        public string category;

        public Category(string category) {
            this.category = category;
        }
    }

    [Serializable]
    public class CategoryDataList {
        public List<Category> list;
    }

    [Serializable]
    public class LocalizeData {
        public string Key;
        public string English;
        public string Japanese;
        public string French;
        public string German;
        public string Portuguese;
        public string Russian;
        public string Spanish;
        public string Korean;
        public string ChineseSimplified;
        public string ChineseTraditional;
    }

    [Serializable]
    public class LocalizeDataList {
        public List<LocalizeData> list;
    }

    public static class JsonLoader {
        public static string GetJsonText(string name) {
            return Resources.Load<TextAsset>(name).text;
        }
    }
}
