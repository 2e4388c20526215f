using Common;
using Firebase.Analytics;
using UniRx;
using UnityEngine;

namespace Main
{
    /// <summary>
    /// Starts the board: the state is set in Awake so that every presenter's Start reads it; Start
    /// then lays the cards of that state.
    /// </summary>
    public class Manager : MonoBehaviour
    {
        private void Awake()
        {
            if (PlayerDataStore.Instance.IsCredit)
            {
                PlayerDataStore.Instance.IsCredit = false;
                StateModel.State.Value = State.Credits;
            }
            else
            {
                StateModel.State.Value = PlayerDataStore.Instance.IsOnlyDeck ? State.Deck : State.All;
            }
        }

        private void Start()
        {
            // The models are static, so the tray, deck, tabs and gauge of an earlier visit are reset.
            BigCardModel.ClearCards();
            DeckCardModel.Cards.Clear();
            CategoryModel.SelectedIndex.Value = -1;
            CategoryModel.Categories.Clear();
            TimeGaugeModel.IsActive.Value = false;

            switch (StateModel.State.Value)
            {
                case State.All:
                    InitializeCategory();
                    break;
                case State.Deck:
                    foreach (var card in PlayerDataStore.Instance.DeckCards) DeckCardModel.Cards.Add(card);
                    break;
                case State.Credits:
                    foreach (var card in CardManager.CategorizedCards(AppConfig.CreditsCategory)) BigCardModel.AddedCardSubject.OnNext(card);
                    break;
            }

            FirebaseAnalytics.LogEvent("l_scene", new Parameter("scene", "Main"));
        }

        /// <summary>
        /// Same order as SelectCard: history, original, then the built-in categories; the saved tab
        /// is clamped to the last one.
        /// </summary>
        private static void InitializeCategory()
        {
            CategoryModel.Categories.Add(new Category(AppConfig.HistoryCategory));
            CategoryModel.Categories.Add(new Category(AppConfig.OriginalCategory));
            foreach (var category in CategoryManager.CategoryList) CategoryModel.Categories.Add(category);
            CategoryModel.SelectedIndex.Value = Mathf.Min(CategoryModel.Categories.Count - 1, PlayerDataStore.Instance.TabIndex);
            CategoryModel.UpdateTabPosition.OnNext(Unit.Default);
        }
    }
}
