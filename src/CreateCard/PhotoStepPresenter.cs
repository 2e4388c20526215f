/*
 * Keeps the photo-step object active only while State is Menu, reapplying this on each State
 * change for as long as the object exists.
 */
using UniRx;
using UnityEngine;

// ReSharper disable once CheckNamespace

namespace CreateCard
{
    public class PhotoStepPresenter : MonoBehaviour
    {
        private void Awake()
        {
            StateModel.State.Subscribe(_ => UpdateAvailability()).AddTo(this);
        }

        private void UpdateAvailability()
        {
            gameObject.SetActive(StateModel.State.Value == State.Menu);
        }
    }
}
