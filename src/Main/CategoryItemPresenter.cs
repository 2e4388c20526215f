/*
 * Drives one tab in the category bar. It finds its button, label and icon under its own object,
 * and shows the assigned category's localized name and icon. It marks itself selected by comparing
 * its sibling position with the shared selected index. A click writes that position into the
 * shared index and the stored tab index, and every tab observing the index then recomputes its
 * state. The tab that matches refills the shared deck card list for its category. A tab is tied to
 * the selection by its position among its siblings, not by its category object.
 */
using System;
using System.Linq;
using Common;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Unity.Linq;

namespace Main
{
    public class CategoryItemPresenter : MonoBehaviour
    {
        private Button _button;
        private Text _text;
        private Image _image;
        public ReactiveProperty<Category> Category = new ReactiveProperty<Category>();

        private void Awake()
        {
            // Each lookup uses First, so a prefab that lacks a descendant named "Background",
            // "Text" or "Image" throws here.
            _button = gameObject.Descendants().First(x => x.name == "Background").GetComponent<Button>();
            _text = gameObject.Descendants().First(x => x.name == "Text").GetComponent<Text>();
            _image = gameObject.Descendants().First(x => x.name == "Image").GetComponent<Image>();
            
            _button.OnClickAsObservable().Subscribe(_ => ChooseCategory()).AddTo(this);
            CategoryModel.SelectedIndex.Subscribe(_ => UpdateIsActive()).AddTo(this);
            Category.Subscribe(_ => UpdateCategory()).AddTo(this);
        }

        private void UpdateCategory()
        {
            // Category stays null until the scroll view assigns it after instantiating the tab, so
            // early calls do nothing.
            if (Category.Value == null) return;
            _text.text = LocalizeManager.Instance.Localize(Category.Value.category);
            switch (Category.Value.category)
            {
                case "original":
                    _image.sprite = Resources.Load<Sprite>("Sprites/Picture");
                    _image.rectTransform.sizeDelta = new Vector2(20f, 20f);
                    _image.color = Color.black;
                    break;
                case "history":
                    _image.sprite = Resources.Load<Sprite>("Sprites/History");
                    _image.rectTransform.sizeDelta = new Vector2(20f, 20f);
                    _image.color = Color.black;
                    break;
                default:
                    // The category's first card becomes the icon; First throws if the category has
                    // no cards.
                    var card = CardManager.CategorizedCards(Category.Value.category).First();
                    _image.sprite = SpriteManager.GetSprite(card);
                    _image.rectTransform.sizeDelta = new Vector2(28f, 28f);
                    _image.color = Color.white;
                    break;
            }
        }

        private void UpdateIsActive()
        {
            // The matching tab refills the deck and then turns itself non-interactable, so the
            // selected tab can't be clicked again while every other tab stays clickable.
            if (transform.GetSiblingIndex() == CategoryModel.SelectedIndex.Value) UpdateDeck();
            _button.interactable = transform.GetSiblingIndex() != CategoryModel.SelectedIndex.Value;
        }

        private void ChooseCategory()
        {
            SoundManager.Instance.PlaySe("Click");
            CategoryModel.SelectedIndex.Value = transform.GetSiblingIndex();
            PlayerDataStore.Instance.TabIndex = transform.GetSiblingIndex();
        }

        private void UpdateDeck()
        {
            if (Category.Value == null) return;
            switch (Category.Value.category)
            {
                case "history":
                    DeckCardModel.Cards.Clear();
                    foreach (var card in PlayerDataStore.Instance.HistoryCards) DeckCardModel.Cards.Add(card);
                    break;
                case "original":
                    DeckCardModel.Cards.Clear();
                    foreach (var card in PlayerDataStore.Instance.OriginalCards) DeckCardModel.Cards.Add(card);
                    break;
                default:
                    DeckCardModel.Cards.Clear();
                    foreach (var card in CardManager.CategorizedCards(Category.Value.category)) DeckCardModel.Cards.Add(card);
                    break;
            }
        }
    }
}
