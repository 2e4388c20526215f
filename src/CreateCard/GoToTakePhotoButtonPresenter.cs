/*
 * Starts the take-a-photo path: after AppConfig.ClickDelay frames a click plays a sound and, in
 * the editor, calls TakePhoto at once. On Android it instead calls the native permission checker
 * on the UI thread with localized camera-permission text and the "camera" tag. TakePhoto only sets
 * State, and the presenters listening to State switch the visible panel.
 */
using Common;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace CreateCard
{
    public class GoToTakePhotoButtonPresenter : MonoBehaviour
    {
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
            _button.OnClickAsObservable().DelayFrame(AppConfig.ClickDelay).Subscribe(_ =>
            {
                SoundManager.Instance.PlaySe("Click");
                if (Application.isEditor)
                {
                    TakePhoto(string.Empty);
                }
                else
                {
                    var title = LocalizeManager.Instance.Localize("permissionCameraTitle");
                    var message = LocalizeManager.Instance.Localize("permissionCameraMessage");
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
        
                                // runOnUiThread runs the native request on the Android UI thread;
                                // the class handle is disposed inside the runnable, after the call
                                // that uses it.
                                context.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                                {
                                    nativeDialog.CallStatic("requestCameraPermission", context, "camera", title, message,
                                        button);
                                    nativeDialog.Dispose();
                                }));
                            }
        
                            break;
                    }
                }
            }).AddTo(this);
        }

        public void TakePhoto(string message)
        {
            // Setting TakePhoto shows the TakePhotoPresenter panel and hides the Menu-only photo
            // step, because both react to this State.
            StateModel.State.Value = State.TakePhoto;
        }
    }
}
