/*
 * Offers one coin-priced exchange for cash. Initialize shows the coin price and the cash that the
 * current idle income earns over the given seconds: 5 per second over 86400 seconds gives 432000
 * before formatting. A click checks the player's coins first. If they fall short, an OK popup
 * shows the missing amount; otherwise the item id goes to the handler and the shop popup's
 * multiplier texts are refreshed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StoreItem : MonoBehaviour
{
    [SerializeField] private Text cashText;

    [SerializeField] private Text priceText;

    [SerializeField] private Button exchangeButton;

    public delegate void StoreItemHandler(int itemId);

    private StoreItemHandler storeItemHandler;

    private int price;

    private int id;
    ShopStorePopup _shopStorePopup;


    public void Initialize(int id, int price, int dayInSeconds, double idleCash)
    {
        this.id = id;
        this.price = price;
        priceText.text = price.ToString("n0");
        cashText.text = NumberUtils.GetNumberString(idleCash * dayInSeconds);
        // Looked up here, so the refresh after an exchange needs Initialize to have run with a
        // ShopStorePopup in the scene.
        _shopStorePopup = FindObjectOfType<ShopStorePopup>();
    }

    public void SetHandler(StoreItemHandler storeItemHandler)
    {
        this.storeItemHandler = storeItemHandler;
    }

    private void SetResult(int result)
    {
        if (storeItemHandler != null)
        {
            storeItemHandler.Invoke(result);
        }
    }

    void openOKPopup(string title)
    {
        Facade.I.Popups.ShowOKPopup(title);
    }

    public void OnExchangeButtonClicked()
    {
        SetResult(id);
    }

    void checkNeedCoins()
    {
        // Only a strict shortfall blocks the exchange: 100 coins against a price of 100 goes
        // through, while 80 opens a popup showing "20".
        if (Singleton<GameController>.Instance.gameState.totalCoin < price)
            openOKPopup((price - Singleton<GameController>.Instance.gameState.totalCoin).ToString());
        else
        {
            OnExchangeButtonClicked();
            _shopStorePopup.SetCharacters(_shopStorePopup.IdleCashMultiplierText, Singleton<GameController>.Instance.gameState.idleCashMultiplier);
            _shopStorePopup.SetCharacters(_shopStorePopup.LiveCashMultiplierText, Singleton<GameController>.Instance.gameState.cashMultiplier);
        }
    }

    /// <summary>
    /// Wired in Awake, so the listener is in place before any Start runs.
    /// </summary>
    private void Awake()
    {
        exchangeButton.onClick.AddListener(checkNeedCoins);
    }
}
