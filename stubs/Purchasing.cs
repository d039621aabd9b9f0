// Stands in for Unity IAP and the app store behind it, plainly: the store answers unpaid, so a purchase
// fails as declined and nothing is owned, unless a test's own call sets Host.StorePays. Restoring
// completes again each owned product.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> productIds = new List<string>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            productIds.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreStandIn store = new StoreStandIn(listener, builder.productIds);
            // OnInitialized is called at once, inside Initialize. Unity reports initialization
            // later, after the store answers.
            listener.OnInitialized(store, store);
        }
    }

    internal class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal static readonly HashSet<string> owned = new HashSet<string>();

        private readonly IStoreListener listener;
        private readonly List<string> productIds;

        internal StoreStandIn(IStoreListener listener, List<string> productIds)
        {
            this.listener = listener;
            this.productIds = productIds;
        }

        private static Product Product(string id)
        {
            return new Product { definition = new ProductDefinition { id = id } };
        }

        public void InitiatePurchase(string productId)
        {
            if (!productIds.Contains(productId))
            {
                listener.OnPurchaseFailed(Product(productId), PurchaseFailureReason.ProductUnavailable);
            }
            else if (!Host.StorePays)
            {
                listener.OnPurchaseFailed(Product(productId), PurchaseFailureReason.PaymentDeclined);
            }
            else
            {
                owned.Add(productId);
                // The result of ProcessPurchase is ignored, so Pending changes nothing. Unity
                // keeps a pending purchase until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = Product(productId) });
            }
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (string id in productIds.FindAll(owned.Contains))
            {
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = Product(id) });
            }

            callback(true);
        }
    }
}
