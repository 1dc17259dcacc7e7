/*
 * Sells a fixed set of non-consumable store products through Unity IAP and records each completed
 * purchase in PlayerPrefs. Awake publishes the component as Instance, Start registers the products
 * once, and OnInitialized stores the controller and extension provider that IsInitialized checks.
 * BuyItem maps a numeric item id to a product id, keeps it in the static productId field and
 * starts the purchase. ProcessPurchase later compares the store's product against that same field,
 * so a purchase is only saved if BuyItem ran first for it. A matched purchase updates the current
 * item of the scene's Magaz object and writes the PlayerPrefs flag.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// The number after the last underscore in each id equals the number BuyItem accepts, and
    /// ProcessPurchase uses it as the suffix of the saved PlayerPrefs key. A renamed id must keep
    /// that trailing number.
    /// </summary>
    public static string PRODUCT_2_Black_Cap = "black_cap_2";
    public static string PRODUCT_3_Black_Green_Cap = "black_green_cap_3";
    public static string PRODUCT_4_Blue_Cap = "blue_cap_4";
    public static string PRODUCT_5_Red_Cap = "red_cap_5";
    public static string PRODUCT_6_Cyclamen_Cap = "cyclamen_cap_6";
    public static string PRODUCT_7_Gray_Cap = "gray_cap_7";
    public static string PRODUCT_8_Orange_Cap = "orange_cap_8";
    public static string PRODUCT_9_Yellow_Cap = "yellow_cap_9";
    public static string PRODUCT_10_Naked_Head = "naked_head_10";
    public static string PRODUCT_11_VolThor = "volthor_11";
    public static string PRODUCT_12_White_Cap= "white_cap_12";
    public static string PRODUCT_13_White_Black_Cap= "white_black_cap_13";

    public static string PRODUCT_15_Red_Snickers = "red_snickers_15";
    public static string PRODUCT_16_Blue_Snickers = "blue_snickers_16";
    public static string PRODUCT_17_Cyclamen_Snickers = "cyclamen_snickers_17";
    public static string PRODUCT_18_Gray_Snickers = "gray_snickers_18";
    public static string PRODUCT_19_Orange_Snickers = "orange_snickers_19";
    public static string PRODUCT_20_Yellow_Snickers = "yellow_snickers_20";
    public static string PRODUCT_21_White_Snickers = "white_snickers_21";
    public static string PRODUCT_22_Life = "life_22";
    public static string PRODUCT_23_Shield = "shield_23";
    /// <summary>
    /// Holds the id most recently requested through BuyItem. It is static, so it is shared across
    /// instances, and each BuyItem call clears it first. ProcessPurchase compares incoming
    /// purchases against it.
    /// </summary>
    private static string productId = string.Empty;

    /// <summary>
    /// Static, so the controller set by OnInitialized outlives this component. Start skips
    /// re-initialisation while it is non-null.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Set in Awake to the most recently awoken instance.
    /// </summary>
    public static IAPManager Instance { get; set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // Every product, including the life and shield entries, is registered as NonConsumable, so
        // the store treats each as a one-time purchase.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(PRODUCT_2_Black_Cap, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_3_Black_Green_Cap, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_4_Blue_Cap, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_5_Red_Cap, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_6_Cyclamen_Cap, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_7_Gray_Cap, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_8_Orange_Cap, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_9_Yellow_Cap, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_10_Naked_Head, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_11_VolThor, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_12_White_Cap, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_13_White_Black_Cap, ProductType.NonConsumable);

        builder.AddProduct(PRODUCT_15_Red_Snickers, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_16_Blue_Snickers, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_17_Cyclamen_Snickers, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_18_Gray_Snickers, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_19_Orange_Snickers, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_20_Yellow_Snickers, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_21_White_Snickers, ProductType.NonConsumable);

        builder.AddProduct(PRODUCT_22_Life, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_23_Shield, ProductType.NonConsumable);

        // Initialization is asynchronous: the result arrives later through OnInitialized or
        // OnInitializeFailed. Until OnInitialized has run, BuyProductID refuses purchases and only
        // logs.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Translates a shop item number into a product id and buys it. A number without a case, such
    /// as 1 or 14, leaves productId empty, so nothing is bought. Example: BuyItem(5) sets productId
    /// to red_cap_5 and calls BuyProductID.
    /// </summary>
    public void BuyItem(int itemId)
    {
        // Resetting first keeps an unmatched number from reusing the id set by a previous call.
        productId = string.Empty;
        switch (itemId)
        {
            case 2:
                productId = PRODUCT_2_Black_Cap;
                break;
            case 3:
                productId = PRODUCT_3_Black_Green_Cap;
                break;
            case 4:
                productId = PRODUCT_4_Blue_Cap;
                break;
            case 5:
                productId = PRODUCT_5_Red_Cap;
                break;
            case 6:
                productId = PRODUCT_6_Cyclamen_Cap;
                break;
            case 7:
                productId = PRODUCT_7_Gray_Cap;
                break;
            case 8:
                productId = PRODUCT_8_Orange_Cap;
                break;
            case 9:
                productId = PRODUCT_9_Yellow_Cap;
                break;
            case 10:
                productId = PRODUCT_10_Naked_Head;
                break;
            case 11:
                productId = PRODUCT_11_VolThor;
                break;
            case 12:
                productId = PRODUCT_12_White_Cap;
                break;
            case 13:
                productId = PRODUCT_13_White_Black_Cap;
                break;
            case 15:
                productId = PRODUCT_15_Red_Snickers;
                break;
            case 16:
                productId = PRODUCT_16_Blue_Snickers;
                break;
            case 17:
                productId = PRODUCT_17_Cyclamen_Snickers;
                break;
            case 18:
                productId = PRODUCT_18_Gray_Snickers;
                break;
            case 19:
                productId = PRODUCT_19_Orange_Snickers;
                break;
            case 20:
                productId = PRODUCT_20_Yellow_Snickers;
                break;
            case 21:
                productId = PRODUCT_21_White_Snickers;
                break;
            case 22:
                productId = PRODUCT_22_Life;
                break;
            case 23:
                productId = PRODUCT_23_Shield;
                break;
        }

        if (!string.IsNullOrEmpty(productId))
        {
            BuyProductID(productId);
        }
    }

    /// <summary>
    /// Starts the store purchase only when the store is initialized and the product exists and is
    /// available; in every other case it only logs. The outcome comes back later through
    /// ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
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

    /// <summary>
    /// Store callback for successful initialization. Storing both objects makes IsInitialized
    /// return true.
    /// </summary>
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
    /// Store callback for a completed purchase. Only a product whose id exactly equals the last
    /// requested productId is saved. Any other product is logged, and either way Complete is
    /// returned, so the store finishes the transaction.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, productId, StringComparison.Ordinal))
        {
            // The key suffix is the text after the last underscore. Example: black_green_cap_3
            // splits into black, green, cap and 3, so the key is Constants.ShopItem followed by 3.
            // That is the key MagazinItem reads for itemId 3.
            string[] s = productId.Split('_');
            SavePurchasedItem(Constants.ShopItem + s[s.Length - 1]);
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Calls SetItemPurchased on the CurrentShopItem of the first Magaz object found in the scene,
    /// then sets the flag to 1. MagazinItem.Start reads this flag on later loads to show the item
    /// as purchased.
    /// </summary>
    private void SavePurchasedItem(string name)
    {
        Magaz shop = FindObjectOfType<Magaz>();
        shop.CurrentShopItem.SetItemPurchased();
        PlayerPrefs.SetInt(name, 1);
    }

    /// <summary>
    /// Only logs. productId keeps its value until the next BuyItem call.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
