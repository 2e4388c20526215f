/*
 * Opens the credits: after the configured click delay it plays a click, sets the IsCredit flag and
 * loads the Main scene, so the flag is already set when that scene starts.
 */
using TouchScript;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Settings
{
    public class CreditsButtonPresenter : MonoBehaviour
    {
        Button _button;

        void Awake()
        {
            _button = GetComponent<Button>();
            _button.OnClickAsObservable()
                .DelayFrame(Common.AppConfig.ClickDelay)
                .Subscribe(_ =>
                {
                    Common.SoundManager.Instance.PlaySe("Click");
                    Common.PlayerDataStore.Instance.IsCredit = true;
                    SceneManager.LoadScene("Main");
                })
                .AddTo(this);
        }

    }
}
