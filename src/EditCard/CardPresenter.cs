/*
 * Displays one stored card as a button in the edit list. SetAttribute binds the card and parents
 * the view. Tapping the card queues it alone for playback in SoundManager, and its cancel button
 * starts the delete confirmation through the shared DeleteConfirmationModel.
 */
using System.Linq;
using Common;
using DG.Tweening;
using UniRx;
using Unity.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace EditCard
{
    public class CardPresenter : MonoBehaviour
    {
        private Image _image;
        private Text _text;
        private Button _button;
        private Button _cancelButton;
        private GameObject _puff;
        private Card _card;

        private void Awake()
        {
            _button = GetComponent<Button>();
            _cancelButton = gameObject.Descendants().First(x => x.name == "CancelButton").GetComponent<Button>();
            _image = gameObject.Descendants().First(x => x.name == "Image").GetComponent<Image>();
            _text = gameObject.Descendants().First(x => x.name == "Text").GetComponent<Text>();
            _puff = gameObject.Descendants().First(x => x.name == "Puff");

            // The queue is cleared first, so it holds only this card after the tap.
            _button.OnClickAsObservable().Subscribe(_ => {
                SoundManager.Instance.PlaySe("Click");
                SoundManager.Instance.CardQueue.Clear();
                SoundManager.Instance.CardQueue.Add(_card);
            }).AddTo(this);
            _cancelButton.OnClickAsObservable().DelayFrame(AppConfig.ClickDelay).Subscribe(_ =>
            {
                SoundManager.Instance.PlaySe("Click");
                this.RemoveCard();
            }).AddTo(this);
        }

        // Start is called before the first frame update
        void Start()
        {
            _puff.SetActive(false);
        }

        public void SetAttribute(Card card, Transform parent)
        {
            // Must run before any tap, because the click handler queues whatever _card holds.
            _card = card;
            _image.sprite = SpriteManager.GetSprite(card);
            _text.text = card.LocalizedDescription();

            // SetParent keeps world position by default, which rescales the object, so local scale
            // is reset to one afterward.
            this.GetComponent<RectTransform>().SetParent(parent);
            this.GetComponent<RectTransform>().localScale = Vector3.one;
        }

        private void RemoveCard()
        {
            // The card is only recorded and the dialog state switched to Confirmation; nothing is
            // removed here.
            DeleteConfirmationModel.DeleteCard.Value = _card;
            DeleteConfirmationModel.State.Value = State.Confirmation;
        }

        public Card GetCard()
        {
            return _card;
        }
    }
}
