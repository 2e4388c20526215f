/*
 * Parses the card definitions from the "Card" JSON text the first time CardList is read, then
 * keeps them in a static field for later reads. CategorizedCards takes history and original cards
 * from the player data store and filters the master list for every other category.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Common {
    public class CardManager : SingletonMonoBehaviour<CardManager> {
        private static List<Card> _dataList;

        public static List<Card> CardList {
            get {
                return _dataList ?? (_dataList = JsonUtility.FromJson<CardDataList>(JsonLoader.GetJsonText("Card")).list);
            }
        }

        public static List<Card> CategorizedCards(string category) {
            switch (category) {
                case AppConfig.HistoryCategory:
                    return PlayerDataStore.Instance.HistoryCards;
                case AppConfig.OriginalCategory:
                    return PlayerDataStore.Instance.OriginalCards;
                default:
                    // Builds a new list on each call; an unknown category gives an empty list.
                    return CardList.Where(x => x.Category == category).ToList();
            }
        }
    }
}
