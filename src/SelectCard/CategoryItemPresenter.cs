/*
 * Shows one category tab. Setting Category fills in its localized label and icon. Pressing the tab
 * makes its category the selected one and stores its tab index in the player data. The tab
 * disables itself while its category is the selected one, and rechecks this whenever the selection
 * changes or CategoryModel's update signal fires.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using System.Linq;
using Common;
using DG.Tweening;
using Unity.Linq;


namespace SelectCard
{
    public class CategoryItemPresenter : MonoBehaviour
    {
        private Button _button;
        private Text _text;
        private Image _image;

        public ReactiveProperty<Category> Category = new ReactiveProperty<Category>();

        private void Awake()
        {
            _button = this.gameObject.Descendants().Where(x => x.name == "Background").First().GetComponent<Button>();
            _text = this.gameObject.Descendants().Where(x => x.name == "Text").First().GetComponent<Text>();
            _image = this.gameObject.Descendants().Where(x => x.name == "Image").First().GetComponent<Image>();

            _button.OnClickAsObservable().Subscribe(_ =>
            {
                ChooseCategory();
            }).AddTo(this);

            CategoryModel.SelectedCategory.Subscribe(_ =>
            {
                UpdateIsActive();
            }).AddTo(this);

            CategoryModel.UpdateObservable.Subscribe(_ =>
            {
                UpdateIsActive();
            }).AddTo(this);

            Category.Subscribe(_ => {
                UpdateCategory();
            }).AddTo(this);
        }

        private void Start()
        {
            UpdateIsActive();
        }


        private void UpdateCategory()
        {
            // Category starts as null, and subscribing in Awake fires at once with that value, so
            // this guard skips the first call.
            if(Category.Value == null) { return; }

            _text.text = LocalizeManager.Instance.Localize(Category.Value.category);
            
            switch(Category.Value.category)
            {
                // The original and history categories use fixed sprites drawn black at 20x20.
                // Every other category borrows the sprite of its first card, drawn at 28x28 in its
                // own colours.
                case "original":
                    _image.sprite = Resources.Load<Sprite>("Sprites/Picture");
                    _image.rectTransform.sizeDelta = new Vector2(20.0f, 20.0f);
                    _image.color = Color.black;
                    break;
                    
                case "history":
                    _image.sprite = Resources.Load<Sprite>("Sprites/History");
                    _image.rectTransform.sizeDelta = new Vector2(20.0f, 20.0f);
                    _image.color = Color.black;
                    break;

                default:
                    // First throws if the category has no cards.
                    var card = CardManager.CategorizedCards(Category.Value.category).First();
                    _image.sprite = SpriteManager.GetSprite(card);
                    _image.rectTransform.sizeDelta = new Vector2(28.0f, 28.0f);
                    _image.color = Color.white;
                    break;
            }
        }

        private void UpdateIsActive()
        {
            _button.interactable = Category.Value != CategoryModel.SelectedCategory.Value;
        }


        private void ChooseCategory()
        {
            SoundManager.Instance.PlaySe("Click");
            CategoryModel.SelectedCategory.Value = Category.Value;
            // IndexOf gives -1 if this category is not in Categories, and that -1 would then be
            // stored.
            PlayerDataStore.Instance.TabIndex = CategoryModel.Categories.IndexOf(Category.Value);
        }

    }
}
