/*
 * Sets up in-app purchasing for one non-consumable product and handles what the store delivers.
 * Start registers the product and begins initialisation. The store later calls OnInitialized,
 * whose controller and extensions Buy and RestorePurchases need, so until then both only log. New
 * and restored purchases arrive at ProcessPurchase, which records NoAds and hides the banner when
 * the ad manager object exists.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The Store Manager: buys and restores the no-ads product through Unity IAP. A completed no-ads
/// purchase sets NoAds and hides the banner.
/// </summary>
public class UnityIAP : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// The product id that Buy is given and that ProcessPurchase matches; a purchase arriving under
    /// any other id is completed without setting anything.
    /// </summary>
    public const string ProductNoAds = "dragon_noads";

    private IStoreController controller;
    private IExtensionProvider extensions;

    void Start()
    {
        // Configuration follows the order the store needs: the product is added before Initialize,
        // which later answers through OnInitialized or OnInitializeFailed.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // NonConsumable, so the store keeps the ownership and can hand it back when purchases are
        // restored.
        builder.AddProduct(ProductNoAds, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void Buy(string productId)
    {
        // Controller stays null until OnInitialized runs, and also after a failed initialisation,
        // so a purchase asked for before then is only logged.
        if (controller == null)
        {
            Debug.Log("Purchase failed: the store is not initialised");
            return;
        }

        controller.InitiatePurchase(productId);
    }

    /// <summary>
    /// Asks the store to complete again what it owns.
    /// </summary>
    public void RestorePurchases()
    {
        if (extensions == null)
        {
            Debug.Log("Restore failed: the store is not initialised");
            return;
        }

        // The restore goes through the Apple extension; the callback only logs whether the restore
        // worked, while the restored product itself comes back through ProcessPurchase.
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log("Restore purchases: " + result));
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Both are kept for Buy and RestorePurchases, which check them for null before use.
        this.controller = controller;
        this.extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialisation failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (e.purchasedProduct.definition.id == ProductNoAds)
        {
            // The flag lands in PlayerPrefs, which Program writes to its file when it quits.
            PlayerPrefs.SetInt("NoAds", 1);

            // The ad manager is looked up by its object name, and only the Main Menu builder makes
            // it, so elsewhere the banner call is skipped while NoAds is still set.
            if (GameObject.Find("Unity Ad Manager") != null)
            {
                GameObject.Find("Unity Ad Manager").GetComponent<UnityBannerAd>().HideBanner();
            }
        }

        // Complete is returned for every product, so the store treats each purchase as finished
        // and does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
    }
}
