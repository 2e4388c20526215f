/*
 * A click waits AppConfig.ClickDelay frames, plays the camera sound and raises
 * ScreenshotModel.DidTakePhotoSubject for its subscribers; the button itself captures nothing.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace CreateCard
{
    public class TakePhotoButtonPresenter : MonoBehaviour
    {
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
            _button.OnClickAsObservable().DelayFrame(Common.AppConfig.ClickDelay).Subscribe(_ => TakePhoto())
                .AddTo(this);
        }

        private static void TakePhoto()
        {
            Common.SoundManager.Instance.PlaySe("Camera");
            ScreenshotModel.DidTakePhotoSubject.OnNext(Unit.Default);
        }
    }
}
