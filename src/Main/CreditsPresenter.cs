/*
 * Shows the credits panel only in the credits state. Its OK button waits a configured number of
 * frames, then plays a click, clears the big cards and queued sounds, and loads the Settings
 * scene.
 */
using System;
using System.Linq;
using Common;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Unity.Linq;

namespace Main
{
    public class CreditsPresenter : MonoBehaviour
    {
        private Button _button;

        private void Awake()
        {
            _button = gameObject.Descendants().First(x => x.name == "OkButton").GetComponent<Button>();
            _button.OnClickAsObservable().DelayFrame(AppConfig.ClickDelay).Subscribe(_ =>
            {
                SoundManager.Instance.PlaySe("Click");
                BigCardModel.ClearCards();
                SoundManager.Instance.CardQueue.Clear();
                SceneManager.LoadScene("Settings");
            }).AddTo(this);
            StateModel.State.Subscribe(state =>
            {
                // AddTo(this) ends these subscriptions only on destroy, not on deactivation, so
                // the panel reappears when the state returns to credits.
                gameObject.SetActive(state == State.Credits);
            }).AddTo(this);
        }
    }
}
