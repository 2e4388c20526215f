/*
 * Shows the voice-confirmation panel only while the state is ConfirmVoice, fading it in and out,
 * and wires its three buttons: OK moves on to text input, Again goes back to recording, and Play
 * asks Manager through MicModel to replay the saved voice. Each click is handled
 * AppConfig.ClickDelay frames after it happens.
 */
using Common;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Unity.Linq;

namespace CreateCard {
	public class ConfirmVoicePresenter : MonoBehaviour {
		private Button _againButton;

		private CanvasGroup _canvasGroup;
		private Button _okButton;
		private Button _playButton;

		private void Awake() {
			_canvasGroup = GetComponent<CanvasGroup>();
			_okButton = gameObject.Descendants().First(x => x.name == "OkButton").GetComponent<Button>();
			_okButton.OnClickAsObservable()
				.DelayFrame(AppConfig.ClickDelay).Subscribe(_ => {
					SoundManager.Instance.PlaySe("Click");
					StateModel.State.Value = State.InputText;
				}).AddTo(this);
			_againButton = gameObject.Descendants().First(x => x.name == "AgainButton").GetComponent<Button>();
			_againButton.OnClickAsObservable()
				.DelayFrame(AppConfig.ClickDelay).Subscribe(_ => {
					SoundManager.Instance.PlaySe("Click");
					StateModel.State.Value = State.TakeVoice;
				}).AddTo(this);
			_playButton = gameObject.Descendants().First(x => x.name == "PlayButton").GetComponent<Button>();
			_playButton.OnClickAsObservable().DelayFrame(AppConfig.ClickDelay).Subscribe(_ => {
				MicModel.PlayVoiceSubject.OnNext(Unit.Default);
			}).AddTo(this);
			StateModel.State.Subscribe(_ => { UpdateAvailability(); }).AddTo(this);
		}

		/// <summary>
		/// Runs after Awake's subscription has already fired with the current state, so the panel
		/// is forced hidden and transparent until ConfirmVoice fades it in.
		/// </summary>
		private void Start() {
			gameObject.SetActive(false);
			_canvasGroup.alpha = 0.0f;
		}

		private void UpdateAvailability() {
			if (StateModel.State.Value == State.ConfirmVoice) {
				gameObject.SetActive(true);
				DOTween.To(() => _canvasGroup.alpha, a => _canvasGroup.alpha = a, 1.0f,
					0.3f);
			} else {
				// The panel is deactivated only when the 0.2 s fade-out completes, so it stays
				// visible while fading.
				DOTween.To(() => _canvasGroup.alpha, a => _canvasGroup.alpha = a, 0.0f,
					0.2f)
					.OnComplete(() => { gameObject.SetActive(false); });
			}
		}
	}
}
