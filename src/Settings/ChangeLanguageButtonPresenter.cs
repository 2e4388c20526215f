/*
 * Opens the language chooser. A click, delayed by AppConfig.ClickDelay frames, plays the click
 * sound and sets SettingsModel.IsChoosingLanguage, which also blocks the back button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using UniRx.Triggers;
using Unity.Linq;
using Common;

namespace Settings
{
  public class ChangeLanguageButtonPresenter : MonoBehaviour
  {
    private Button _button;

    private void Awake()
    {
      _button = GetComponent<Button>();

      _button.OnClickAsObservable().DelayFrame(Common.AppConfig.ClickDelay).Subscribe(_ =>
      {
        SoundManager.Instance.PlaySe("Click");
        SettingsModel.IsChoosingLanguage.Value = true;
      }).AddTo(this);
    }
  }
}
