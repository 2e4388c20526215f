/*
 * Enables the play button only while the big-card list has cards. A click plays a sound and
 * signals BigCardModel.SoundPlaySubject so that subscribers play the cards' voices.
 */
using System;
using Common;
using UniRx;

namespace Main
{
    public class PlayButtonPresenter : ButtonMonoBehaviour
    {
        protected override void Awake()
        {
            base.Awake();
            button.OnClickAsObservable().Subscribe(_ =>
            {
                SoundManager.Instance.PlaySe("Click");
                PlayVoices();
                // The button is set interactable again right after signalling, even though its
                // availability otherwise follows the card count.
                updateInteractable(true);
            }).AddTo(this);
            BigCardModel.Cards.ObserveCountChanged(false).Subscribe(_ => UpdateAvailability()).AddTo(this);
        }

        private void Start()
        {
            UpdateAvailability();
        }

        public void PlayVoices()
        {
            BigCardModel.SoundPlaySubject.OnNext(Unit.Default);
        }

        private void UpdateAvailability()
        {
            var isActive = !(BigCardModel.Cards.Count == 0);
            updateInteractable(isActive);
        }
    }
}
