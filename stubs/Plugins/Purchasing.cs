// Stand-in for the store (UnityEngine.Purchasing, a billing service): the members PurchaseManager
// calls. Every purchase answers unpaid on the next frame; only a test's own call to
// UnityPurchasing.AnswerPaid makes it answer paid. No setting or start reaches that switch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum PurchaseProcessingResult { Complete }

    public class Product
    {
        internal Product(string id) { this.id = id; }
        public string id { get; }
    }

    public class PurchaseEventArgs { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> Products = new List<Product>();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new Product(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static bool _paid;

        /// <summary>For a test's own call only: the store answers paid from now on.</summary>
        public static void AnswerPaid(bool paid) => _paid = paid;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Store(listener, builder.Products));

        private class Store : IStoreController
        {
            private readonly IStoreListener _listener;
            private readonly List<Product> _products;

            public Store(IStoreListener listener, List<Product> products) { _listener = listener; _products = products; }

            public void InitiatePurchase(string productId)
            {
                var product = _products.First(p => p.id == productId);
                Action answer = null;
                answer = () =>
                {
                    Engine.Updated -= answer;
                    Console.WriteLine("store: " + productId + (_paid ? " paid" : " unpaid"));
                    if (_paid) _listener.ProcessPurchase(new PurchaseEventArgs());
                    else _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                };
                Engine.Updated += answer;
            }
        }
    }
}
