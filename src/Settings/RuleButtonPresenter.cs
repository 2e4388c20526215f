/*
 * After the configured click delay, opens the URL found under the localized "policyURL" key;
 * unlike the other settings buttons, it plays no click sound.
 */
using TouchScript;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Settings
{
    public class RuleButtonPresenter : MonoBehaviour
    {
        Button _button;

        void Awake()
        {
            _button = GetComponent<Button>();

            _button.OnClickAsObservable()
                .DelayFrame(Common.AppConfig.ClickDelay)
                .Subscribe(_ =>
                {
                    Application.OpenURL(Common.LocalizeManager.Instance.Localize("policyURL"));
                })
                .AddTo(this);

        }

    }
}
