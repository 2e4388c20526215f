/*
 * Keeps the photo-taking panel active only while State is TakePhoto, reapplying this rule on every
 * State change.
 */
using UniRx;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace CreateCard
{
    public class TakePhotoPresenter : MonoBehaviour
    {
        private void Awake()
        {
            StateModel.State.Subscribe(_ => UpdateAvailability()).AddTo(this);
        }

        private void UpdateAvailability()
        {
            gameObject.SetActive(StateModel.State.Value == State.TakePhoto);
        }
    }
}
