/*
 * Runs the delete-confirmation dialog from DeleteConfirmationModel.State. Entering Confirmation
 * fades the dialog in and pops its buttons, and any other state deactivates it. OK removes the
 * selected card from EditCardModel.Cards and the saved player data, then sets the state to Top.
 * Close, and Escape while the dialog is in Confirmation, fade the dialog out first and set Top
 * only when the fade finishes. A DeleteCardPresenter is attached to the CardUI child so its
 * preview follows the selected card.
 */
using Common;
using DG.Tweening;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Unity.Linq;

namespace EditCard
{
    public class DeleteConfirmationPresenter : MonoBehaviour
    {
        CanvasGroup _canvasGroup;

        Button _okButton;
        Button _closeButton;

        GameObject _card;

        void Awake()
        {
            _canvasGroup = GetComponent <CanvasGroup>();

            _okButton     = gameObject.Descendants().First(x => x.name == "OkButton")    .GetComponent<Button>();
            _closeButton  = gameObject.Descendants().First(x => x.name == "CloseButton") .GetComponent<Button>();
            _card         = gameObject.Descendants().First(x => x.name == "CardUI");
            // Added at runtime, so the CardUI prefab itself needs no presenter component.
            _card.AddComponent<DeleteCardPresenter>();

            // Both buttons act AppConfig.ClickDelay frames after the click, not on the click
            // frame.
            _okButton.OnClickAsObservable()
                .DelayFrame(AppConfig.ClickDelay)
                .Subscribe(_ => {
                    SoundManager.Instance.PlaySe("Remove");
                    DeleteCard();
                })
                .AddTo(this);

            _closeButton.OnClickAsObservable()
                .DelayFrame(AppConfig.ClickDelay)
                .Subscribe(_ => {
                    SoundManager.Instance.PlaySe("Click");
                    Close();
                })
                .AddTo(this);

            this.UpdateAsObservable()
                .Where(_ => Input.GetKeyDown(KeyCode.Escape)) // バックボタン
                .Subscribe(_ => {
                    // Escape is ignored unless the dialog is in Confirmation.
                    if (DeleteConfirmationModel.State.Value == State.Confirmation) {
                        SoundManager.Instance.PlaySe("Click");
                        Close();
                    }
                })
                .AddTo(this);

            // A ReactiveProperty pushes its current value on subscribe, so SetAvailability also
            // runs once in Awake and hides the dialog unless it is already in Confirmation.
            DeleteConfirmationModel.State
                .Subscribe(_ => SetAvailability())
                .AddTo(this);
        }

        void SetAvailability()
        {
            var active = DeleteConfirmationModel.State.Value == State.Confirmation;
            if (active) {
                DOTween.To(() => _canvasGroup.alpha, (float a) => _canvasGroup.alpha = a, 1.0f, 0.3f);
                SoundManager.Instance.PlaySe("Confirm");
                // Buttons start at zero scale, and OutBack overshoots slightly before settling at
                // one, giving a 0.2 s pop-in.
                _okButton   .transform.localScale = Vector2.zero;
                _closeButton.transform.localScale = Vector2.zero;
                _okButton   .transform.DOScale(Vector2.one, 0.2f).SetEase(Ease.OutBack);
                _closeButton.transform.DOScale(Vector2.one, 0.2f).SetEase(Ease.OutBack);
            }
            // Deactivation is immediate, which is why Close delays setting Top until its fade has
            // completed.
            gameObject.SetActive(active);
        }
        void Close() {
            DOTween.To(() => _canvasGroup.alpha, (float a) => _canvasGroup.alpha = a, 0.0f, 0.2f)
                .OnComplete(()=> DeleteConfirmationModel.State.Value = State.Top);
        }

        static void DeleteCard()
        {
            var card = DeleteConfirmationModel.DeleteCard.Value;
            // This removal fires ObserveRemove, which OriginalCardPresenter uses to destroy the
            // matching card object.
            EditCardModel.Cards.Remove(card);

            PlayerDataStore.Instance.DeleteOriginal(card);
            PlayerDataStore.Save();

            DeleteConfirmationModel.State.Value = State.Top;

        }

    }
}
