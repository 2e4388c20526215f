/*
 * Handles the button that finishes card creation: it hides on entering InputText, pops in once
 * CreatedCardModel.Text is non-empty and shrinks back when the text is cleared. A click saves a
 * new card built from that text and returns to the EditCard scene.
 */
using System;
using Common;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace CreateCard
{
    public class FinishButtonPresenter : MonoBehaviour
    {
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
            // ThrottleFirst keeps only the first click in any 200 ms window, so a double tap
            // creates one card, and the work runs AppConfig.ClickDelay frames later.
            _button.OnClickAsObservable()
                .ThrottleFirst(TimeSpan.FromMilliseconds(200))
                .DelayFrame(AppConfig.ClickDelay)
                .Subscribe(_ => FinishCreatingCard())
                .AddTo(this);

            StateModel.State.Subscribe(x =>
            {
                if (x != State.InputText) return;
                transform.localScale = Vector3.zero;
            }).AddTo(this);

            CreatedCardModel.Text.Subscribe(x =>
            {
                gameObject.SetActive(true);
                if (x.Length == 0)
                {
                    transform.DOScale(Vector2.zero, 0.2f);
                }
                else
                {
                    transform.DOScale(Vector2.one, 0.2f).SetEase(Ease.OutBack);
                }
            }).AddTo(this);
        }
        
        private static void FinishCreatingCard()
        {
            SoundManager.Instance.PlaySe("Ok", 0);

            var card = OriginalCardManager.CreateCard(CreatedCardModel.Text.Value);
            PlayerDataStore.Instance.AddOriginal(card);
            PlayerDataStore.Save();
            
            // LoadScene completes on the next frame, so setting IsCardCreated just after it still
            // happens before the EditCard scene's objects start.
            SceneManager.LoadScene("EditCard");
            EditCard.EditCardModel.IsCardCreated = true;
        }
    }
}
