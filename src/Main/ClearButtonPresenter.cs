/*
 * Enables the clear button only while the big-card list holds cards; a click empties that list and
 * the pending sound card queue. Start runs the check once because the count observer reacts only
 * to later changes.
 */
using System;
using Common;
using UniRx;

namespace Main
{
    public class ClearButtonPresenter : ButtonMonoBehaviour
    {
        protected override void Awake()
        {
            base.Awake();
            button.OnClickAsObservable().Subscribe(_ => ClearBigCard()).AddTo(this);
            BigCardModel.Cards.ObserveCountChanged(false).Subscribe(_ => UpdateAvailability()).AddTo(this);
        }

        private void Start()
        {
            UpdateAvailability();
        }

        private static void ClearBigCard()
        {
            BigCardModel.ClearCards();
            SoundManager.Instance.CardQueue.Clear();
            SoundManager.Instance.PlaySe("Remove");
        }

        private void UpdateAvailability()
        {
            var isActive = !(BigCardModel.Cards.Count == 0);
            updateInteractable(isActive);
            // The button is hidden in the credits state, but this check runs only on count changes
            // and Start, not on state changes.
            gameObject.SetActive(!(StateModel.State.Value == State.Credits));
        }
    }
}
