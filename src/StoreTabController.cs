/*
 * Fills a store scroll list with two kinds of item prefabs built from constant tables, and
 * forwards any item's selection key to a single StoreTabHandler callback. Initialize creates fresh
 * lists, instantiates the instant-cash items and the timed cash boosters under ContentRoot, then
 * hooks each created item to SetResult, so items report only once this order has run. SetHandler
 * can swap the callback later without rebuilding the items.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StoreTabController : MonoBehaviour
{
    [SerializeField] private Button closeButton;
    [SerializeField] private RectTransform ContentRoot;
    [SerializeField] private GameObject ScrollRect;

    private StoreTabHandler storeTabHandler;
    private List<StoreItem> storeItemList;
    private List<StoreItemCashBooster> cashBoostersItemList;

    public void Initialize(int coinCount, double idleCash , StoreTabHandler storeTabHandler)
    {
        storeItemList = new List<StoreItem>();
        cashBoostersItemList = new List<StoreItemCashBooster>();

        this.storeTabHandler = storeTabHandler;

        InitializeItemCashImmediately(coinCount, idleCash);
        InitializeItemCashWithTime(coinCount);

        StoreItemRegister();
        CashBoosterItemRegister();
    }

    /// <summary>
    /// Keeps the scroll view hidden until this object is active in the hierarchy, then for 0.7 s
    /// longer before showing it again.
    /// </summary>
    IEnumerator scrollRectResetor()
    {
        ScrollRect.SetActive(false);
        yield return new WaitUntil(()=> {
            return gameObject.activeInHierarchy;
        });
        yield return new WaitForSeconds(0.7f);
        ScrollRect.SetActive(true);
    }
    public void SetHandler(StoreTabHandler storeTabHandler )
    {
        this.storeTabHandler = storeTabHandler;
    }

    void InitializeItemCashImmediately(int coinCount, double idleCash)
    {
        // Instant-cash items are skipped entirely when there is no idle income or the arrow
        // tutorial is not finished.
        if(idleCash == 0 || Singleton<GameController>.Instance.gameState.arrowTutorial != TutorialController.Arrowtutorial.Done)
            return;
        // Each entry supplies the item key, then its price and its seconds value at indices 0 and
        // 1.
        foreach (var item in DiggerJConstants.Constants.storeItemPrices)
        {
            AddItem(item.Key, item.Value[0], item.Value[1] , idleCash);
        }
    }

    void InitializeItemCashWithTime(int coinCount)
    {
        foreach (var item in DiggerJConstants.Constants.storeItemWithTimes)
        {
            // The key is cast to int, and indices 0 to 3 supply the price, time in seconds, income
            // duration and income multiplier in that order.
            AddBoostItem((int)item.Key, item.Value[0], item.Value[1], item.Value[2], item.Value[3]);
        }
    }

    void AddItem(int id , int price , int dayInSeconds , double idleCash)
    {
        storeItemList.Add(CreateItem(id, price, dayInSeconds, idleCash));
    }

    void AddBoostItem(int id , int price , int timeInSeconds , int incomeDuration,int incomeMultiplier)
    {
        cashBoostersItemList.Add(CreatBoosterItem(id, price, timeInSeconds, incomeDuration, incomeMultiplier));
    }

    StoreItem CreateItem(int id ,int price, int dayInSeconds , double idleCash)
    {
        // Instantiated under ContentRoot so that the item becomes a row of the scroll content.
        StoreItem item = Facade.I.Resources.InstantiatePrefab<StoreItem>("Gui/Items/StoreItem", ContentRoot, true);
        item.Initialize(id ,price,dayInSeconds, idleCash);

        return item;
    }

    StoreItemCashBooster CreatBoosterItem(int id, int price , int timeInSeconds , int incomeDuration , int incomeMultiplier)
    {
        StoreItemCashBooster item = Facade.I.Resources.InstantiatePrefab<StoreItemCashBooster>("Gui/Items/StoreItemCashBooster", ContentRoot, true);
        item.Initialize(id, price, timeInSeconds, incomeDuration, incomeMultiplier);

        return item;
    }

    /// <summary>
    /// With no handler set, the selection is dropped.
    /// </summary>
    private void SetResult(int itemKey)
    {
        if (storeTabHandler != null)
        {
            storeTabHandler(itemKey);
        }
    }

    private void StoreItemListener(StoreItem.StoreItemHandler storeItemHandler)
    {
        foreach (var item in storeItemList)
        {
            item.SetHandler(storeItemHandler);
        }
    }

    private void CashBoosterItemListener(StoreItemCashBooster.StoreItemCashBoosterHandler cashBoosterHandler)
    {
        foreach (var item in cashBoostersItemList)
        {
            item.SetHandler(cashBoosterHandler);
        }
    }

    /// <summary>
    /// Both item kinds report through SetResult, so their keys reach the caller with no marker of
    /// which list they came from.
    /// </summary>
    private void StoreItemRegister()
    {
        StoreItemListener((itemType) =>
        {
            SetResult(itemType);
        });
    }

    private void CashBoosterItemRegister()
    {
        CashBoosterItemListener((cashBoosterType) =>
        {
            SetResult(cashBoosterType);
        });
    }

    private void OnOkButtonClicked()
    {
    }

    /// <summary>
    /// The scroll reset starts as soon as the component wakes.
    /// </summary>
    private void Awake()
    {
        StartCoroutine(scrollRectResetor());
        closeButton.onClick.AddListener(OnOkButtonClicked);
    }

    public delegate void StoreTabHandler(int itemKey);
}
