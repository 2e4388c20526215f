/*
 * Starts the choose-from-photos path of card creation. In the editor a click goes straight to
 * ChoosePhoto, which writes a bundled illustration to a temporary PNG and passes it to SetImage.
 * On Android the click first calls the native permission checker on the UI thread with localized
 * dialog text, and ChoosePhoto opens the device camera roll. SetImage copies the chosen file into
 * the card's temporary image slot, moves State to TakeVoice and signals that the image step is
 * finished.
 */
using System.IO;
using Common;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace CreateCard
{
    public class GoToChoosePhotoButtonPresenter : MonoBehaviour
    {
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
            _button.OnClickAsObservable().Subscribe(_ =>
            {
                if (Application.isEditor)
                {
                    ChoosePhoto(string.Empty);
                }
                else
                {
                    // The three localized strings go to the native permission call as title,
                    // message and button label, together with the "photo" tag.
                    var title = LocalizeManager.Instance.Localize("permissionPhotoTitle");
                    var message = LocalizeManager.Instance.Localize("permissionPhotoMessage");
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

                                // The Java call is posted to the Android UI thread through
                                // runOnUiThread, and the class handle is disposed inside the
                                // runnable, after the call that still needs it.
                                context.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                                {
                                    nativeDialog.CallStatic("requestCameraPermission", context, "photo", title, message,
                                        button);
                                    nativeDialog.Dispose();
                                }));
                            }

                            break;
                    }
                }
            }).AddTo(this);
        }

        public void ChoosePhoto(string message)
        {
            SoundManager.Instance.PlaySe("Click");

            if (Application.isEditor)
            {
                var texture = Resources.Load("Illust/act01") as Texture2D;
                // Writing the illustration under temporaryCachePath gives SetImage a file path to
                // copy, the only input it takes.
                var temp = Application.temporaryCachePath + "/temporary.png";
                var png = texture.EncodeToPNG();
                File.WriteAllBytes(temp, png);
                SetImage(temp);
            }
            else
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                        break;
                    case RuntimePlatform.Android:
                        var cameraRoll =
                            new AndroidJavaClass("jp.co.zaltalix.cardtalk.androidlibrary.CameraRoll");
                        {
                            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                            var context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                            context.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                            {
                                cameraRoll.CallStatic("openCameraRoll", context);
                                cameraRoll.Dispose();
                            }));
                        }

                        break;
                    default:
                        // Platforms other than the editor, iPhone and Android throw here.
                        throw new System.ArgumentOutOfRangeException();
                }
            }
        }

        public void SetImage(string imagePath)
        {
            // The copy overwrites any image left from an earlier attempt and finishes before State
            // changes, so TakeVoice subscribers and FinishScreenshotSubject listeners run with the
            // file already in place.
            File.Copy(imagePath, OriginalCardManager.TempImageFile, true);
            StateModel.State.Value = State.TakeVoice;
            ScreenshotModel.FinishScreenshotSubject.OnNext(Unit.Default);
        }
    }
}
