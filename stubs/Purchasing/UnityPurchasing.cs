// Stand-in for Unity IAP (namespace UnityEngine.Purchasing), the types the game's IAPManager uses: the products
// configured with ConfigurationBuilder are served by StandInStore. UnityPurchasing.Initialize hands the listener
// a controller at once; InitiatePurchase answers through the listener: ProcessPurchase with the receipt when a
// test's own call made the product pay (StandInStore.SetPaid), otherwise OnPurchaseFailed (PaymentDeclined, or
// ProductUnavailable for a product not configured).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined }

    /// <summary>
    /// Only Complete exists here, while Unity IAP also has Pending, and the controller below
    /// ignores whatever ProcessPurchase returns.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule, IExtensionProvider
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }

        public ProductDefinition definition { get; private set; }
        public string receipt { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public static class UnityPurchasing
    {
        class Controller : IStoreController
        {
            readonly IStoreListener _listener;
            readonly List<ProductDefinition> _products;

            public Controller(IStoreListener listener, List<ProductDefinition> products)
            {
                _listener = listener;
                _products = products;
            }

            public void InitiatePurchase(string productId)
            {
                ProductDefinition definition = _products.Find(p => p.id == productId);
                if (definition == null)
                {
                    _listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                var product = new Product(definition);
                StandInStore.Purchase(productId,
                    receipt => { product.receipt = receipt; _listener.ProcessPurchase(new PurchaseEventArgs(product)); },
                    reason => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized runs at once, inside this call, and every configured product is
            // available, whereas Unity IAP reports initialization later, once the store has
            // answered.
            listener.OnInitialized(new Controller(listener, new List<ProductDefinition>(builder.products)), new StandardPurchasingModule());
        }
    }
}
