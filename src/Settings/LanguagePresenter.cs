/*
 * Builds the language list from AppConfig.LanguageList and fades it in or out as
 * SettingsModel.IsChoosingLanguage changes. A language button, a tap on the overlay's own button,
 * or Escape clears that flag, and SetAvailability then fades the list out and deactivates it.
 */
using System.Linq;
using Common;

using TouchScript;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace Settings
{
    /// <summary>
    /// The language list overlay. Its visibility always follows SettingsModel.IsChoosingLanguage.
    /// </summary>
    public class LanguagePresenter : MonoBehaviour
    {
        CanvasGroup _canvasGroup;
        Button _button;

        void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _button = GetComponent<Button>();

            // The subscription pushes the current value at once, so SetAvailability also runs
            // during Awake.
            SettingsModel.IsChoosingLanguage
                .Subscribe(_ =>
                {
                    SetAvailability();
                })
                .AddTo(this);

            // Update does not run on an inactive object, so Escape only closes the list while it
            // is shown.
            this.UpdateAsObservable()
                .Where(_ => Input.GetKeyDown(KeyCode.Escape))
                .Subscribe(_ =>
                {
                    if (SettingsModel.IsChoosingLanguage.Value)
                    {
                        SettingsModel.IsChoosingLanguage.Value = false;
                    }
                })
                .AddTo(this);

            _button.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    SettingsModel.IsChoosingLanguage.Value = false;
                });
        }

        void Start()
        {
            foreach (var language in AppConfig.LanguageList)
            {
                var button = Instantiate(Resources.Load<GameObject>("Prefabs/LanguageButton"));
                button.transform.SetParent(transform);
                button.GetComponent<LanguageButtonPresenter>().Language.Value = language;
                // SetParent keeps world scale by default and changes localScale, so the scale is
                // reset to one to keep each button at prefab size.
                button.transform.localScale = Vector3.one;
            }

            // The list starts hidden; setting IsChoosingLanguage true reactivates it before the
            // fade-in.
            gameObject.SetActive(false);
        }

        void SetAvailability()
        {
            if (SettingsModel.IsChoosingLanguage.Value)
            {
                gameObject.SetActive(true);
                // Alpha tweens from its current value, so reopening during a fade-out resumes from
                // the partly faded level.
                DOTween.To(() => _canvasGroup.alpha, (a) => _canvasGroup.alpha = a, 1, 0.3f);
            }
            else
            {
                DOTween.To(() => _canvasGroup.alpha, (a) => _canvasGroup.alpha = a, 0, 0.2f).OnComplete(() =>
                {
                    // A list reopened during the fade stays shown.
                    gameObject.SetActive(SettingsModel.IsChoosingLanguage.Value);
                });
            }
        }
    }
}
