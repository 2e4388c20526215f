using System.Collections.Generic;
using System.IO;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Common {
    /// <summary>
    /// The player's saved data, one file in the persistent data folder. Setting a property stores
    /// it; the list methods leave storing to the caller's Save.
    /// </summary>
    [System.Serializable]
    public class PlayerDataStore {
        private static PlayerDataStore _instance;
        private static readonly Subject<Unit> SaveSubject = new Subject<Unit>();

        [SerializeField] private List<Card> historyCards = new List<Card>();
        [SerializeField] private List<Card> originalCards = new List<Card>();
        [SerializeField] private List<Card> deckCards = new List<Card>();
        [SerializeField] private SystemLanguage language = SystemLanguage.English;
        [SerializeField] private bool isUnlock;
        [SerializeField] private bool isReviewed;
        [SerializeField] private bool isCredit;
        [SerializeField] private bool isOnlyDeck = true;
        [SerializeField] private int tabIndex;

        public static IObservable<Unit> SaveObservable => SaveSubject;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerData.json");

        public static PlayerDataStore Instance => _instance ?? (_instance = Load());

        /// <summary>
        /// A first run takes the system language when it is listed, and the default deck.
        /// </summary>
        private static PlayerDataStore Load() {
            if (File.Exists(FilePath)) {
                return JsonUtility.FromJson<PlayerDataStore>(File.ReadAllText(FilePath));
            }
            var language = Application.systemLanguage;
            return new PlayerDataStore {
                language = AppConfig.LanguageList.Contains(language) ? language : SystemLanguage.English,
                deckCards = AppConfig.DefaultDeckKeys.Select(key => CardManager.CardList.First(card => card.Key == key)).ToList(),
            };
        }

        public static void Save() {
            File.WriteAllText(FilePath, JsonUtility.ToJson(Instance));
            SaveSubject.OnNext(Unit.Default);
        }

        public List<Card> HistoryCards => historyCards;
        public List<Card> OriginalCards => originalCards;

        public List<Card> DeckCards {
            get => deckCards;
            set { deckCards = value; Save(); }
        }

        public SystemLanguage Language {
            get => language;
            set { language = value; Save(); }
        }

        public bool IsUnlock {
            get => isUnlock;
            set { isUnlock = value; Save(); }
        }

        public bool IsReviewed {
            get => isReviewed;
            set { isReviewed = value; Save(); }
        }

        public bool IsCredit {
            get => isCredit;
            set { isCredit = value; Save(); }
        }

        public bool IsOnlyDeck {
            get => isOnlyDeck;
            set { isOnlyDeck = value; Save(); }
        }

        public int TabIndex {
            get => tabIndex;
            set { tabIndex = value; Save(); }
        }

        /// <summary>Newest first, without repeats, at most AppConfig.MaxHistory cards.</summary>
        public void AddHistory(Card card) {
            historyCards.Remove(card);
            historyCards.Insert(0, card);
            if (historyCards.Count > AppConfig.MaxHistory) {
                historyCards.RemoveRange(AppConfig.MaxHistory, historyCards.Count - AppConfig.MaxHistory);
            }
        }

        public void AddOriginal(Card card) {
            originalCards.Insert(0, card);
        }

        /// <summary>Takes the card out of every list and deletes its picture and voice.</summary>
        public void DeleteOriginal(Card card) {
            originalCards.Remove(card);
            historyCards.Remove(card);
            deckCards.Remove(card);
            OriginalCardManager.Remove(card);
        }
    }
}
