/*
 * Drives one entry in the language list. Its label is the "localize" text looked up in its own
 * Language, and a tap stores that language as the player's choice and closes the list by clearing
 * SettingsModel.IsChoosingLanguage.
 */
using System.Linq;
using Common;

using TouchScript;
using TouchScript.Gestures;
using Unity.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Settings
{
    public class LanguageButtonPresenter : MonoBehaviour
    {
        public ReactiveProperty<SystemLanguage> Language = new ReactiveProperty<SystemLanguage>();
        Text _text;
        Button _button;

        void Awake()
        {
            _button = GetComponent<Button>();

            _text = gameObject.Descendants().First((x) => x.name == "Text").GetComponent<Text>();

            // The subscription fires at once with the current value and again on each assignment,
            // so the label follows the language the list sets after creating the button.
            Language
                .Subscribe(SetUi)
                .AddTo(this);

            _button.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    Common.SoundManager.Instance.PlaySe("Click");
                    UpdateLanguage();
                })
                .AddTo(this);
        }

        void SetUi(SystemLanguage language)
        {
            _text.text = Common.LocalizeManager.Instance.LocalizeWithLanguage("localize", language);
        }

        void UpdateLanguage()
        {
            PlayerDataStore.Instance.Language = Language.Value;
            SettingsModel.IsChoosingLanguage.Value = false;
        }

    }
}
