/*
 * Builds the shop list. Initialize finds the IAP controller in the scene and instantiates one
 * ShopItem prefab under ContentRoot for each purchasable product. It skips the two welcome-offer
 * ids, which SpecialDealPopup sells. Awake hides the scroll view and shows it again 0.7 seconds
 * after this object becomes active in the hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ShopTabController : MonoBehaviour
{
    public enum Result
    {
        CloseButton,
        DoneSettingUp,
    }

    public delegate void ShopTabHandler(Result result);

    #region SERIALIZED_FIELDS
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private RectTransform ContentRoot;

    [SerializeField]
    private GameObject ScrollRect;
    #endregion

    #region PRIVATE_MEMBERS
    /// <summary>
    /// Holds each created ShopItem. Initialize starts a new list without destroying items from an
    /// earlier call, so those items stay under ContentRoot.
    /// </summary>
    private List<ShopItem> shopItemList;
    private ShopTabHandler shopTabHandler;
    private IAPController _iapController;
    #endregion

    #region PUBLIC_METHODS
    public void Initialize()
    {
        shopItemList = new List<ShopItem>();
        // Finds the first active IAPController in the scene. Without one, no items are created and
        // only a log line is written.
        _iapController = FindObjectOfType<IAPController>();
        if (_iapController != null)
        {
            AddProductUIs(_iapController.Controller.products.all);
        }
        else
        {
            Debug.Log(">>>>>IAP is Null<<<<<");
        }
    }
    #endregion

    #region PRIVATE_METHODS
    /// <summary>
    /// Disables the scroll view at once, waits until this object is active in the hierarchy, waits
    /// a further 0.7 seconds, and then enables the view again.
    /// </summary>
    private IEnumerator scrollRectResetor()
    {
        ScrollRect.SetActive(false);

        yield return new WaitUntil(() => gameObject.activeInHierarchy);

        yield return new WaitForSeconds(0.7f);

        ScrollRect.SetActive(true);
    }

    private void AddProductUIs(Product[] products)
    {
        if (products == null)
        {
            Debug.Log("Null products");
            return;
        }
        foreach (var product in products)
        {
            // Products the store reports as not available to purchase get no item.
            if (!product.availableToPurchase)
                continue;


            // Both welcome-offer ids are kept out of the shop list.
            if (product.definition.id != "welcome_offer" && product.definition.id != "welcome_offer2")
            {
                AddItem(product, _iapController);
            }
        }
    }

    public void SetHandler(ShopTabHandler shopTabHandler)
    {
        this.shopTabHandler = shopTabHandler;
    }

    private void AddItem(int coinAmount, float price)
    {
        shopItemList.Add(CreateShopItem(coinAmount, price));
    }

    private void AddItem(string productID, string price, string title, float payoutQuantity, IAPController iap)
    {
        shopItemList.Add(CreateShopItem(productID, price, title, payoutQuantity, iap));
    }

    private void AddItem(Product product, IAPController iap)
    {
        shopItemList.Add(CreateShopItem(product, iap));
    }

    private ShopItem CreateShopItem(int coinAmount, float price)
    {
        // Every item comes from the same prefab path and is parented under ContentRoot, so
        // on-screen order follows the order of products.all.
        ShopItem shopItem = Facade.I.Resources.InstantiatePrefab<ShopItem>("Gui/Items/ShopItem", ContentRoot);
        shopItem.Initialize(coinAmount, price);
        return shopItem;
    }

    private ShopItem CreateShopItem(string productID, string price, string title, float payoutQuantity, IAPController iap)
    {
        ShopItem shopItem = Facade.I.Resources.InstantiatePrefab<ShopItem>("Gui/Items/ShopItem", ContentRoot);
        shopItem.Initialize(productID, price, title, payoutQuantity, iap);
        return shopItem;
    }

    private ShopItem CreateShopItem(Product product, IAPController iap)
    {
        ShopItem shopItem = Facade.I.Resources.InstantiatePrefab<ShopItem>("Gui/Items/ShopItem", ContentRoot);

        shopItem.Initialize(product, iap);
        return shopItem;
    }

    private void OnCloseButtonClicked()
    {
    }

    #endregion

    #region UNITY_FUNCTIONS
    private void Awake()
    {
        // Started in Awake, so the scroll view is hidden from the moment the shop exists.
        StartCoroutine(scrollRectResetor());

        closeButton.onClick.AddListener(OnCloseButtonClicked);
    }
    #endregion
}
