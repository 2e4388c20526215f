/*
 * Shows the recording time left on a slider that starts full and drains to empty over
 * MicModel.MaxRecordTime. MicModel.IsTakingVoice starts and stops it, but only during TakeVoice.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace CreateCard
{
    public class VoiceSliderPresenter : MonoBehaviour
    {
        private Slider _slider;
        private readonly float _maxTime = MicModel.MaxRecordTime;
        private float _startTime;
        private IEnumerator _coroutine;
        
        void Awake()
        {
            _slider = GetComponent<Slider>();
            
            MicModel.IsTakingVoice.Subscribe(_ => StartStopRecording()).AddTo(this);
        }

        private void OnEnable()
        {
            _slider.value = 1;
        }

        private void StartStopRecording()
        {
            if (StateModel.State.Value != State.TakeVoice)
            {
                return;
            }
            
            // The enumerator is kept so that StopCoroutine halts this exact run before the bar is
            // reset.
            if (MicModel.IsTakingVoice.Value)
            {
                _coroutine = Play();
                StartCoroutine(_coroutine);
            }
            else
            {
                StopCoroutine(_coroutine);
                Stop();
            }
        }

        private IEnumerator Play()
        {
            _startTime = Time.time;
            while (_maxTime > Time.time - _startTime)
            {
                // With a 10 s limit, 2.5 s after the start the value is 1 - 2.5 / 10 = 0.75; a
                // limit of zero skips the loop.
                _slider.value = 1- (Time.time - _startTime) / _maxTime;
                yield return null;
            }

            // The bar refills when time runs out.
            Stop();
        }

        private void Stop()
        {
            _slider.value = 1;
        }
    }
}
