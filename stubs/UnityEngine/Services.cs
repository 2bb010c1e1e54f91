// Stand-in for the services the game talks to: Unity Ads (UnityEngine.Advertisements), Unity IAP
// (UnityEngine.Purchasing), Analytics and the Social API (UnityEngine.SocialPlatforms). Their answers
// are stand-ins: billing always answers unpaid, an ad runs a few seconds, and each prints what it
// does. It is not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Seconds of real time that an ad runs before it reports.</summary>
        public const float AdSeconds = 3;

        public static bool IsReady()
        {
            // Always true here, whereas Unity Ads answers whether an ad has loaded.
            return true;
        }

        public static void Show()
        {
            Show(null);
        }

        public static void Show(ShowOptions options)
        {
            Engine.Print("[ad] shown");
            // This always reports Finished, AdSeconds later through Engine.After, whereas the real
            // service can also report Skipped or Failed.
            Engine.After(AdSeconds, () =>
            {
                Engine.Print("[ad] finished");
                if (options != null && options.resultCallback != null)
                    options.resultCallback(ShowResult.Finished);
            });
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            Engine.Print("[analytics] " + customEventName);
            // Always Ok here, whereas Unity Analytics can answer with other results, for example
            // when it is not initialised.
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    /// <summary>Forwards to the active social platform (PlayGamesPlatform.Activate sets it).</summary>
    public static class Social
    {
        /// <summary>
        /// It starts null here, so the forwarding calls below throw until something sets it,
        /// whereas Unity falls back to a local platform.
        /// </summary>
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    /// <summary>A product's id in each store.</summary>
    public class IDs : IEnumerable
    {
        internal Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                ids[store] = id;
        }

        public IEnumerator GetEnumerator()
        {
            return ids.GetEnumerator();
        }
    }

    public class ProductDefinition
    {
        public string id { get; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }

        /// <summary>No receipt here: billing answers unpaid.</summary>
        public bool hasReceipt
        {
            get { return false; }
        }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; }

        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules are ignored, and AddProduct below keeps only each product's id and drops
            // its type and store IDs.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var billing = new Billing(listener, builder);
            Engine.Print("[store] initialised with " + billing.products.all.Length + " product(s)");
            // OnInitialized is called at once, inside Initialize, whereas Unity IAP answers
            // asynchronously, later.
            listener.OnInitialized(billing, billing);
        }
    }

    /// <summary>The store's side: it answers unpaid, declines every purchase and restores nothing.</summary>
    class Billing : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        public ProductCollection products { get; }

        public Billing(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            products = new ProductCollection(builder.products.ConvertAll(d => new Product(d)).ToArray());
        }

        public void InitiatePurchase(Product product)
        {
            Engine.Print("[store] purchase of " + product.definition.id + " declined");
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Engine.Print("[store] restore: no purchases");
            callback(true);
        }
    }
}
