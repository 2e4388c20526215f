/*
 * Drives the card preview. On each state change it shows an editable input field in place of the
 * read-only text during InputText. When a screenshot finishes or InputText begins, it reloads the
 * card image from the temporary image file. Edits are copied into CreatedCardModel.Text as they
 * are typed, and the play button asks for the recorded voice to be replayed.
 */
using System.IO;
using Common;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using Unity.Linq;

namespace CreateCard {
	public class CreatedCardPresenter : MonoBehaviour {
		private Image _image;
		private InputField _inputField;
		private Button _playButton;
		private Text _text;

		private void Awake() {
			_image = gameObject.Descendants().First(x => x.name == "Image").GetComponent<Image>();
			_text = gameObject.Descendants().First(x => x.name == "Text").GetComponent<Text>();
			_inputField = gameObject.Descendants().First(x => x.name == "InputField").GetComponent<InputField>();
			_playButton = gameObject.Descendants().First(x => x.name == "PlayButton").GetComponent<Button>();

			StateModel.State.Subscribe(_ => { UpdateUi(); }).AddTo(this);
			ScreenshotModel.FinishScreenshotObservable.Subscribe(_ => { UpdateImage(); }).AddTo(this);
			_playButton.OnClickAsObservable().Subscribe(_ => { Speak(); }).AddTo(this);
			_inputField.OnValueChangedAsObservable().Subscribe( _ => { StoreField(); }).AddTo(this);
		}

		private void UpdateImage() {
			// Outside TakeVoice, InputText and ConfirmVoice the image is only tinted black; its
			// sprite is left unchanged.
			if (StateModel.State.Value != State.TakeVoice
				&& StateModel.State.Value != State.InputText && StateModel.State.Value != State.ConfirmVoice) {
				_image.color = Color.black;
			} else {
				_image.color = Color.white;
				// The 2x2 size is a placeholder, because LoadImage resizes the texture to the
				// decoded image.
				var tex = new Texture2D(2, 2);
				tex.LoadImage(File.ReadAllBytes(OriginalCardManager.TempImageFile));
				_image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), 0.5f * Vector2.one);
			}
		}

		private void UpdateUi() {
			if (StateModel.State.Value == State.InputText) {
				_text.gameObject.SetActive(false);
				_inputField.gameObject.SetActive(true);
				// Gives the field focus so typing can start at once.
				_inputField.Select();
				_playButton.gameObject.SetActive(true);
			} else {
				_text.gameObject.SetActive(true);
				_inputField.gameObject.SetActive(false);
				_playButton.gameObject.SetActive(false);
			}
			
			if (StateModel.State.Value == State.InputText) {
				UpdateImage();
			}
		}

		private static void Speak() {
			MicModel.PlayVoiceSubject.OnNext(Unit.Default);
		}

		private void StoreField() {
			CreatedCardModel.Text.Value = _inputField.text;
		}
	}
}
