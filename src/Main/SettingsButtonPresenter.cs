/*
 * Opens the Settings scene only after a long press and shows a draining time gauge while the
 * pointer is held. Pointer down restarts a 50 ms timer that subtracts real elapsed time from the
 * shared gauge seconds. It also sets the long-press trigger's interval to the same maximum, so the
 * gauge and the trigger run out together. Pointer up stops the timer and hides the gauge. Awake
 * also fetches pointer down and up triggers, so the object must carry both.
 */
using System;
using Common;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Main
{
    [RequireComponent(typeof(ObservableLongPointerDownTrigger))]
    public class SettingsButtonPresenter : MonoBehaviour
    {
        private ObservableLongPointerDownTrigger _trigger;
        private IDisposable _timer;
        private DateTime _previousTime;
        
        private void Awake()
        {
            _trigger = GetComponent<ObservableLongPointerDownTrigger>();
            GetComponent<ObservablePointerDownTrigger>().OnPointerDownAsObservable()
                                                        .Subscribe(_ => ActivateGauge()).AddTo(this);
            GetComponent<ObservablePointerUpTrigger>().OnPointerUpAsObservable()
                                                      .Subscribe(_ => DeactivateGauge()).AddTo(this);
            GetComponent<ObservableLongPointerDownTrigger>().OnLongPointerDownAsObservable()
                                                            .Subscribe(_ => GoToSettings()).AddTo(this);
        }

        private void Start()
        {
            gameObject.SetActive(!(StateModel.State.Value == State.Credits));
        }

        private static void GoToSettings()
        {
            SoundManager.Instance.PlaySe("Click");
            SceneManager.LoadScene("Settings");
        }

        private void ActivateGauge()
        {
            // Disposing any earlier timer first keeps repeated presses from running two timers at
            // once.
            _timer?.Dispose();
            _previousTime = DateTime.Now;
            _timer = Observable.Interval(TimeSpan.FromMilliseconds(50))
                               .TakeUntilDestroy(this)
                               .Subscribe(_ => Decrease());
            TimeGaugeModel.IsActive.Value = true;
            TimeGaugeModel.Seconds.Value = TimeGaugeModel.MaxSeconds;
            this._trigger.IntervalSecond = TimeGaugeModel.MaxSeconds;
        }

        private void DeactivateGauge()
        {
            _timer?.Dispose();
            TimeGaugeModel.IsActive.Value = false;
        }

        private void Decrease()
        {
            // The gauge measures wall-clock time between ticks instead of assuming 50 ms, so it
            // stays accurate when ticks arrive late. For example, a tick that comes 70 ms after
            // the previous one subtracts 0.07 seconds.
            var delta = (float)(DateTime.Now - _previousTime).TotalSeconds;
            _previousTime = DateTime.Now;
            TimeGaugeModel.Seconds.Value -= delta;
        }
    }
}
