/*
 * Back button for the settings scene that refuses to leave while the language chooser is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;
using Common;
using Unity.Linq;

//シーンを戻る
namespace Settings
{
    public class BackButtonPresenter : MoveSceneButtonPresenter
    {
        protected override bool IsMoveSceneByBackButton()
        {
            return !SettingsModel.IsChoosingLanguage.Value;
        }
    }
}
