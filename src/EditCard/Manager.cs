/*
 * On scene start, reloads the shared card list from the player's stored originals, resets the
 * delete and calculator state, and logs a scene event to Firebase Analytics.
 */
using UnityEngine;
using Firebase.Analytics;

namespace EditCard
{
    public class Manager : MonoBehaviour
    {
        void Start()
        {
            EditCardModel.Cards.Clear();
            foreach (var card in Common.PlayerDataStore.Instance.OriginalCards)
            {
                EditCardModel.Cards.Add(card);
            }
            DeleteConfirmationModel.State.Value = State.Top;
            PurchaseModel.IsCalculatorEnabled.Value = false;

            FirebaseAnalytics.LogEvent("l_scene", new Parameter("scene", "EditCard"));
        }
    }
}
