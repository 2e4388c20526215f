/*
 * Drives the add-card tile in the edit list. Tapping it opens the CreateCard scene while fewer
 * than three original cards exist or the player has unlocked; otherwise it opens the purchase
 * dialog. A successful purchase sets the unlock flag, and the tile is disabled once the shared
 * card list reaches AppConfig.MaxOriginal.
 */
using System.Linq;
using UnityEngine.SceneManagement;
using Common;
using UniRx;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EditCard
{
    public class CreateCardPresenter : MonoBehaviour
    {
        private Button _button;
        private Image _image;
        private Text _text;
        private GameObject _cancelButton;
        private GameObject _puff;

        private void Awake()
        {
            _button = GetComponent<Button>();
            _image = gameObject.Descendants().First(x => x.name == "Image").GetComponent<Image>();
            _text = gameObject.Descendants().First(x => x.name == "Text").GetComponent<Text>();
            _puff = gameObject.Descendants().First(x => x.name == "Puff");
            _cancelButton = gameObject.Descendants().First(x => x.name == "CancelButton");

            _button.OnClickAsObservable().DelayFrame(AppConfig.ClickDelay).Subscribe(_ =>
            {
                this.CreateCard();
            }).AddTo(this);
            EditCardModel.Cards.ObserveCountChanged().Subscribe(_ =>
            {
                this.UpdateAvailability();
            }).AddTo(this);
            PurchaseManager.PurchasedSubject.AsObservable().Subscribe(result =>
            {
                // Only a true result changes anything; a failed purchase leaves IsUnlock as it
                // was.
                if (result) {
                    PlayerDataStore.Instance.IsUnlock = true;
                }
            });
        }

        // Start is called before the first frame update
        void Start()
        {
            _image.sprite = Resources.Load<Sprite> ("Sprites/CardAdd");
            _image.color = AppConfig.GreenColor;
            _text.text = LocalizeManager.Instance.Localize("create");

            _puff.SetActive(false);
            _cancelButton.SetActive(false);

            UpdateAvailability();
        }

        private void CreateCard()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySe("Click");
            // With 2 stored cards the scene opens; with 3 and IsUnlock false the purchase dialog
            // appears instead.
            if (PlayerDataStore.Instance.OriginalCards.Count < 3 || PlayerDataStore.Instance.IsUnlock)
            {
                SceneManager.LoadScene("CreateCard");
            }
            else
            {
                SingletonMonoBehaviour<PurchaseManager>.Instance.OpenPurchaseDialog();
            }
        }

        private void UpdateAvailability()
        {
            // Re-evaluated whenever the card count changes and once in Start, so it matches the
            // list Manager loads.
            _button.interactable = EditCardModel.Cards.Count < AppConfig.MaxOriginal;
        }
    }
}
