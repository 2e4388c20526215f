/*
 * Shows the voice step panel while State is TakeVoice by fading it in over 0.3 s, and otherwise
 * fades it out over 0.2 s before deactivating it.
 */
using System;
using UniRx;
using DG.Tweening;
using UnityEngine;

// ReSharper disable once CheckNamespace

namespace CreateCard
{
    public class TakeVoicePresenter : MonoBehaviour
    {
        private CanvasGroup _canvasGroup;

        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();

            StateModel.State.Subscribe(_ => UpdateAvailability()).AddTo(this);
        }

        void Start()
        {
            // Start runs after Awake's subscription, so this forces the panel hidden and
            // transparent at first, whatever the subscription did.
            gameObject.SetActive(false);
            _canvasGroup.alpha = 0f;
        }

        private void UpdateAvailability()
        {
            if (StateModel.State.Value == State.TakeVoice)
            {
                gameObject.SetActive(true);
                DOTween.To(() => _canvasGroup.alpha, a => _canvasGroup.alpha = a, 1, 0.3f);
            }
            else
            {
                DOTween.To(() => _canvasGroup.alpha, a => _canvasGroup.alpha = a, 0, 0.2f).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });
            }
        }
    }
}
