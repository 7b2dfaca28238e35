using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The in-app store: registers the catalogue's products with the store, starts purchases and
/// reports each completed purchase through IAPManager.OnAIPHandleResult.
/// </summary>
public class IAPController : MonoBehaviour, IStoreListener
{
    private IStoreController controller;
    private IExtensionProvider extensions;
    private IAPManager iapManager;

    /// <summary>
    /// Null until the store has answered the initialization.
    /// </summary>
    public IStoreController Controller
    {
        get { return controller; }
    }

    public IAPManager IAPManager
    {
        get { return iapManager; }
    }

    void Awake()
    {
        iapManager = new IAPManager();
        iapManager.iapPayoutConfig = IAPPayoutConfig.Load();
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (IAPPayout payout in iapManager.iapPayoutConfig.products)
        {
            builder.AddProduct(payout.id, (ProductType)Enum.Parse(typeof(ProductType), payout.type));
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProduct(string productId)
    {
        if (controller == null)
        {
            Debug.Log("BuyProduct FAIL. Not initialized.");
            return;
        }
        Debug.Log("Purchasing product: " + productId);
        controller.InitiatePurchase(productId);
    }

    #region IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAP initialized");
        this.controller = controller;
        this.extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase complete: " + e.purchasedProduct.definition.id);
        iapManager.HandleResult(e.purchasedProduct.definition.id);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase failed: " + product.definition.id + " " + failureReason);
    }

    #endregion
}

/// <summary>
/// Tells the shop tiles and the special deal which product was bought; each grants its own
/// reward, with the quantities of the payout config.
/// </summary>
public class IAPManager
{
    public delegate void AIPHandleResult(string productId);

    public event AIPHandleResult OnAIPHandleResult;

    public IAPPayoutConfig iapPayoutConfig;

    public void HandleResult(string productId)
    {
        if (OnAIPHandleResult != null)
        {
            OnAIPHandleResult(productId);
        }
    }
}

/// <summary>
/// The payout of each store product, read from the store catalogue (Resources/IAPProductCatalog):
/// a coin quantity, or for a multiplier the factor.
/// </summary>
[Serializable]
public class IAPPayoutConfig
{
    public List<IAPPayout> products = new List<IAPPayout>();

    public static IAPPayoutConfig Load()
    {
        TextAsset catalogue = Resources.Load<TextAsset>("IAPProductCatalog");
        return JsonConvert.DeserializeObject<IAPPayoutConfig>(catalogue.text);
    }

    /// <summary>
    /// Null for an id the catalogue does not list.
    /// </summary>
    public IAPPayout GetPayoutById(string productId)
    {
        return products.Find(payout => payout.id == productId);
    }
}

[Serializable]
public class IAPPayout
{
    public string id;
    public string type;
    public int quantity;
    public bool isMultiplier;
}
