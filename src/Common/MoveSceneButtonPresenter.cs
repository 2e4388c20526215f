/*
 * Makes a Button load the scene named in the inspector, on click or, if enabled, on the Escape
 * key. With the ripple effect, a scale-up and fade animation plays before OnClick. Without it, the
 * click is delayed by AppConfig.ClickDelay frames. Subclasses override OnClick or the two
 * IsMoveScene checks to control whether the move happens. MoveScene plays the click sound and then
 * loads the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Unity.Linq;
using System.Linq;
using DG.Tweening;

namespace Common {
    public class MoveSceneButtonPresenter : MonoBehaviour {
        private Button _button;
        private Image _touchImage;
        private CanvasGroup _touchCanvasGroup;
        [SerializeField]
        private string _nextScene;
        [SerializeField]
        private bool _moveOnBackButton;
        [SerializeField]
        private bool _rippleEffect;

        protected virtual void Awake() {
            _button = GetComponent<Button>();

            if (_rippleEffect) {
                // First() throws if no descendant is named "TouchImage", so a ripple button needs
                // such a child with an Image and a CanvasGroup. Setting alpha to 0 keeps it hidden
                // until clicked.
                _touchImage = gameObject.Descendants().First(x => x.name == "TouchImage").GetComponent<Image>();
                _touchCanvasGroup = _touchImage.GetComponent<CanvasGroup>();
                _touchCanvasGroup.alpha = 0f;
            }

            if (_rippleEffect) {
                _button.OnClickAsObservable()
                .Subscribe(_ => {
                    // The image grows from zero to full size in 0.1 s with an overshoot, then
                    // fades out over 0.1 s, and only then does OnClick run, about 0.2 s after the
                    // click.
                    _touchCanvasGroup.alpha = 1f;
                    _touchImage.transform.localScale = Vector3.zero;
                    _touchImage.transform.DOScale(Vector2.one, 0.1f).SetEase(Ease.OutBack).OnComplete(() => {
                        DOTween.To(() => _touchCanvasGroup.alpha, b => _touchCanvasGroup.alpha = b, 0f, 0.1f).OnComplete(OnClick);
                    });
                }).AddTo(this);
            } else {
                // Example: with ClickDelay 4, OnClick runs four frames after the click.
                _button.OnClickAsObservable().DelayFrame(AppConfig.ClickDelay).Subscribe(_ => {
                    OnClick();
                }).AddTo(this);
            }

            this.UpdateAsObservable()
                .Where(_ => Input.GetKeyDown(KeyCode.Escape))
                .Subscribe(_ => {
                    // Escape skips the ripple and the frame delay and calls OnClick directly, so
                    // any subclass gating in OnClick still applies.
                    if (IsMoveSceneByBackButton()) {
                        OnClick();
                    }
                })
                .AddTo(this);
        }

        protected virtual void OnClick() {
            if (IsMoveSceneByClick()) {
                MoveScene();
            }
        }

        protected void MoveScene() {
            SoundManager.Instance.PlaySe("Click");
            UnityEngine.SceneManagement.SceneManager.LoadScene(_nextScene);
        }

        protected virtual bool IsMoveSceneByClick() {
            return true;
        }

        protected virtual bool IsMoveSceneByBackButton() {
            return _moveOnBackButton;
        }
    }
}
