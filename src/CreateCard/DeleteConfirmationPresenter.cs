/*
 * Shows a modal that asks whether to delete the card being made, driven entirely by the static
 * DeleteConfirmationModel.State. Every State change runs SetAvailability, which fades and pops the
 * dialog in on Confirmation and hides it otherwise. Cancel and Escape fade out first and only then
 * set State to Hide. OK loads the EditCard scene, and OnDestroy resets State.
 */
using System;
using System.Linq;
using Common;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using Unity.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CreateCard
{
    public class DeleteConfirmationPresenter : MonoBehaviour
    {
        private CanvasGroup _canvasGroup;
        private Button _okButton;
        private Button _cancelButton;

        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();

            // First throws if no descendant has that exact name, so the prefab must contain both
            // OkButton and CancelButton.
            _okButton = gameObject.Descendants().First(x => x.name == "OkButton").GetComponent<Button>();
            _cancelButton = gameObject.Descendants().First(x => x.name == "CancelButton").GetComponent<Button>();

            // Delete runs AppConfig.ClickDelay frames after the click, not within the click frame.
            _okButton.OnClickAsObservable().DelayFrame(AppConfig.ClickDelay).Subscribe(_ => Delete()).AddTo(this);
            _cancelButton.OnClickAsObservable().Subscribe(_ => Close()).AddTo(this);

            DeleteConfirmationModel.State.Subscribe(_ => SetAvailability()).AddTo(this);

            // Update events only arrive while the object is active; the State check limits Escape
            // to the Confirmation state.
            this.UpdateAsObservable().Where(_ => Input.GetKeyDown(KeyCode.Escape))
                .Subscribe(_ =>
                {
                    if (DeleteConfirmationModel.State.Value == ConfirmationState.Confirmation)
                    {
                        SoundManager.Instance.PlaySe("Click");
                        Close();
                    }
                }).AddTo(this);
        }

        private void OnDestroy()
        {
            // The model is static and outlives this scene, so this reset keeps a Confirmation
            // value from carrying over to the next instance.
            DeleteConfirmationModel.State.Value = ConfirmationState.Hide;
        }

        private void SetAvailability()
        {
            var isConfirmation = (DeleteConfirmationModel.State.Value == ConfirmationState.Confirmation);

            if (isConfirmation)
            {
                DOTween.To(() => _canvasGroup.alpha, a => _canvasGroup.alpha = a, 1, 0.3f);
                SoundManager.Instance.PlaySe("Confirm");

                // Both buttons restart from zero scale each time, so the OutBack ease overshoots
                // and settles at full size over 0.2 seconds.
                _okButton.transform.localScale = Vector2.zero;
                _cancelButton.transform.localScale = Vector2.zero;
                _okButton.transform.DOScale(Vector2.one, 0.2f).SetEase(Ease.OutBack);
                _cancelButton.transform.DOScale(Vector2.one, 0.2f).SetEase(Ease.OutBack);
            }
            else
            {
                _canvasGroup.alpha = 0;
            }

            gameObject.SetActive(DeleteConfirmationModel.State.Value == ConfirmationState.Confirmation);
        }

        private void Close()
        {
            SoundManager.Instance.PlaySe("Click");
            DOTween.To(() => _canvasGroup.alpha, a => _canvasGroup.alpha = a, 0, 0.2f).OnComplete(() => DeleteConfirmationModel.State.Value = ConfirmationState.Hide);
        }

        private void Delete()
        {
            SoundManager.Instance.PlaySe("Remove");
            SceneManager.LoadScene("EditCard");
        }
    }
}
