/*
 * Sells the welcome offer. Initilize finds the IAP controller, picks the welcome-offer product,
 * shows its price on the buy button, and subscribes IAPHandler to the purchase-result event.
 * Buying needs internet; without it, an error panel opens and OK closes it. When a result names
 * the chosen product, the game grants cash, coins and an idle-cash multiplier, marks the pack as
 * bought, reports GetDeal and hides. OnDisable drops the subscription.
 */
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine;

public class SpecialDealPopup : SimpleAnimatedPopup
{
    public enum Result
    {
        GetDeal,
    }

    public delegate void SpecialDealHandler(Result result);

    #region SERIALIZED_FIELDS
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button buyButton;

    [SerializeField]
    private Button okButton;

    [SerializeField]
    private Text buyButtonText;

    [SerializeField]
    GameObject errorMessagePopup;

    #endregion

    #region PRIVATE_MEMBERS
    private SpecialDealHandler specialDealHandler;
    IAPController _iap;
    string _title;
    Product _product;
    #endregion

    #region PUBLIC_METHODS
    public void Initilize(SpecialDealHandler handler)
    {
        _iap = FindObjectOfType<IAPController>();

        // The loop does not stop at a match, so if both welcome-offer ids exist, the one later in
        // products.all is kept.
        for (int i = 0; i < _iap.Controller.products.all.Length; i++)
        {
            if (_iap.Controller.products.all[i].definition.id == "welcome_offer" || _iap.Controller.products.all[i].definition.id == "welcome_offer2")
            {
                _product = _iap.Controller.products.all[i];
            }
        }


        // Needs one of the two ids to have been found, because _product is read here.
        _title = _product.metadata.localizedTitle;
        buyButtonText.text = _product.metadata.localizedPriceString;

        // Removed before it is added, so calling Initilize again keeps one handler and one listener.
        _iap.IAPManager.OnAIPHandleResult -= IAPHandler;
        _iap.IAPManager.OnAIPHandleResult += IAPHandler;

        // A null handler keeps the one stored by an earlier call.
        if (handler != null)
        {
            this.specialDealHandler = handler;
        }

        buyButton.onClick.RemoveListener(OnBuyButtonClicked);
        buyButton.onClick.AddListener(OnBuyButtonClicked);
        
    }

    #endregion

    #region PRIVATE_METHODS
    private void SetResult(Result result)
    {
        if (specialDealHandler != null)
        {
            specialDealHandler.Invoke(result);
        }
    }

    private void OnCloseButtonClicked()
    {
        Hide();
    }

    private void OnOkButtonClicked()
    {
        errorMessagePopup.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseButtonClicked();
        }
    }

    public void OnBuyButtonClicked()
    {
        // A purchase starts only when the internet is reachable. Otherwise the error panel opens
        // and nothing is bought.
        if (NetworkChecker.InternetIsReachable())
        {
            _iap.BuyProduct(_product.definition.id);
            GameController.Instance.IsIapAdsActiveted = true;
        }
        else
        {
            ShowErrorMessagePanel(true);
        }
    }

  

    public void ShowErrorMessagePanel(bool enable)
    {
        errorMessagePopup.SetActive(enable);
    }
    #endregion

    #region UNITY_FUNCTION
    private void Start()
    {
        okButton.onClick.AddListener(OnOkButtonClicked);
        closeButton.onClick.AddListener(OnCloseButtonClicked);
    }

    /// <summary>
    /// Runs for every purchase result, whatever the product. The analytics event and
    /// IsIapAdsActiveted run each time, but the rewards are granted only when productID matches the
    /// welcome offer.
    /// </summary>
    private void IAPHandler(string productID)
    {
        GameController.Instance.platformUtils.SendEvent("Click On Gold", "item", _product.definition.id);
        if (_product.definition.id == productID)
        {
            Debug.Log( "you buy :" + productID);
            // Grants 25000 cash, 2500 coins and one idle-cash multiplier.
            GameController.Instance.UpdateCash(25000, false);
            GameController.Instance.UpdateCoin(2500, true);
            GameController.Instance.AddIdleCashMultiplier();


            GameController.Instance.platformUtils.SendEvent("Purchased Welcome Package");
            GameController.Instance.gameState.isWelcomPackBought = true;
            SetResult(Result.GetDeal);

            Hide();
        }
        GameController.Instance.IsIapAdsActiveted = true;
        
    }

    /// <summary>
    /// Pairs with the subscription in Initilize, so a disabled popup no longer reacts to purchase
    /// results.
    /// </summary>
    private void OnDisable()
    {
        _iap.IAPManager.OnAIPHandleResult -= IAPHandler;
    }
    #endregion
}
