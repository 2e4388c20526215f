/*
 * Sets up the shared models for the card selection scene. Start fills the category list with the
 * history and original entries, followed by the catalog categories, and selects the stored tab. It
 * then copies the saved deck into the big-card list and fills the deck card list for the selected
 * category. After that, the deck list is rebuilt whenever the selected category changes. Each save
 * signal copies the big-card list back into stored player data and persists it.
 */
using System;
using System.Linq;
using Common;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SelectCard
{
    public class Manager : MonoBehaviour
    {
        public void Awake()
        {
            BigCardModel.SaveObservable.Subscribe(_ => SaveDeck()).AddTo(this);
            CategoryModel.SelectedCategory.Subscribe(_ => InitializeDeckCard()).AddTo(this);
        }

        private void Start()
        {
            InitializeData();
            Firebase.Analytics.FirebaseAnalytics.LogEvent("l_scene", new Firebase.Analytics.Parameter("scene", "SelectCard"));
        }
        
        private void InitializeData()
        {
            InitializeCategory();
            InitializeBigCard();
            InitializeDeckCard();
        }
        
        private static void InitializeCategory()
        {
            CategoryModel.Categories.Clear();
            CategoryModel.Categories.Add(new Category("history"));
            CategoryModel.Categories.Add(new Category("original"));
            foreach (var category in CategoryManager.CategoryList) CategoryModel.Categories.Add(category);
            // The stored tab is clamped to the last category, so a shorter category list can't be
            // indexed past its end. For example, a stored 9 with 6 categories selects index 5.
            var index = Mathf.Min(CategoryModel.Categories.Count - 1, PlayerDataStore.Instance.TabIndex);
            CategoryModel.SelectedCategory.Value = CategoryModel.Categories[index];
            CategoryModel.UpdateSubject.OnNext(Unit.Default);
        }
        
        private static void InitializeBigCard()
        {
            BigCardModel.Cards.Clear();
            foreach (var card in PlayerDataStore.Instance.DeckCards) BigCardModel.Cards.Add(card);
        }

        private static void InitializeDeckCard()
        {
            // A null selection is ignored; it exists until InitializeCategory assigns a category.
            if (CategoryModel.SelectedCategory.Value == null) return;
            
            DeckCardModel.Cards.Clear();
            switch (CategoryModel.SelectedCategory.Value.category)
            {
                case "history":
                    DeckCardModel.Cards.Clear();
                    foreach (var card in PlayerDataStore.Instance.HistoryCards) DeckCardModel.Cards.Add(card);
                    break;
                case "original":
                    DeckCardModel.Cards.Clear();
                    foreach (var card in PlayerDataStore.Instance.OriginalCards) DeckCardModel.Cards.Add(card);
                    break;
                default:
                    DeckCardModel.Cards.Clear();
                    foreach (var card in CardManager.CategorizedCards(CategoryModel.SelectedCategory.Value.category)) DeckCardModel.Cards.Add(card);
                    break;
            }
        }
        
        private static void SaveDeck()
        {
            // ToList takes a snapshot, so later adds or removals in the big-card list don't change
            // the stored deck until the next save.
            PlayerDataStore.Instance.DeckCards = BigCardModel.Cards.ToList();
            PlayerDataStore.Save();
        }
    }
}
