// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that lists the products of the game's catalogue
// (Resources "IAPProductCatalog") and answers every purchase unpaid unless a test sets UnityPurchasing.TestPaysPurchases;
// its purchase sheet takes the app to the background (OnApplicationPause) until just before the answer.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        ProductUnavailable,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    public class PayoutDefinition
    {
        public double quantity { get; private set; }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }
        /// <summary>Always null here: the game pays out from its own payout config.</summary>
        public PayoutDefinition payout { get; private set; }

        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; private set; }
        public string localizedPriceString { get; private set; }
        public decimal localizedPrice { get; private set; }

        internal ProductMetadata(string title, string priceString, decimal price)
        {
            localizedTitle = title;
            localizedPriceString = priceString;
            localizedPrice = price;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }

        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return System.Array.Find(all, p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    /// <summary>
    /// Has no GetExtension here, unlike Unity's, so no store-specific extension can be fetched.
    /// </summary>
    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored here; Unity uses them to choose the store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Set only by a test's own call: purchases then go through ProcessPurchase instead of being declined.</summary>
        public static bool TestPaysPurchases = false;

        /// <summary>On the next frame: OnInitialized with the builder's products priced from the catalogue, or
        /// OnInitializeFailed when offline or when the catalogue knows none of them.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            bool online = Host.InternetReachable;
            var products = new List<Product>();
            bool anyAvailable = false;
            if (online)
            {
                TextAsset catalogue = Resources.Load<TextAsset>("IAPProductCatalog");
                JArray entries = catalogue != null ? (JArray)JObject.Parse(catalogue.text)["products"] : new JArray();
                foreach (ProductDefinition definition in builder.products)
                {
                    JToken entry = null;
                    foreach (JToken e in entries)
                    {
                        if ((string)e["id"] == definition.id)
                            entry = e;
                    }
                    if (entry == null)
                    {
                        products.Add(new Product(definition, new ProductMetadata("", "", 0m), false));
                        continue;
                    }
                    string price = (string)entry["price"];
                    decimal amount;
                    decimal.TryParse(price.TrimStart('$'), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amount);
                    products.Add(new Product(definition, new ProductMetadata((string)entry["title"], price, amount), true));
                    anyAvailable = true;
                }
            }

            Host.Later(() =>
            {
                // When offline, initialization fails at once here; Unity IAP instead keeps
                // retrying and calls neither callback until the network returns.
                if (!online)
                    listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                else if (!anyAvailable)
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else
                    listener.OnInitialized(new StoreController(listener, new ProductCollection(products.ToArray())), new ExtensionProvider());
            });
        }

        private class ExtensionProvider : IExtensionProvider
        {
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            /// <summary>Pauses the app (the store's sheet); on the next frame resumes it and answers: declined (unpaid),
            /// unless a test set TestPaysPurchases.</summary>
            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    Debug.LogWarning("Unable to purchase unknown product with id: " + productId);
                    return;
                }
                bool paid = TestPaysPurchases;
                Host.Pause(true);
                Host.Later(() =>
                {
                    Host.Pause(false);
                    if (!product.availableToPurchase)
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    else if (!paid)
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    else
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }
        }
    }
}
