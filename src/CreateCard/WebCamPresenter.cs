/*
 * Shows a live camera feed while the app is in the TakePhoto state and, when a photo is requested,
 * captures the area this panel covers on screen. Start picks front and back devices and starts the
 * back one; Update keeps the image's aspect, mirroring and rotation matched to the running
 * texture. A DidTakePhoto signal starts a coroutine that writes the capture to a temporary PNG and
 * saves it to the device gallery on iOS or Android. It then moves the state to TakeVoice and
 * signals FinishScreenshotSubject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Common;
using UniRx;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CreateCard
{
    public class WebCamPresenter : MonoBehaviour
    {
        private Canvas _canvas;
        private RawImage _image;
        private AspectRatioFitter _fitter;
        private RectTransform _rectTransform;
        private WebCamDevice _frontCameraDevice;
        private WebCamDevice _backCameraDevice;
        private WebCamDevice _activeCameraDevice;
        private WebCamTexture _frontCameraTexture;
        private WebCamTexture _backCameraTexture;
        private WebCamTexture _activeCameraTexture;
        private Vector3 _rotationVector = Vector3.one;

        /// <summary>
        /// Native function linked into the iOS build; it receives the PNG bytes, the localized app
        /// name and the byte count.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void SaveTexture(byte[] textureByte, string appName, int length);

        private void Awake()
        {
            _canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
            _image = gameObject.Descendants().First(x => x.name == "WebCamImage").GetComponent<RawImage>();
            _fitter = gameObject.Descendants().First(x => x.name == "WebCamImage").GetComponent<AspectRatioFitter>();
            _rectTransform = this.GetComponent<RectTransform>();

            StateModel.State.Subscribe(_ =>
            {
                this.UpdateAvailability();
            }).AddTo(this);
            ScreenshotModel.DidTakePhotoObservable.Subscribe(_ =>
            {
                this.SavePhoto();
            }).AddTo(this);
        }
        private void Start()
        {
            if (WebCamTexture.devices.Length == 0) {
                Debug.Log("No devices cameras found");
                return;
            }
            // Device order decides the roles: the last listed device is treated as front and the
            // first as back, so with a single camera both textures use the same device.
            _frontCameraDevice = WebCamTexture.devices.Last();
            _backCameraDevice = WebCamTexture.devices.First();
            _frontCameraTexture = new WebCamTexture(_frontCameraDevice.name);
            _backCameraTexture = new WebCamTexture(_backCameraDevice.name);
            _frontCameraTexture.filterMode = FilterMode.Trilinear;
            _backCameraTexture.filterMode = FilterMode.Trilinear;
            SetActiveCamera(_backCameraTexture);
        }

        void OnDestroy()
        {
            if (_activeCameraTexture != null) {
                _activeCameraTexture.Stop();
            }
            if (_frontCameraTexture != null) {
                _frontCameraTexture.Stop();
            }
            if (_backCameraTexture != null) {
                _backCameraTexture.Stop();
            }
        }

        public void SetActiveCamera(WebCamTexture cameraToUse)
        {
            // The previous texture is stopped before the new one plays, so only one camera runs at
            // a time.
            if (_activeCameraTexture != null)
            {
                _activeCameraTexture.Stop();
            }

            _activeCameraTexture = cameraToUse;
            // The device is looked up by name so Update can read isFrontFacing; if no name matches
            // it stays the default struct, which is not front facing.
            _activeCameraDevice = WebCamTexture.devices.FirstOrDefault(device =>
                device.name == cameraToUse.deviceName
            );

            _image.texture = _activeCameraTexture;
            _activeCameraTexture.Play();
        }

        public void SwitchCamera()
        {
            // Toggles by comparing against the front texture: from front it goes to back, and from
            // anything else to front.
            SetActiveCamera(_activeCameraTexture.Equals(_frontCameraTexture) ? _backCameraTexture : _frontCameraTexture);
        }

        private void Update()
        {
            // A texture that has not started yet reports a placeholder size (e.g. 16x16), so
            // layout waits until a width of at least 100 arrives; with no camera there is none.
            if (_activeCameraTexture == null || _activeCameraTexture.width < 100)
            {
                Debug.Log("Still waiting another frame for correct info...");
                return;
            }

            // For a 1280x720 feed the fitter gets 1.777..., matching the image to the camera's
            // shape.
            _fitter.aspectRatio = (float)_activeCameraTexture.width / _activeCameraTexture.height;

            // The front camera is mirrored across x, and iOS flips y.
            var scaleX = _activeCameraDevice.isFrontFacing ? -1f : 1f;
            var scaleY = 1f;

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                scaleY *= -1f;
            }

            _image.transform.localScale = new Vector3(scaleX, scaleY, 1f);

            // Rotates against the reported angle, so a feed reported at 90 degrees gets z = -90
            // and appears upright.
            _rotationVector.z = -_activeCameraTexture.videoRotationAngle;
            _image.rectTransform.localEulerAngles = _rotationVector;
        }

        private void UpdateAvailability()
        {
            // Runs on every state change, including the current value delivered on subscribe, so
            // the panel is shown only in TakePhoto.
            gameObject.SetActive(StateModel.State.Value == State.TakePhoto);
        }

        private void SavePhoto()
        {
            StartCoroutine(CaptureTextureAsPng());
        }

        private IEnumerator CaptureTextureAsPng()
        {
            // レンダリング終了まで待機
            yield return new WaitForEndOfFrame();

            // The on-screen pixels of this panel's rect are read, so whatever overlays it in the
            // finished frame is captured too; the texture is sized to that rect and destroyed once
            // encoded.
            var rect = _rectTransform.GetScreenRect(_canvas);
            var textureFromCamera = new Texture2D((int) rect.width, (int) rect.height);
            textureFromCamera.ReadPixels (rect, 0, 0);
            var bytes = textureFromCamera.EncodeToPNG ();
            Destroy(textureFromCamera);
            // Written before the platform branches, so the temporary file exists in the editor as
            // well.
            File.WriteAllBytes(OriginalCardManager.TempImageFile, bytes);
            if (!Application.isEditor)
            {
                var appName = LocalizeManager.Instance.Localize("appName");
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                        SaveTexture(bytes, appName, bytes.Length);
                        break;
                    case RuntimePlatform.Android:
                        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        var activity = unityPlayer.GetStatic <AndroidJavaObject> ("currentActivity");
                        var plugin = new AndroidJavaObject("jp.co.zaltalix.cardtalk.androidlibrary.CameraRoll");
                        plugin.CallStatic("saveTexture", activity, appName, bytes);
                        break;
                }
            }

            // Setting the state hides this panel through UpdateAvailability.
            StateModel.State.Value = State.TakeVoice;
            ScreenshotModel.FinishScreenshotSubject.OnNext(Unit.Default);
        }
    }
}
