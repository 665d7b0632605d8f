/*
 * Sets up Unity IAP for three consumable energy packs, starts store purchases and, when the store
 * reports a completed purchase, grants the matching energy amount through EnergyManager. The store
 * controller and extension provider are static, so they outlive a single Purchaser and
 * initialization is skipped once they are set. Until OnInitialized fills them, price lookups
 * return a marker string and purchase attempts only close the ShopEnergy waiting popup. Callers
 * address packs by index 0, 1 or 2.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    public static string ENERGY_PACK_ID_250_IOS = "ROUND_WAYS_ENERGY_PACK_250";
    public static string ENERGY_PACK_ID_500_IOS = "ROUND_WAYS_ENERGY_PACK_500";
    public static string ENERGY_PACK_ID_1000_IOS = "ROUND_WAYS_ENERGY_PACK_1000";
    public static string ENERGY_PACK_ID_250_ANDROID = "com.lanberix.250energy";
    public static string ENERGY_PACK_ID_500_ANDROID = "com.lanberix.500energy";
    public static string ENERGY_PACK_ID_1000_ANDROID = "com.lanberix.1000energy";

    /// <summary>
    /// Static, so a later Purchaser reuses an existing store connection; Start checks this before
    /// initializing.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    private string energyPackId250;
    private string energyPackId500;
    private string energyPackId1000;

    void Start()
    {
        // The Android identifiers are the ones registered with the store here and matched later in
        // ProcessPurchase.
        energyPackId250 = ENERGY_PACK_ID_250_ANDROID;
        energyPackId500 = ENERGY_PACK_ID_500_ANDROID;
        energyPackId1000 = ENERGY_PACK_ID_1000_ANDROID;
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
            return;

        // Products must be added before Initialize; the outcome arrives asynchronously through
        // OnInitialized or OnInitializeFailed.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(energyPackId250, ProductType.Consumable);
        builder.AddProduct(energyPackId500, ProductType.Consumable);
        builder.AddProduct(energyPackId1000, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return (m_StoreController != null && m_StoreExtensionProvider != null);
    }

    /// <summary>
    /// Maps index 0, 1 and 2 to the 250, 500 and 1000 packs; any other value starts no purchase.
    /// </summary>
    public void BuyConsumable(int energyPack)
    {
        if (energyPack == 0)
            BuyProductID(energyPackId250);
        if (energyPack == 1)
            BuyProductID(energyPackId500);
        if (energyPack == 2)
            BuyProductID(energyPackId1000);
    }
    /// <summary>
    /// Returns the store-localized price text for the pack index, an empty string for an index
    /// outside 0 to 2, or the literal "FALSE" before initialization has completed.
    /// </summary>
    public string GetCurrencyPrice(int energyPack)
    {
        string val = string.Empty;
        if (IsInitialized())
        {
            if(energyPack == 0)
                val = m_StoreController.products.WithID(energyPackId250).metadata.localizedPriceString; 
            else if(energyPack == 1)
                val = m_StoreController.products.WithID(energyPackId500).metadata.localizedPriceString;
            else if( energyPack == 2)
                val = m_StoreController.products.WithID(energyPackId1000).metadata.localizedPriceString;
        }
        else
        {
            return "FALSE";
        }
        return val;
    }

    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The result comes back later through ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                // Closes the waiting popup here because no store callback will follow when no
                // purchase starts.
                FindObjectOfType<ShopEnergy>().DestroyWaitingPopup();
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            FindObjectOfType<ShopEnergy>().DestroyWaitingPopup();
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Matches the purchased ID exactly against the three pack IDs, adds ENERGY_IAP_COUNTS at index
    /// 0, 1 or 2, closes the popup if a ShopEnergy exists and sets the adsRemoved preference to 1;
    /// an unmatched ID grants nothing. Returning Complete tells the store the consumable has been
    /// delivered.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        EnergyManager energyManager = FindObjectOfType<EnergyManager>();
        ShopEnergy shopEnergy = FindObjectOfType<ShopEnergy>();

        if (String.Equals(args.purchasedProduct.definition.id, energyPackId250, StringComparison.Ordinal))
        {
            energyManager.addEnergy(GameData.ENERGY_IAP_COUNTS[0]);

            if (shopEnergy != null)
            {
                shopEnergy.DestroyWaitingPopup();
            }
            PlayerPrefs.SetInt("adsRemoved", 1);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, energyPackId500, StringComparison.Ordinal))
        {
            energyManager.addEnergy(GameData.ENERGY_IAP_COUNTS[1]);

            if (shopEnergy != null)
            {
                shopEnergy.DestroyWaitingPopup();
            }
            PlayerPrefs.SetInt("adsRemoved", 1);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, energyPackId1000, StringComparison.Ordinal))
        {
            energyManager.addEnergy(GameData.ENERGY_IAP_COUNTS[2]);

            if (shopEnergy != null)
            {
                shopEnergy.DestroyWaitingPopup();
            }
            PlayerPrefs.SetInt("adsRemoved", 1);
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Closes the waiting popup; the log shows the store-specific ID rather than the product
        // ID.
        FindObjectOfType<ShopEnergy>().DestroyWaitingPopup();
        Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
