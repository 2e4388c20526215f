using System.Collections;
using System.Linq;
using Common;
using Firebase.Analytics;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace CreateCard {
	public class Manager : MonoBehaviour {
		private readonly float _maxTime = MicModel.MaxRecordTime;

		private AudioSource _audioSource;

		private float _startTime;

		private IEnumerator _coroutine;

		private void Awake() {
			_audioSource = gameObject.AddComponent<AudioSource>();
			// IsTakingVoice toggles recording only while in TakeVoice; every state change stops
			// any playing voice.
			MicModel.IsTakingVoice.Subscribe(_ => { StartStopRecording(); }).AddTo(this);
			MicModel.PlayVoiceObservable.Subscribe(_ => { PlayVoice(); }).AddTo(this);
			StateModel.State.Subscribe(_ => { StopVoice(); }).AddTo(this);
		}

		private void OnEnable() {
			// NotReady is set before Start sets Menu, so Menu is always a real change and
			// subscribers react.
			StateModel.State.Value = State.NotReady;
		}

		private void OnDisable() {
			StopAudio();
		}

		private void Start() {
			StateModel.State.Value = State.Menu;
			DeleteConfirmationModel.State.Value = ConfirmationState.Hide;
			MicModel.IsTakingVoice.Value = false;
			FirebaseAnalytics.LogEvent(
				"l_scene",
				new Parameter("scene", "CreateCard")
			);
		}

		private void StartStopRecording() {
			if (StateModel.State.Value != State.TakeVoice) {
				return;
			}

			if (MicModel.IsTakingVoice.Value) {
				_coroutine = SaveAudioClip();
				StartCoroutine(_coroutine);
			} else {
				StopAudio();
			}
		}

		private void StopAudio() {
			if (_coroutine == null) {
				return;
			}

			StopCoroutine(_coroutine);
			Stop();
		}

		private IEnumerator SaveAudioClip() {
			_audioSource.clip = Microphone.Start(null, false, (int)_maxTime, SoundManager.Instance.MaxFreq);
			// Waits frame by frame until the microphone delivers its first sample, so timing
			// starts at actual capture.
			while (Microphone.GetPosition(null) <= 0) {
				yield return null;
			}

			_startTime = Time.time;

			while (_maxTime > Time.time - _startTime) {
				yield return null;
			}

			Stop();
		}

		public void Stop() {
			Microphone.End(null);

			if (StateModel.State.Value != State.TakeVoice) {
				// A recording left by Back ends here, so the voice step starts a new one.
				MicModel.IsTakingVoice.Value = false;
				return;
			}

			// Keeps only the recorded part of the fixed-length clip, e.g. 2.5 s of a 5 s clip at
			// 44100 Hz mono gives 110250 samples.
			var samples = new float[
				(int)(_audioSource.clip.samples *
					  Mathf.Min(1.0f, (Time.time - _startTime) / _maxTime)) *
				_audioSource.clip.channels];

			_audioSource.clip.GetData(samples, 0);

			// 最大までの余裕を作る
			var peak = SoundManager.Instance.MaxVolume(samples);
			var amplifier = peak > 0 ? 1.0f / peak * 0.98 : 1.0;

			// 不規則に摂動する成分を減らすためにフェードイン・フェードアウトを加える
			var fadeSampleNum = SoundManager.Instance.MaxFreq / 25f;

			// A trailing zero is appended, the first fadeSampleNum samples are dropped, then both
			// ends of the rest ramp linearly; e.g. at 44100 Hz the ramp is 1764 samples (40 ms).
			samples = samples
				.Concat(new[] { 0.0f })
				.Select((x, i) => new { Value = x, Index = i })
				.Where(x => x.Index > fadeSampleNum)
				.Select(x => Mathf.Min(1.0f, (x.Index - fadeSampleNum) / fadeSampleNum) 
               * Mathf.Min(1.0f, (samples.Length - x.Index) / fadeSampleNum) 
               * x.Value * (float) amplifier)
				.ToArray();

			OriginalCardManager.WriteAllBytes(samples);

			StateModel.State.Value = State.ConfirmVoice;
			// A recording that ran its full time ends here too, so Again starts a new one.
			MicModel.IsTakingVoice.Value = false;
		}

		private void PlayVoice() {
			if (_audioSource == null) {
				return;
			}

			var samples = OriginalCardManager.ReadAllBytes(OriginalCardManager.TempAudioFile);
			// Playback assumes mono at MaxFreq, matching how the samples were saved.
			var clip = AudioClip.Create("tmp", samples.Length, 1, SoundManager.Instance.MaxFreq, false);
			clip.SetData(samples, 0);
			SoundManager.Instance.PlayClip(clip);
		}

		private void StopVoice() {
			if (_audioSource == null) {
				return;
			}

			SoundManager.Instance.StopVoice();
		}
	}
}
