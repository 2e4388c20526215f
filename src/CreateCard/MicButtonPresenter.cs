/*
 * Drives the microphone button that starts and stops voice recording. A click, throttled to one
 * per 200 ms, toggles MicModel.IsTakingVoice in the editor or, on Android, first goes through the
 * native permission checker with the "microphone" tag. Every change of IsTakingVoice redraws the
 * button, so its look follows the model whether the toggle came from this button or from
 * elsewhere.
 */
using System;
using System.Linq;
using Common;
using UniRx;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace

namespace CreateCard
{
    public class MicButtonPresenter : MonoBehaviour
    {
        private Image _image;
        private Button _button;

        private GameObject _micObject;
        private GameObject _stopImageObject;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _button = GetComponent<Button>();

            // First throws if MicImage or StopImage is missing from the button's descendants.
            _micObject = gameObject.Descendants().First(x => x.name == "MicImage");
            _stopImageObject = gameObject.Descendants().First(x => x.name == "StopImage");

            // ThrottleFirst drops further clicks for 200 ms, so a double tap cannot start and
            // immediately stop a recording.
            _button.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(200)).Subscribe(_ =>
            {
                if (Application.isEditor)
                {
                    StartStopTakingVoice(string.Empty);
                }
                else
                {
                    var title = LocalizeManager.Instance.Localize("permissionMicrophoneTitle");
                    var message = LocalizeManager.Instance.Localize("permissionMicrophoneMessage");
                    var button = LocalizeManager.Instance.Localize("settings");

                    switch (Application.platform)
                    {
                        case RuntimePlatform.IPhonePlayer:
                            break;
                        case RuntimePlatform.Android:
                            var nativeDialog =
                                new AndroidJavaClass("jp.co.zaltalix.cardtalk.androidlibrary.PermissionChecker");
                            {
                                var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                                var context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                                // The permission call runs on the Android UI thread, and the class
                                // handle is disposed inside the runnable once the call has used
                                // it.
                                context.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                                {
                                    nativeDialog.CallStatic("requestCameraPermission", context, "microphone", title,
                                        message, button);
                                    nativeDialog.Dispose();
                                }));
                            }

                            break;
                    }
                }
            }).AddTo(this);

            MicModel.IsTakingVoice.Subscribe(_ => UpdateButtonUi()).AddTo(this);
        }

        /// <summary>
        /// Toggling is ignored outside TakeVoice.
        /// </summary>
        public void StartStopTakingVoice(string message)
        {
            if (StateModel.State.Value != State.TakeVoice)
            {
                return;
            }

            // Flipping the flag is the whole effect; VoiceSliderPresenter and UpdateButtonUi both
            // react to the new value.
            MicModel.IsTakingVoice.Value = !MicModel.IsTakingVoice.Value;
        }

        private void UpdateButtonUi()
        {
            // While recording, the button turns red and shows the stop icon; otherwise it turns
            // orange and shows the mic icon, so exactly one icon is active.
            if (MicModel.IsTakingVoice.Value)
            {
                _image.color = AppConfig.RedColor;
                _micObject.SetActive(false);
                _stopImageObject.SetActive(true);
            }
            else
            {
                _image.color = AppConfig.OrangeColor;
                _micObject.SetActive(true);
                _stopImageObject.SetActive(false);
            }
        }
    }
}
