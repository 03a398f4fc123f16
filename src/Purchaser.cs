/*
 * Single persistent in-app purchase gateway built on Unity IAP. InitializePurchasing registers one
 * non-consumable no-ads good and the consumable currency packs, remembering which virtual item
 * each store id maps to. It then starts asynchronous initialization, and the store controller
 * arrives later through OnInitialized. BuyProductID starts a purchase only after that, and
 * ProcessPurchase grants the mapped item when the store confirms. Store state is static and shared
 * by every caller.
 */
using System.Collections.Generic;
using MySoomla.Store;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class Purchaser : MonoBehaviour, IStoreListener
{
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    
    /// <summary>
    /// Maps store product ids to the virtual item to grant; a duplicate id keeps the last item
    /// added.
    /// </summary>
    private static Dictionary<string, PurchasableVirtualItem> marketItems;

    public static Purchaser Instance;
    
    private void Awake()
    {
        if (Instance != null)
        {
            Debug.Log("Removing duplicate Purchaser instance");
            // Removes only this component, not its GameObject.
            Destroy(this);
        }
        else
        {
            DontDestroyOnLoad(this);
            Instance = this;
        }
    }
    
    public void InitializePurchasing(VirtualGood noAds, VirtualCurrencyPack[] currencyPacks) 
    {
        // Returns early only after OnInitialized has run; a second call before that replaces
        // marketItems and starts another initialization.
        if (IsInitialized())
        {
            return;
        }

        marketItems = new Dictionary<string, PurchasableVirtualItem>();

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(noAds.GetMarketId(), ProductType.NonConsumable);
        marketItems[noAds.GetMarketId()] = noAds;
       
        foreach (var currencyPack in currencyPacks)
        {
            builder.AddProduct(currencyPack.GetMarketId(), ProductType.Consumable);
            marketItems[currencyPack.GetMarketId()] = currencyPack;
        }

        UnityPurchasing.Initialize(this, builder);
    }

    private static bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public static void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // WithID returns null for unknown ids, which the check below handles.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public static string GetPrice(string productId)
    {
        // Callers must wait for OnInitialized and pass a registered id, since the controller and
        // product are used directly.
        return m_StoreController.products.WithID(productId).metadata.localizedPriceString;
    }

#region IStoreListener
    
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        // Both are set together here, and IsInitialized tests both.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;

        if (!marketItems.ContainsKey(productId))
        {
            Debug.Log("Fail to find market product id:" + productId);

            // Pending leaves the transaction open so the store delivers it again later instead of
            // dropping it.
            return PurchaseProcessingResult.Pending;
        }

        PurchasableVirtualItem item = marketItems[productId];
        // Grant runs before Complete is returned, so the store closes the transaction only after
        // the item is given.
        item.Grant();

        Debug.Log("Purchased market product id:" + productId);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
#endregion
}
