/*
 * Wraps Unity IAP for one non-consumable product and turns its purchase into GameData premium
 * mode. Awake starts store initialization, and OnInitialized stores the controller and grants
 * premium if a receipt already exists. ButtonPurchaseNoAds calls BuyProduct, which remembers one
 * callback and the requested id before starting the purchase. The store then answers through
 * ProcessPurchase or OnPurchaseFailed, which call that callback, and OnPurchaseComplete saves
 * premium mode. A new BuyProduct call replaces any callback that is still pending.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    string productId;
    public static string noAdsProductId = "no_ads";
    public static string noAdsProductIdiOS = "no_ads";

    /// <summary>
    /// Gates only the verbose logs. Failures are logged either way.
    /// </summary>
    bool isDebugOn = false;

    private static Purchaser instance;
    /// <summary>
    /// Points to the Purchaser whose Awake ran last.
    /// </summary>
    public static Purchaser Instance {get{return instance;}}

    // Unity IAP objects 
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    void Awake()
    {
        instance = this;
        productId = noAdsProductId;
        // The controller is static and outlives scene loads, so a later Purchaser does not
        // initialize the store a second time.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
        DontDestroyOnLoad(gameObject);
    }
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller; // Overall Purchasing system, configured with products for this app.
        m_StoreExtensionProvider = extensions; // Store specific subsystem, for accessing device-specific store (Apple or Android).
        
        CheckNoAdsBuyed();
    }
    public void CheckNoAdsBuyed()
    {
        // Needs the store to be initialized. Before OnInitialized, m_StoreController is null and
        // this line throws.
        Product nop = m_StoreController.products.WithID(productId);
        if (nop != null)
        {
            if (isDebugOn) Debug.LogFormat("<color=green>{0}: {1}</color>","[CheckNoAdsBuyed] -> products.WithID(noAdsproductid) exists and hasReceipt:" , nop.hasReceipt);
            // Only ever turns premium on. A product without a receipt leaves the saved value as it
            // is.
            if (nop.hasReceipt)
            {
                GameData.Instance.PremiumMode = true;
                GameData.Instance.Save();
            }
        }
        
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
        if (onPurchaseFinished != null) onPurchaseFinished(false);
    }

    //Succesful Purchase
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        
        // Only the id requested by the last BuyProduct counts as success. Any other delivered
        // product reports false, but it is still marked Complete below.
        if (String.Equals(args.purchasedProduct.definition.id, lastPurchasedProductID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            if (onPurchaseFinished != null) onPurchaseFinished(true);
           
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            if (onPurchaseFinished != null) onPurchaseFinished(false);
        }
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
        // and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }

    #region Initialize Store
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(productId, ProductType.NonConsumable);
        // Initialization is asynchronous. Its result arrives later through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
        lastPurchasedProductID = String.Empty;
    }
    #endregion

    /// <summary>
    /// Holds the single pending callback that receives the outcome of a purchase.
    /// </summary>
    System.Action<bool> onPurchaseFinished;
    string lastPurchasedProductID;


    #region BUY PRODUCT BY ID
    public void BuyProduct(string _productId, System.Action<bool> onPurchaseFinishedCallback)
    {
        //Set callback 
        onPurchaseFinished = onPurchaseFinishedCallback;
        
        if (isDebugOn) Debug.LogFormat("<color=green>{0}: {1}</color>", "[BuyProduct] PremiumMode",GameData.Instance.PremiumMode);
        if (isDebugOn) Debug.LogFormat("<color=green>{0}: {1},{2},{3}</color>", "[BuyProduct] productid", _productId, "onPFinishCallback: ",onPurchaseFinished);
        //Try to buy product
        if (IsInitialized())
        {
            // Recorded before the lookup so that ProcessPurchase can match the product the store
            // delivers.
            lastPurchasedProductID = _productId;
            Product product = m_StoreController.products.WithID(_productId);
            if (isDebugOn && product!=null) Debug.LogFormat("<color=green>{0}: {1}</color>", "[BuyProduct -> IsInitialized] product.availableToPurchase: ", product.availableToPurchase);
            // A missing or unavailable product reports false to the callback right away, without
            // asking the store.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(String.Format("Purchasing product asychronously: {0}", product.definition.id));
                m_StoreController.InitiatePurchase(product); //try to purchase with IAP store
                lastPurchasedProductID = _productId;
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                if (onPurchaseFinished != null) onPurchaseFinished(false);
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            if (onPurchaseFinished != null) onPurchaseFinished(false);
        }
    }
    #endregion



    /// <summary>
    /// When ended Buying in Purchaser
    /// </summary>
    /// <param name="isSuccessful">Purchase status flag</param>
    public void OnPurchaseComplete(bool isSuccessful)
    {
        if (isDebugOn) Debug.LogFormat("<color=green>{0}: {1},{2},{3},{4},{5}</color>", "[OnPurchaseComplete] isSuccessful: ", isSuccessful,
                                                                                     "lastPurchasedProductID: ", lastPurchasedProductID,
                                                                                     "noAdsproductid: ", productId);
        if (!isSuccessful) return;
        // Premium mode is granted only when the completed purchase was the no-ads product.
        if (lastPurchasedProductID == productId)
        {
            GameData.Instance.PremiumMode = true;
            GameData.Instance.Save();
            if (isDebugOn) Debug.LogFormat("<color=green>{0} {1}</color>", "[OnPurchaseComplete] -> lastPurchasedProductID == noAdsproductid: PremiumMode: ",GameData.Instance.PremiumMode);
        }
    }

    /// <summary>
    /// Buy premium Mode
    /// </summary>
    public void ButtonPurchaseNoAds()
    {
        BuyProduct(productId, OnPurchaseComplete);
        if (isDebugOn) Debug.LogFormat("<color=blue>{0},{1},{2} </color>", "[ButtonPurchaseNoAds]: BuyProduct( ", productId,"OnPurchaseComplete");
    }
}
