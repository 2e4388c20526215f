/*
 * Runs a single card object: SetAttributes fills its image and text from a Card, and MetaGesture
 * touch events, wrapped as observables, become BigCardModel events. A removable card follows the
 * finger, reporting each move and the release so BigCardPresenter can reorder or remove it. A tap
 * plays the card's sound. On a removable card the tap also shakes it; on a non-removable card it
 * adds the card to the big cards, unless they are full, and saves it to history. SetPuff and
 * SetShake are driven from BigCardPresenter.
 */
using System;
using System.Linq;
using Common;
using DG.Tweening;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Unity.Linq;

namespace Main
{
	/// <summary>
	/// カードのプレゼンター
	/// </summary>
	public class CardPresenter : MonoBehaviour
	{
		private bool _isRemovable;
		private Image _image;
		private Text _text;
		private Card _card;
		private Button _button;
		private Shadow _buttonImageShadow;
		private MetaGesture _metaGesture;
		private RectTransform _rectTransform;
		/// <summary>
		/// Captured when a touch begins. A touch that ends inside this rect counts as a tap.
		/// </summary>
		private Rect _originalScreenRect;
		private Transform _puff;
		private Button _cancelButton;
		/// <summary>
		/// Lets SetPuff skip repeated activations, since drag-move events call it on every frame.
		/// </summary>
		private bool _isPuffActive;

		private void Awake () 
		{
			_rectTransform = GetComponent<RectTransform>();
			_button = GetComponent<Button>();
			_buttonImageShadow = gameObject.Descendants().First(x => x.name == "ButtonImage").GetComponent<Shadow>();
			_cancelButton = gameObject.Descendants().First(x => x.name == "CancelButton").GetComponent<Button>();
			_image = gameObject.Descendants().First(x => x.name == "Image").GetComponent<Image>();
			_text = gameObject.Descendants().First(x => x.name == "Text").GetComponent<Text>();
			_puff = gameObject.Descendants().First(x => x.name == "Puff").transform;
			_metaGesture = GetComponent<MetaGesture>();

			Observable.FromEvent<EventHandler<MetaGestureEventArgs>, MetaGestureEventArgs>(
					h => (sender, e) => h(e),
					h => _metaGesture.TouchBegan += h,
					h => _metaGesture.TouchBegan -= h)
				.Subscribe(OnTouchBegan)
				.AddTo(this);
			Observable.FromEvent<EventHandler<MetaGestureEventArgs>, MetaGestureEventArgs>(
					h => (sender, e) => h(e),
					h => _metaGesture.TouchMoved += h,
					h => _metaGesture.TouchMoved -= h)
				.Subscribe(OnTouchMoved)
				.AddTo(this);
			Observable.FromEvent<EventHandler<MetaGestureEventArgs>, MetaGestureEventArgs>(
					h => (sender, e) => h(e),
					h => _metaGesture.TouchEnded += h,
					h => _metaGesture.TouchEnded -= h)
				.Subscribe(OnTouchEnded)
				.AddTo(this);

		}

		private void Start()
		{
			_cancelButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// Uses references cached in Awake, which Unity runs during AddComponent, so it can be
		/// called right after the component is added. Removable cards get no target graphic, so
		/// their button has nothing to tint.
		/// </summary>
		public void SetAttributes(Card card,Transform parent,bool isRemovable = false)
		{
			_card = card;
			_image.sprite = SpriteManager.GetSprite(card);
			_text.text = card.LocalizedDescription();
			GetComponent<RectTransform>().SetParent(parent);
			GetComponent<RectTransform>().localScale = Vector3.one;
			_isRemovable = isRemovable;
			if (isRemovable)
			{
				_button.targetGraphic = null;
			}
			SetPuff(false);
		}

		public void SetPuff(bool isActive)
		{
			// A repeated true returns early so the looping punch is not restarted. A false call
			// always resets the puff and hides it.
			if (_isPuffActive && isActive) return;
			_isPuffActive = isActive;
			_puff.transform.localScale = Vector3.one;
			_puff.DOKill();
			_puff.gameObject.SetActive(isActive);
			if (isActive)
			{
				// Loops without end until the DOKill in a later call.
				_puff.DOPunchScale(new Vector3(0.2f, 0.2f), 0.4f, 2).SetLoops(-1);
			}
		}

		public void SetShake(bool isActive)
		{
			// Kills any running tweens and restores scale and rotation before deciding, so false
			// stops a shake in progress and true always starts from rest.
			_rectTransform.DOKill();
			_rectTransform.localScale = Vector3.one;
			_rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
			if (!isActive) return;
			transform.SetAsLastSibling();
			_rectTransform.DOPunchScale(new Vector3(0.5f, 0.5f), 0.5f, 2).SetEase(Ease.OutExpo);
			_rectTransform.DOPunchRotation(new Vector3(0f, 0f, 10f), 0.8f, 10);
		}

		private void OnTouchBegan(MetaGestureEventArgs e)
		{
			// Recorded before the removable check because tap detection on non-removable cards
			// needs it too.
			_originalScreenRect = _rectTransform.GetScreenSpace();
			if (!_isRemovable) return;
			_buttonImageShadow.enabled = false;
			BigCardModel.MovingCardSubject.OnNext(gameObject);
		}

		private void OnTouchMoved(MetaGestureEventArgs e)
		{
			if(!_isRemovable) return;
			// Each move is published so BigCardPresenter can update the trash puff and the
			// left-to-right order.
			transform.position = e.Touch.Position;
			BigCardModel.MovingCardSubject.OnNext(gameObject);
		}

		private void OnTouchEnded(MetaGestureEventArgs e)
		{
			if (_originalScreenRect.Contains(e.Touch.Position))
			{
				SoundManager.Instance.PlaySe("Click");
				SoundManager.Instance.CardQueue.Clear();
				SoundManager.Instance.CardQueue.Add(_card);
				if (_isRemovable)
				{
					SetShake(true);
				}
				else
				{
					// When the model reports full, the tap still plays the card's sound but adds
					// nothing and records no history.
					if(BigCardModel.IsMaxCards()) return;
					BigCardModel.AddedCardSubject.OnNext(_card);
					PlayerDataStore.Instance.AddHistory(_card);
					PlayerDataStore.Save();
				}
			}
			// Reported even after a tap, so BigCardPresenter either relayouts the card or removes
			// it if it ends off the tray.
			if (_isRemovable)
			{
				BigCardModel.MovedCardSubject.OnNext(gameObject);
			}
			_buttonImageShadow.enabled = true;
		}

		public Card GetCard()
		{
			return _card;
		}
	}

}
