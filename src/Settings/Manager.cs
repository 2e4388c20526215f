/*
 * Controls the settings scene. It loads the deck-type flag from the player data into SettingsModel
 * on Start and writes it back each time the save signal fires. Start also logs a scene-view
 * analytics event.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Unity.Linq;
using Common;
using Firebase.Analytics;


//Settings用
namespace Settings
{
    public class Manager : MonoBehaviour
    {
        public void Awake()
        {
            // Tied to this object's lifetime, so the static subject drops it when the scene closes.
            SettingsModel.SaveObservable.Subscribe(_ =>
            {
                SaveDeckType();
            }).AddTo(this);
        }

        private void Start()
        {
            // Runs in Start, after every Awake, so subscribers attached in Awake see the loaded
            // value.
            InitializeData();

            FirebaseAnalytics.LogEvent("l_scene", new Parameter("scene", "Settings"));
        }

        private static void InitializeData()
        {
            InitializeDeckType();
        }

        private static void InitializeDeckType()
        {
            SettingsModel.IsOnlyDeck.Value = PlayerDataStore.Instance.IsOnlyDeck;
        }

        private static void SaveDeckType()
        {
            // Copies the flag into the in-memory store only; PlayerDataStore.Save is not called
            // here.
            PlayerDataStore.Instance.IsOnlyDeck = SettingsModel.IsOnlyDeck.Value;
        }
    }
}
