using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Common {
    public enum PurchaseType {
        Other,
        NonConsumable,
    }

    /// <summary>
    /// The unlock purchase. The dialog's yes opens the calculator gate through WillPurchaseSubject;
    /// the gate's right answer asks the store, whose answer comes through PurchasedSubject.
    /// </summary>
    public class PurchaseManager : SingletonMonoBehaviour<PurchaseManager>, IStoreListener {
        private const string UnlockProductId = "unlock";

        public static Subject<Unit> WillPurchaseSubject = new Subject<Unit>();
        public static Subject<bool> PurchasedSubject = new Subject<bool>();

        /// <summary>Other unless a purchase waits for the store.</summary>
        public PurchaseType purchaseType = PurchaseType.Other;

        private IStoreController _controller;

        protected override void Awake() {
            base.Awake();
            UnityPurchasing.Initialize(this, new ConfigurationBuilder().AddProduct(UnlockProductId, ProductType.NonConsumable));
        }

        public void OpenPurchaseDialog() {
            var dialog = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog"));
            dialog.transform.SetParent(FindObjectOfType<Canvas>().transform, false);
            var presenter = dialog.GetComponent<DialogPresenter>();
            var localize = LocalizeManager.Instance;
            presenter.InitYesNo(localize.Localize("purchaseTitle"), localize.Localize("purchaseDescription"),
                localize.Localize("yes"), localize.Localize("no"));
            presenter.Button1.OnClickAsObservable().Subscribe(_ => WillPurchaseSubject.OnNext(Unit.Default)).AddTo(presenter);
        }

        public void BuyNonConsumable() {
            purchaseType = PurchaseType.NonConsumable;
            _controller.InitiatePurchase(UnlockProductId);
        }

        public void OnInitialized(IStoreController controller) {
            _controller = controller;
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
            purchaseType = PurchaseType.Other;
            PurchasedSubject.OnNext(true);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
            purchaseType = PurchaseType.Other;
            PurchasedSubject.OnNext(false);
        }
    }
}
