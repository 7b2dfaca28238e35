/*
 * Shows one in-app purchase product in the shop and carries out its purchase. An Initialize
 * overload fills the price, title and amount, from a store Product or from raw values, and
 * subscribes to the IAP manager's result event. Buy starts the purchase only when the network is
 * reachable and shows a spinner. When a result arrives for this product, a coin pack adds coins
 * and a multiplier pack adds a cash or idle multiplier, after which the shop popup's multiplier
 * texts are refreshed. OnDestroy unsubscribes, and pausing or refocusing the app hides the
 * spinner.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ShopItem : MonoBehaviour
{
    [SerializeField] private Image loadingImage;
    
    [SerializeField] private Text coinAmountText;
    [SerializeField] private Text priceText;
    [SerializeField] private Button buyButton;
    [SerializeField] private GameObject coin1;
    [SerializeField] private GameObject coin2;
    [SerializeField] private GameObject coin3;
    [SerializeField] private GameObject coin4;
    [SerializeField] private GameObject coin5;

    [SerializeField] private GameObject bag;

    private string _productID;
    private string _price;
    private string _title;
    private float _amount;
    private IAPController _iap;
  
    private Product _product;
    private bool _isMultiplier;
    private ShopStorePopup _shopStorePopup;
    public string ProductId { get { return _productID; } }
    public string Price { get { return _price; } }
    public string Title { get { return _title; } }
    public float Amount { get { return _amount; } }

    private void Start()
    {
        buyButton.onClick.AddListener(Buy);
    }

    private void Update()
    {
        // Spins the loading image 32 degrees per frame around its own Z axis while it is shown, so
        // the speed depends on frame rate.
        if (loadingImage.IsActive())
            loadingImage.transform.Rotate(0f, 0f, 32f, Space.Self);
    }

    /// <summary>
    /// Picks the coin art by thresholds. For example, 2000 coins shows coin1 and coin2 only, since
    /// 2000 is above 500 and 1500. A multiplier hides every coin and shows the bag instead. The
    /// price argument is not read.
    /// </summary>
    public void Initialize(int coinAmount, float price, bool multiplier = false)
    {
        coin1.SetActive(!multiplier && (coinAmount > 500));
        coin2.SetActive(!multiplier && (coinAmount > 1500));
        coin3.SetActive(!multiplier && (coinAmount > 3000));
        coin4.SetActive(!multiplier && (coinAmount > 9500));
        coin5.SetActive(!multiplier && (coinAmount > 15000));

        bag.SetActive(multiplier);
    }

    public void Initialize(string productID,string price, string title, float payoutQuantity, IAPController iap)
    {
        _productID = productID;
        _price = price;
        _title = title;
        _amount = payoutQuantity;
        _iap = iap;
         // This overload never sets _isMultiplier, so a result for this product is handled as a
         // coin purchase.
         _iap.IAPManager.OnAIPHandleResult += IAPHandler;
        Initialize((int)_amount, 0);
        priceText.text = _price;
    }

    public void Initialize(Product product, IAPController iap)
    {
        _productID = product.definition.id;
        _price = product.metadata.localizedPriceString;
        Debug.Log("META " + product.metadata);
        string extraText = "(Digger J. Trump)";
        string productText = product.metadata.localizedTitle;
        // Cuts the extra text out of the store title. If the text is absent, IndexOf returns -1,
        // Remove throws, and the catch keeps the title unchanged.
        try { productText = productText.Remove(product.metadata.localizedTitle.IndexOf(extraText), extraText.Length); } catch (System.Exception) { };
        // An empty title falls back to the part of the id before the first underscore, with group
        // separators added when it parses as an integer. For example, "5000_coins" becomes
        // "5,000".
        if (productText == null || productText == string.Empty)
        {
            productText = _productID.Split('_')[0];
            int intProductValue = 0;
            if (int.TryParse(productText, out intProductValue))
            {
                productText = intProductValue.ToString("n0");
            }
        }
        _title = productText;
        // Relies on the payout config having an entry for this id.
        _isMultiplier = iap.IAPManager.iapPayoutConfig.GetPayoutById(_productID).isMultiplier;
        // The store's payout quantity wins. The config's quantity is used only when the product
        // defines no payout.
        if (product.definition.payout != null)
        {
            _amount = (float)product.definition.payout.quantity;
            Debug.Log("Amount " + _amount);
        } else
        {
            Debug.Log("Payout is null");
            _amount = iap.IAPManager.iapPayoutConfig.GetPayoutById(_productID).quantity;
        }
        _iap = iap;
        _iap.IAPManager.OnAIPHandleResult += IAPHandler;
        Initialize((int)_amount, 0,_isMultiplier);
        priceText.text = _price;
        coinAmountText.text = _title;

        // Set only in this overload. Buy's offline path and multiplier purchases need it, and it
        // stays null if no ShopStorePopup exists in the scene.
        _shopStorePopup = FindObjectOfType<ShopStorePopup>();
    }
   
    private void Buy()
    {
        if (NetworkChecker.InternetIsReachable())
        {
            loadingImage.gameObject.SetActive(true);
            // The flag is set before the purchase call. It is set again on every result, pause and
            // focus change.
            Singleton<GameController>.Instance.IsIapAdsActiveted = true;
            _iap.BuyProduct(_productID);
            Singleton<GameController>.Instance.platformUtils.SendEvent("Click On Gold", "item", _productID);
        }
        else
        {
            _shopStorePopup.ShowErrorMessagePanel(true);
        }
    }

    /// <summary>
    /// Every subscribed item receives each result, so the id check picks the owning item. The flag
    /// at the end is set even for results meant for other products.
    /// </summary>
    private void IAPHandler(string productID)
    {
        if (_productID == productID)
        {
            Debug.Log("you buy :" + productID + ", With " + _amount + " amount,  "+_isMultiplier+" :is Multipier.");
            if (!_isMultiplier) // if not multiplier it means coin
            {
                // The coins granted come from the payout config, not from _amount, which may have
                // come from the store's payout.
                int coinAmount = _iap.IAPManager.iapPayoutConfig.GetPayoutById(_productID).quantity;
                Singleton<GameController>.Instance.UpdateCoin(coinAmount, true);
                Singleton<GameController>.Instance.platformUtils.SendEvent("Purchased Gold", "gold", "" + coinAmount);
            }
            else
            {
                // Multiplier products are matched by exact id. Any other multiplier id grants
                // nothing but still refreshes the texts below.
                switch (productID)
                {
                    case "2x_cash":
                    case "2x_cash2":
                        {
                            Singleton<GameController>.Instance.AddCashMultiplier();
                            Singleton<GameController>.Instance.platformUtils.SendEvent("Purchased Cash Multiplier");
                        }break;
                    case "2x_idle":
                    case "2x_idle2":
                        {
                            Singleton<GameController>.Instance.AddIdleCashMultiplier(); Singleton<GameController>.Instance.platformUtils.SendEvent("Purchased Idle Cash Multiplier");
                        }
                        break;
                }
                _shopStorePopup.SetCharacters(_shopStorePopup.IdleCashMultiplierText, Singleton<GameController>.Instance.gameState.idleCashMultiplier);
                _shopStorePopup.SetCharacters(_shopStorePopup.LiveCashMultiplierText, Singleton<GameController>.Instance.gameState.cashMultiplier);

            }
            
        }
        Singleton<GameController>.Instance.IsIapAdsActiveted = true;
    }

    /// <summary>
    /// Unsubscribing stops a destroyed item from handling results. The null check covers teardown,
    /// when the GameController instance may already be gone.
    /// </summary>
    private void OnDestroy()
    {
        _iap.IAPManager.OnAIPHandleResult -= IAPHandler;
        if (Singleton<GameController>.Instance != null)
        {
            Singleton<GameController>.Instance.IsIapAdsActiveted = false;
        }
    }

    /// <summary>
    /// Any pause change, in either direction, hides the spinner and sets the flag, just as a focus
    /// change does.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        Singleton<GameController>.Instance.IsIapAdsActiveted = true;
        loadingImage.gameObject.SetActive(false);
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        Singleton<GameController>.Instance.IsIapAdsActiveted = true;
        loadingImage.gameObject.SetActive(false);
    }
}
