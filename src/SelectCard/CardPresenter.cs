/*
 * Drives one card button, used either as a deck card or as a chosen big card depending on the flag
 * passed to SetAttribute. Pressing a deck card queues its voice, appends it to BigCardModel.Cards,
 * records it in the player's history and saves. Pressing a big card's cancel button removes it
 * from that list by its position among its siblings. Every change to the shared list makes deck
 * cards recheck whether they can still be pressed. SetAttribute has to run after Awake, because it
 * uses the child components that Awake looks up.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using UniRx;
using Unity.Linq;
using Common;


namespace SelectCard
{
    /// <summary>
    /// 中カード。大カード。役を表示していき、大カードになる
    /// </summary>
    public class CardPresenter : MonoBehaviour
    {
        private Image _image;
        private Text _text;
        private Button _button;
        private readonly BoolReactiveProperty _isSelectedCard = new BoolReactiveProperty(false);  // 大カードの場合true, 小カードの場合false
        private GameObject _puff;
        private Button _cancelButton;           // 大カードのみ表示
        private Shadow _buttonImageShadow;

        private Card _card;

        public void Awake()
        {
            _button = GetComponent<Button>();
            // Children are found by object name, and First throws if the prefab lacks any of these
            // names.
            _buttonImageShadow = this.gameObject.Descendants().Where(x => x.name == "ButtonImage").First().GetComponent<Shadow>();
            _image = this.gameObject.Descendants().Where(x => x.name == "Image").First().GetComponent<Image>();
            _text = this.gameObject.Descendants().Where(x => x.name == "Text").First().GetComponent<Text>();
            _puff = this.gameObject.Descendants().Where(x => x.name == "Puff").First();
            _cancelButton = this.gameObject.Descendants().Where(x => x.name == "CancelButton").First().GetComponent<Button>();

            // The list is static, so AddTo(this) ends each subscription when this object is
            // destroyed; add, remove and reset all lead to the same recheck.
            BigCardModel.Cards.ObserveAdd().Subscribe(e =>
            {
                UpdateActive();
            }).AddTo(this);

            BigCardModel.Cards.ObserveRemove().Subscribe(e =>
            {
                UpdateActive();
            }).AddTo(this);

            BigCardModel.Cards.ObserveReset().Subscribe(_ =>
            {
                UpdateActive();
            }).AddTo(this);

            _isSelectedCard.Subscribe(_ =>
            {
                UpdateCancelButton();
            }).AddTo(this);

            _button.OnClickAsObservable().Subscribe(_ =>
            {
                SoundManager.Instance.PlaySe("Click");

                PlayVoice();
                SelectedToBigCard();
            });

            _cancelButton.OnClickAsObservable().Subscribe(_ =>
            {
                SoundManager.Instance.PlaySe("Remove", 0.4f, false, true);

                RemoveCard();
            });
        }

        private void Start()
        {
            _puff.SetActive(false);
        }

        private void UpdateCancelButton()
        {
            _cancelButton.gameObject.SetActive(_isSelectedCard.Value);
        }

        public void SetAttribute(Card card, Transform parent, bool isSelectedCard)
        {
            _card = card;
            _isSelectedCard.Value = isSelectedCard;

            _image.sprite = SpriteManager.GetSprite(card);
            _text.text = card.LocalizedDescription();

            this.GetComponent<RectTransform>().SetParent(parent);
            this.GetComponent<RectTransform>().localScale = Vector3.one;

            UpdateActive();
        }

        private void PlayVoice()
        {
            SoundManager.Instance.CardQueue.Clear();
            SoundManager.Instance.CardQueue.Add(_card);
        }

        /// <summary>
        /// 役カードを押すと大カード
        /// </summary>
        private void SelectedToBigCard()
        {
            // Does nothing once eight cards are chosen, or when this presenter is itself a big
            // card.
            if (BigCardModel.IsMaxCards() || _isSelectedCard.Value) { return; }

            BigCardModel.Cards.Add(_card);
            // Fired after the add, so listeners see the updated list.
            BigCardModel.SaveSubject.OnNext(Unit.Default);

            PlayerDataStore.Instance.AddHistory(_card);
            PlayerDataStore.Save();
        }

        /// <summary>
        /// 新しいカードが出現したときに押したら游性するかどうか決定する(小カードのみ)
        /// 既に大カードの場合は押されたorcategoryが変わったら選択が解除されるタイミングがないのでupdateActiveは必要ない
        /// </summary>
        private void UpdateActive()
        {
            // Big cards stay pressable. Before SetAttribute runs, _card is null, so list events
            // that arrive that early are ignored.
            if (_card == null || _isSelectedCard.Value) { return; }

            // Example: if the list already holds an equal card, All returns false and the button
            // is disabled; with an empty list All is true and the button is enabled.
            var active = BigCardModel.Cards.All(card => !_card.Equals(card));

            // Even a card that has not been chosen is disabled once the list holds eight.
            if (BigCardModel.IsMaxCards()) { active = false; }

            _button.interactable = active;
            _buttonImageShadow.enabled = active;
        }

        private void RemoveCard()
        {
            // The sibling index is used as the list index. This depends on DeckContentPresenter
            // placing each big card at its list index inside the same container.
            int index = this.transform.GetSiblingIndex();
            BigCardModel.Cards.RemoveAt(index);
            BigCardModel.SaveSubject.OnNext(Unit.Default);
        }
    }
}
