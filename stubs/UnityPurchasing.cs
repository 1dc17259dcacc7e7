// Stand-in for Unity IAP (a billing service, not rebuilt). The store holds the products added to
// the builder and answers every purchase as unpaid; only a test's own call may set Pays.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The product type is ignored, unlike Unity IAP, which keeps it in the definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // false: every purchase is declined; tests alone set it
        public static bool Pays;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Calls OnInitialized at once, before Initialize returns; Unity IAP reports back
            // asynchronously after reaching the store.
            listener.OnInitialized(new StoreController(listener, builder.products), new ExtensionProvider());
        }

        private class ExtensionProvider : IExtensionProvider { }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                // Answers at once from Pays with no store and ignores ProcessPurchase's result;
                // Unity IAP asks the store and answers later.
                if (Pays) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security { }
