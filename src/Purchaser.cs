/*
 * Wraps Unity Purchasing for one no-ads product and 32 costume products, all registered as
 * non-consumables. Start triggers InitializePurchasing only while the static store controller is
 * still null, and the asynchronous OnInitialized callback fills both static references; until then
 * IsInitialized is false and buying, restoring and price lookup fall back to logging or a default
 * string. A buy call goes through BuyProductID to the store, which answers through ProcessPurchase
 * or OnPurchaseFailed. ProcessPurchase records each purchase in PlayerPrefs, removes the banner
 * for no-ads and refreshes the profile screen for costumes.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Singleton reference claimed in Awake by the first instance; a later duplicate destroys its
    /// own GameObject instead of replacing it.
    /// </summary>
    public static Purchaser instance;
    /// <summary>
    /// Store product id for ad removal; ProcessPurchase compares it ordinally, so its exact casing
    /// must match the registered product.
    /// </summary>
    public static string kNoAdsIAPKey = "noads";
    /// <summary>
    /// Prefix for costume product ids: InitializePurchasing appends 1 to 32 to it, giving ids
    /// achievementkey1 through achievementkey32, all lowercase.
    /// </summary>
    public static string kIAPCostumeKey = "achievementkey";

    /// <summary>
    /// Mixed-case costume keys used as PlayerPrefs keys once bought; ProcessPurchase lowercases
    /// each one via getCostumeKey to compare it with the registered store id, so costumeKey5
    /// matches product achievementkey5.
    /// </summary>
    public static string costumeKey1 = "achievementKey1";
    public static string costumeKey2 = "achievementKey2";
    public static string costumeKey3 = "achievementKey3";
    public static string costumeKey4 = "achievementKey4";
    public static string costumeKey5 = "achievementKey5";
    public static string costumeKey6 = "achievementKey6";
    public static string costumeKey7 = "achievementKey7";
    public static string costumeKey8 = "achievementKey8";
    public static string costumeKey9 = "achievementKey9";
    public static string costumeKey10 = "achievementKey10";
    public static string costumeKey11 = "achievementKey11";
    public static string costumeKey12 = "achievementKey12";
    public static string costumeKey13 = "achievementKey13";
    public static string costumeKey14 = "achievementKey14";
    public static string costumeKey15 = "achievementKey15";
    public static string costumeKey16 = "achievementKey16";
    public static string costumeKey17 = "achievementKey17";
    public static string costumeKey18 = "achievementKey18";
    public static string costumeKey19 = "achievementKey19";
    public static string costumeKey20 = "achievementKey20";
    public static string costumeKey21 = "achievementKey21";
    public static string costumeKey22 = "achievementKey22";
    public static string costumeKey23 = "achievementKey23";
    public static string costumeKey24 = "achievementKey24";
    public static string costumeKey25 = "achievementKey25";
    public static string costumeKey26 = "achievementKey26";
    public static string costumeKey27 = "achievementKey27";
    public static string costumeKey28 = "achievementKey28";
    public static string costumeKey29 = "achievementKey29";
    public static string costumeKey30 = "achievementKey30";
    public static string costumeKey31 = "achievementKey31";
    public static string costumeKey32 = "achievementKey32";

    /// <summary>
    /// Static, so the controller is shared by every instance and outlives any single one; it stays
    /// null until OnInitialized runs, which is what Start checks before initializing.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public BannerViewController bannerView;

    /// <summary>
    /// Id of the most recent request from BuyNoAds or BuyCostumeWithId.
    /// </summary>
    private string productId = string.Empty;

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        // The first instance becomes the shared singleton; any other instance that wakes later
        // removes its whole GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        // Keeps this GameObject across scene loads, so the listener registered with the store in
        // InitializePurchasing stays alive after a scene change.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Skips initialization when an earlier instance already received the controller, since the
        // static reference persists.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Can be called again after a failed initialization, because it only returns early once both
    /// static references are set.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // StandardPurchasingModule selects the store for the current platform; the builder
        // collects the product catalog that Initialize receives.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(kNoAdsIAPKey, ProductType.NonConsumable);
        // Registers 32 costume products: i runs 0 to 31 and the suffix is i + 1, so i = 0 gives
        // achievementkey1 and i = 31 gives achievementkey32, 33 products in all with no-ads.
        for (int i = 0; i != 32; i++)
        {
            string key = kIAPCostumeKey + (i + 1);
            builder.AddProduct(key, ProductType.NonConsumable);
        }
        // Starts asynchronous initialization with this object as listener; the result arrives
        // later in OnInitialized or OnInitializeFailed, so a purchase attempted before then fails
        // the IsInitialized check.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both references are assigned together in OnInitialized, so either one being null means
    /// initialization has not completed.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Only requests the no-ads purchase; its effect is applied in ProcessPurchase, not here.
    /// </summary>
    public void BuyNoAds()
    {
        productId = kNoAdsIAPKey;
        BuyProductID(kNoAdsIAPKey);
    }

    /// <summary>
    /// Passes id to the store unchanged, unlike GetProductPrice which lowercases it first; the
    /// registered costume ids are all lowercase, such as achievementkey3.
    /// </summary>
    public void BuyCostumeWithId(string id)
    {
        productId = id;
        BuyProductID(id);
    }


    /// <summary>
    /// Looks up the product in the initialized catalog and starts a purchase only if it exists and
    /// is available; every refused path just logs, so the caller gets no return value and neither
    /// ProcessPurchase nor OnPurchaseFailed is invoked for it.
    /// </summary>
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
				
                Debug.Log("IOS product id " + productId);
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Only logs; the static references stay null, so IsInitialized remains false and later buy,
    /// restore and price calls take their fallback paths until InitializePurchasing succeeds.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Called by Unity Purchasing for each completed purchase and for purchases replayed by
    /// RestorePurchases. The product id is tested against no-ads first, then each costume key from
    /// 1 to 32 in order, and the first match saves its PlayerPrefs flags. It always returns
    /// Complete, so the store treats the transaction as finished even when the id was unrecognized.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The no-ads product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, kNoAdsIAPKey, StringComparison.Ordinal))
        {
            // IAPAds = 1 persists the ad removal; the banner is also removed right away, which
            // needs bannerView to be set on this component.
            PlayerPrefs.SetInt("IAPAds", 1);
            bannerView.RemoveBanner();
        }
        // Or ... a non-consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey1), StringComparison.Ordinal))
        {
            // Example: a purchase of achievementkey1 matches because getCostumeKey lowercases
            // achievementKey1; the flags are then written under the mixed-case key
            // achievementKey1, so code reading these PlayerPrefs has to use that casing.
            costumeBoughtSave(costumeKey1);
            // The analytics event name embeds the store's localized title, so the same costume
            // produces different event names in different languages.
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey2), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey2);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey3), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey3);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey4), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey4);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey5), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey5);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey6), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey6);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey7), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey7);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey8), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey8);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey9), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey9);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }

        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey10), StringComparison.Ordinal))
        {
            // Costumes 10 to 32 follow the same pattern; each branch differs only in which costume
            // key it saves.
            costumeBoughtSave(costumeKey10);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey11), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey11);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey12), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey12);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey13), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey13);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey14), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey14);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey15), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey15);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey16), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey16);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey17), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey17);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey18), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey18);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey19), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey19);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey20), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey20);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey21), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey21);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey22), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey22);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey23), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey23);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey24), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey24);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey25), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey25);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey26), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey26);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey27), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey27);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey28), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey28);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey29), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey29);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey30), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey30);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey31), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey31);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, getCostumeKey(costumeKey32), StringComparison.Ordinal))
        {
            costumeBoughtSave(costumeKey32);
            Analytics.CustomEvent("outfitPurchaseButtonPressed " + args.purchasedProduct.metadata.localizedTitle);
        }
        // Or ... an unknown product has been purchased by this user.
        else
        {
            // Unknown ids are only logged, and the return below still completes them, so nothing
            // is saved for them.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Lowercases a costume key, turning achievementKey12 into achievementkey12, the form
    /// registered in InitializePurchasing.
    /// </summary>
    private string getCostumeKey(string costumeKey) {
        string costumeId = costumeKey.ToLower();
        return costumeId;
    }

    /// <summary>
    /// Marks a costume as bought under two PlayerPrefs keys, the key itself and the key prefixed
    /// with bought, then asks the profile screen, if one is found, to refresh its selected costume.
    /// </summary>
    void costumeBoughtSave(string costumeId) {
        PlayerPrefs.SetInt(costumeId, 1); // save costume bought
        // Example: achievementKey4 also sets boughtachievementKey4 to 1.
        string costumeBought = "bought" + costumeId;
        PlayerPrefs.SetInt(costumeBought, 1); // save costume bought

        try
        {
            // GameObject.Find returns null when no active object named ProfileScreen exists; the
            // NullReferenceException from GetComponent is then caught below, so the flags written
            // above stay saved.
            CreateProfile createProfileScript = GameObject.Find("ProfileScreen").GetComponent<CreateProfile>();
            if (createProfileScript != null)
            {
                createProfileScript.SelectedCostumeBought();
            }
        }
        catch (System.Exception e)
        {
            // Failures here only log; PlayerPrefs were already written above, so the purchase
            // record is kept.
            Debug.Log("seems the menu is null error: " + e);
        }
    }

    /// <summary>
    /// Only logs; no PlayerPrefs change is made, so a failed purchase leaves the product's flags
    /// unset.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Returns the store's localized price for a product id, lowercasing it first so
    /// achievementKey7 finds achievementkey7.
    /// </summary>
    public string GetProductPrice(string id) {
        string correctId = id.ToLower();
        try
        {
            // Before initialization the controller is null and this throws a
            // NullReferenceException; an id missing from the catalog also ends in the catch if
            // WithID yields null.
            ProductMetadata meta = m_StoreController.products.WithID(correctId).metadata;
            return meta.localizedPriceString;
        }
        catch (System.Exception e) {
            Debug.Log("error retrieving item price: " + e);
            // Fallback text for any lookup failure, so callers receive a string rather than an
            // exception.
            return "$0.99";
        }
    }
}
