/*
 * Shows a filling gauge while TimeGaugeModel.IsActive is true and fades it out when it turns
 * false. Awake finds the child Image named "Gauge" and subscribes to the model for this
 * component's lifetime. Show and Hide both kill any running fill tween and fade sequence first, so
 * each change replaces the animation in progress.
 */
using System.Linq;
using DG.Tweening;
using UniRx;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649

namespace Main
{
    /// <summary>
    /// ゲージ表示のプレゼンター
    /// </summary>
    public class TimeGaugePresenter : MonoBehaviour
    {
        private Image _gaugeImage;

        private Sequence _sequence;

        // ********************************************************************************
        // private method
        // ********************************************************************************
        
        private void Awake()
        {
            // First throws if no descendant is named "Gauge".
            _gaugeImage = this.gameObject.Descendants().First(x => x.name == "Gauge").GetComponent<Image>();
            TimeGaugeModel.IsActive.Subscribe(UpdateAvailability).AddTo(this);
        }
        
        private void Start()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 利用可能になったかどうかを更新
        /// </summary>
        private void UpdateAvailability(bool isActive)
        {
            if (isActive)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// 表示する
        /// </summary>
        private void Show()
        {
            _gaugeImage.DOKill();
            if (_sequence != null)
            {
                _sequence.Kill();
            }
            
            _gaugeImage.fillAmount = 0f;
            // Restores full opacity, since an interrupted Hide fade may leave alpha below 1.
            this.GetComponent<CanvasGroup>().alpha = 1f;
            this.gameObject.SetActive(true);
            
            // Fills from 0 to 1 over MaxSeconds, fast at first then slowing, and hides instantly
            // on completion without fading.
            _gaugeImage.DOFillAmount(1f, TimeGaugeModel.MaxSeconds).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                this.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// 非表示にする
        /// </summary>
        private void Hide()
        {
            _gaugeImage.DOKill();
            if (_sequence != null)
            {
                _sequence.Kill();
            }

            // Kept in a field so a later Show or Hide can kill this fade.
            _sequence = DOTween.Sequence();

            var canvasGroup = this.GetComponent<CanvasGroup>();
            // Fades alpha to 0 over half a second, then deactivates the object.
            _sequence.Append(DOTween.To(() => canvasGroup.alpha, alpha => canvasGroup.alpha = alpha, 0f, 0.5f).OnComplete(() =>
            {
                this.gameObject.SetActive(false);
            }));
        }
    }
}
