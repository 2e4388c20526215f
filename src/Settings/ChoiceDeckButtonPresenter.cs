/*
 * Drives one deck-choice button, which holds the IsOnlyDeck value it stands for. After the
 * configured click delay it writes that value to the shared SettingsModel and requests a save;
 * every such button shows its check only when the shared value matches its own.
 */
using System.Linq;
using DG.Tweening;
using TouchScript;
using Unity.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Settings
{
    public class ChoiceDeckButtonPresenter : MonoBehaviour
    {
        public bool IsOnlyDeck;
        Button _button;
        GameObject _check;

        void Awake()
        {
            _button = GetComponent<Button>();
            _check = gameObject.Descendants().First((x) => x.name == "Check");

            _button
                .OnClickAsObservable()
                .DelayFrame(Common.AppConfig.ClickDelay)
                .Subscribe(_ =>
                {
                    Common.SoundManager.Instance.PlaySe("Click");
                    ChooseDeck();
                })
                .AddTo(this);

            // ReactiveProperty pushes its current value on subscribe, so the check is set in Awake
            // as well as on each change.
            SettingsModel.IsOnlyDeck
                    .Subscribe(_ =>
                    {
                        UpdateCheck();
                    })
                    .AddTo(this);
        }

        void ChooseDeck()
        {
            SettingsModel.IsOnlyDeck.Value = IsOnlyDeck;
            SettingsModel.SaveSubject.OnNext(Unit.Default);
        }

        void UpdateCheck()
        {
            if (SettingsModel.IsOnlyDeck.Value == IsOnlyDeck)
            {
                _check.transform.DOScale(Vector2.one, 0.2f).SetEase(Ease.OutBack);
            }
            else
            {
                _check.transform.DOScale(Vector2.zero, 0.2f);
            }

            // The check is hidden at once, so its shrink is never seen, but the tween still zeroes
            // its scale, so a later selection grows it from zero.
            _check.SetActive(SettingsModel.IsOnlyDeck.Value == IsOnlyDeck);
        }
    }
}
