using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Two tabs: Shop lists the store catalogue (ShopTabController) and Store exchanges coins for cash
/// and boosters (StoreTabController). The Store tab's items are built only when the host answers
/// the StoreTab result through InitilizeStore.
/// </summary>
public class ShopStorePopup : SimpleAnimatedPopup
{
    public enum Result
    {
        CloseButton,
        StoreTab,
    }

    public enum GameTab
    {
        Shop,
        Store,
    }

    public delegate void ShopStoreHandler(Result result);
    public delegate void ShopStoreDelegate();

    /// <summary>
    /// Raised when the Store tab opens during the arrow tutorial, to point at the booster.
    /// </summary>
    public static event ShopStoreDelegate OpenStoreEvent;
    /// <summary>
    /// Raised when the shop opens during the arrow tutorial, after the step moves on to the Store
    /// tab button.
    /// </summary>
    public static event ShopStoreDelegate CheckTutorialStepEvent;

    #region SERIALIZED_FIELDS
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button shopTabButton;

    [SerializeField]
    private Button storeTabButton;

    [SerializeField]
    private GameObject shopTab;

    [SerializeField]
    private GameObject storeTab;

    [SerializeField]
    private ShopTabController shopTabController;

    [SerializeField]
    private StoreTabController storeTabController;

    [SerializeField]
    private GameObject errorMessagePanel;

    [SerializeField]
    private Button errorOkButton;

    [SerializeField]
    private Text idleCashMultiplierText;

    [SerializeField]
    private Text liveCashMultiplierText;
    #endregion

    #region PRIVATE_MEMBERS
    private ShopStoreHandler shopStoreHandler;
    private bool storeInitialized = false;
    #endregion

    public Text IdleCashMultiplierText { get { return idleCashMultiplierText; } }
    public Text LiveCashMultiplierText { get { return liveCashMultiplierText; } }

    #region PUBLIC_METHODS
    /// <summary>
    /// Builds the shop list once and opens on the Shop tab.
    /// </summary>
    public void InitilizeShop(int idleCashMultiplier, int liveCashMultiplier, ShopStoreHandler handler)
    {
        this.shopStoreHandler = handler;

        SetCharacters(idleCashMultiplierText, idleCashMultiplier);
        SetCharacters(liveCashMultiplierText, liveCashMultiplier);

        // A store that never started (the game began offline) has no products: the error panel shows instead.
        IAPController iap = FindObjectOfType<IAPController>();
        bool storeReady = iap == null || iap.Controller != null;
        if (storeReady)
        {
            shopTabController.Initialize();
        }
        ShowErrorMessagePanel(!storeReady);
        SelectTab(GameTab.Shop);

        // Opening the shop from the gold button moves the arrow on to the Store tab button.
        if (Singleton<GameController>.Instance.gameState.arrowTutorial == TutorialController.Arrowtutorial.ArrowOnGoldButton)
        {
            Singleton<GameController>.Instance.gameState.arrowTutorial = TutorialController.Arrowtutorial.ArrowOnUsemButton;
            if (CheckTutorialStepEvent != null)
            {
                CheckTutorialStepEvent();
            }
        }
    }

    /// <summary>
    /// Same arguments as StoreTabController.Initialize, which builds the Store tab's items.
    /// </summary>
    public void InitilizeStore(int coinCount, double idleCash, StoreTabController.StoreTabHandler handler)
    {
        storeInitialized = true;
        storeTabController.Initialize(coinCount, idleCash, handler);
    }

    /// <summary>
    /// Switches the tab panels only; the tab controllers stay active, so their scroll-view
    /// coroutines are not stopped by a switch. The first time the Store tab opens before its items
    /// are built, StoreTab is reported so the host can call InitilizeStore.
    /// </summary>
    public void SelectTab(GameTab tab)
    {
        shopTab.SetActive(tab == GameTab.Shop);
        storeTab.SetActive(tab == GameTab.Store);
        shopTabButton.interactable = tab != GameTab.Shop;
        storeTabButton.interactable = tab != GameTab.Store;

        if (tab == GameTab.Store)
        {
            if (!storeInitialized)
            {
                SetResult(Result.StoreTab);
            }

            if (Singleton<GameController>.Instance.gameState.arrowTutorial == TutorialController.Arrowtutorial.ArrowOnUsemButton)
            {
                Singleton<GameController>.Instance.gameState.arrowTutorial = TutorialController.Arrowtutorial.ArrowOn2xBoostButton;
                if (OpenStoreEvent != null)
                {
                    OpenStoreEvent();
                }
            }
        }
    }

    /// <summary>
    /// Shown by a shop item when a purchase is tried without a network.
    /// </summary>
    public void ShowErrorMessagePanel(bool enable)
    {
        errorMessagePanel.SetActive(enable);
    }

    public void SetCharacters(Text label, int value)
    {
        label.text = value + "x";
    }
    #endregion

    #region PRIVATE_METHODS
    private void SetResult(Result result)
    {
        if (shopStoreHandler != null)
        {
            shopStoreHandler.Invoke(result);
        }
    }

    private void OnCloseButtonClicked()
    {
        SetResult(Result.CloseButton);
        Hide();
    }

    private void OnShopTabButtonClicked()
    {
        SelectTab(GameTab.Shop);
    }

    private void OnStoreTabButtonClicked()
    {
        SelectTab(GameTab.Store);
    }

    private void OnErrorOkButtonClicked()
    {
        ShowErrorMessagePanel(false);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseButtonClicked();
        }
    }
    #endregion

    #region UNITY_FUNCTIONS
    private void Awake()
    {
        closeButton.onClick.AddListener(OnCloseButtonClicked);
        shopTabButton.onClick.AddListener(OnShopTabButtonClicked);
        storeTabButton.onClick.AddListener(OnStoreTabButtonClicked);
        errorOkButton.onClick.AddListener(OnErrorOkButtonClicked);
    }
    #endregion
}
