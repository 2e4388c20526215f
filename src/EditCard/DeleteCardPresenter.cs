/*
 * Shows the card picked for deletion inside the confirmation dialog, redrawing its image and
 * localized description whenever DeleteConfirmationModel.DeleteCard changes. Clicking the card
 * plays a click sound and makes that card the only entry in SoundManager's CardQueue. Start hides
 * the puff and cancel-button children, so they begin hidden.
 */
using Common;
using DG.Tweening;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Unity.Linq;

namespace EditCard
{
    public class DeleteCardPresenter : MonoBehaviour
    {
        Button _button;
        Image  _image;
        Text   _text;
        GameObject _puff;
        GameObject _cancelButton;
        Card   _card;
        /// <summary>
        /// Each lookup uses First, so Awake throws if no descendant named Image, Text, Puff or
        /// CancelButton exists.
        /// </summary>
        void Awake()
        {
            _button = GetComponent <Button>();
            _image  = gameObject.Descendants().First(x => x.name == "Image" ).GetComponent<Image>();
            _text   = gameObject.Descendants().First(x => x.name == "Text") .GetComponent<Text>();
            _puff   = gameObject.Descendants().First(x => x.name == "Puff");
            _cancelButton = gameObject.Descendants().First(x => x.name == "CancelButton");
            DeleteConfirmationModel.DeleteCard
                .Subscribe(_ => UpdateCard())
                .AddTo(this);
            _button.OnClickAsObservable()
                .Subscribe(_ => {
                    SoundManager.Instance.PlaySe("Click");
                    // Clearing before adding leaves the clicked card as the queue's sole entry.
                    SoundManager.Instance.CardQueue.Clear ();
                    SoundManager.Instance.CardQueue.Add(_card);
                })
                .AddTo(this);
        }
        void Start ()
        {
            _puff.SetActive(false);
            _cancelButton.SetActive(false);
        }
        void UpdateCard()
        {
            _card   = DeleteConfirmationModel.DeleteCard.Value;
            // On null the previously drawn card stays on screen.
            if (_card == null) return;
            _image.sprite = SpriteManager.GetSprite(_card);
            _text.text = _card.LocalizedDescription();
            // Resets the card to full size each time a new card is shown.
            GetComponent<RectTransform>().localScale = Vector3.one;
        }
    }
}
