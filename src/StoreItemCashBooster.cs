/*
 * Offers a coin-priced income booster. Initialize sets the multiplier title and a duration label,
 * and a click checks coins before passing the item id to the handler. It also takes part in an
 * arrow tutorial. While that tutorial is not done, a qualifying item is lifted onto the Tutorial
 * sorting layer, and buying marks the tutorial done and raises a static event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StoreItemCashBooster : MonoBehaviour
{
    [SerializeField] private Text incomeMultiplierText;

    [SerializeField] private Text incomeDurationText;

    [SerializeField] private Text priceText;

    [SerializeField] private Button buyButton;

    public delegate void StoreItemCashBoosterHandler(int itemId);
    public delegate void StoreItemCashBoosterDelegate();
    /// <summary>
    /// Static, so a listener hears the first tutorial purchase from any booster item.
    /// </summary>
    public static event StoreItemCashBoosterDelegate ItemClickedEvent;

    private StoreItemCashBoosterHandler handler;

    private int id;

    private int price;

    private string _title;

    ShopStorePopup _shopStorePopup;

    public void Initialize(int id, int price, int timeInSeconds, int incomeDuration, int incomeMultiplier)
    {
        this.id = id;
        this.price = price;
        priceText.text = price.ToString();
        _title = incomeMultiplier + "x Income All Mines";
        incomeMultiplierText.text = _title;
        string pluralSuffix = string.Empty;
      

        if (incomeDuration > 1)
        {
            pluralSuffix = "s";
        }

        // The unit comes from timeInSeconds and the plural from incomeDuration. A duration of 2
        // over 172800 seconds shows "2 Days", and 2 over 3600 seconds shows "2 Hours". Exactly one
        // day's worth of seconds still counts as hours, because the comparison is strict.
        string unitSuffix = (timeInSeconds > DiggerJConstants.Constants.dayInSeconds) ? (" Day" + pluralSuffix) : (" Hour" + pluralSuffix);
        incomeDurationText.text = incomeDuration + unitSuffix;
        _shopStorePopup = FindObjectOfType<ShopStorePopup>();
    }

    private void Start()
    {
        // Only the 70-coin item is highlighted, and only once at least two mines are unlocked.
        // GraphicRaycaster requires a Canvas, so one is present for overrideSorting to lift the
        // item onto the Tutorial layer and keep it clickable there.
        if(Singleton<GameController>.Instance.gameState.arrowTutorial != TutorialController.Arrowtutorial.Done
            && price == 70 && Singleton<GameController>.Instance.UlockedMinesCount() >= 2)
        {
            var raycaster = gameObject.AddComponent<GraphicRaycaster>();
            raycaster.GetComponent<Canvas>().overrideSorting = true;
            raycaster.GetComponent<Canvas>().sortingLayerName = "Tutorial";
        }
    }

    public void SetHandler(StoreItemCashBoosterHandler handler)
    {
        this.handler = handler;
    }

    private void SetResult(int result)
    {
        if (handler != null)
        {
            handler.Invoke(result);
        }
    }

    void openOKPopup(string title)
    {
        Facade.I.Popups.ShowOKPopup(title);
    }

    public void OnBuyButtonClicked()
    {
        // The tutorial is marked done before the listener check, so the first purchase ends it
        // even when nobody listens. The alert appears only when there is a listener.
        if(Singleton<GameController>.Instance.gameState.arrowTutorial != TutorialController.Arrowtutorial.Done)
        {
            Singleton<GameController>.Instance.gameState.arrowTutorial = TutorialController.Arrowtutorial.Done;
            if (ItemClickedEvent != null)
            {
                ItemClickedEvent();
                Singleton<GameController>.Instance.gameState.arrowTutorial = TutorialController.Arrowtutorial.Done;
                // The alert text is fixed and does not reflect this item's own multiplier or
                // duration.
                Facade.I.Popups.ShowAlertPopup("Nice purchase of:\n2x Income All Mines for 1 Hour\nWe're cooking now!");
            }
            
        }
        Debug.Log("Store Item Cash Id " + id);
        SetResult(id);
    }

    void checkNeedCoins()
    {
        // A shortfall opens an OK popup with the missing coins, so price 70 with 50 coins shows
        // "20". Equal coins are enough.
        if (Singleton<GameController>.Instance.gameState.totalCoin < price)
            openOKPopup((price - Singleton<GameController>.Instance.gameState.totalCoin).ToString());
        else
        {
            OnBuyButtonClicked();
            _shopStorePopup.SetCharacters(_shopStorePopup.IdleCashMultiplierText, Singleton<GameController>.Instance.gameState.idleCashMultiplier);
            _shopStorePopup.SetCharacters(_shopStorePopup.LiveCashMultiplierText, Singleton<GameController>.Instance.gameState.cashMultiplier);
        }
    }

    private void Awake()
    {
        // Wired in Awake, so the listener exists before Start runs the tutorial check.
        buyButton.onClick.AddListener(checkNeedCoins);
    }
}
