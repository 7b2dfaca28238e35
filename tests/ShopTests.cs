/*
 * Drives the shop and store popup, the special deal, the welcome back popup and the video boost
 * through GameTest's frame-stepping host, and checks both the game state (coins, cash, idle
 * multiplier, booster list) and the label texts. PastTutorial marks the tutorial done so the menu,
 * shop and boost buttons show, and it brings up the special deal. HireBossOnFirstShaft gives the
 * first shaft idle income. Away fakes time away: it pauses, moves the planet's stopTime back, and
 * resumes. Purchases are declined by the store unless UnityPurchasing.TestPaysPurchases is set,
 * and ad outcomes follow Advertisement.NextResult.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Shop, store, special deal, welcome back and video boost, and the rules of boosters
/// and idle earnings that they rest on.
/// </summary>
public class ShopTests : GameTest
{
    /// <summary>
    /// Hierarchy paths for GameObject.Find; the "(Clone)" suffix is the name Instantiate gives the
    /// popup copies.
    /// </summary>
    const string Popup = "RootView/Popups/ShopStorePopup(Clone)";
    const string ShopList = Popup + "/shopTab/ScrollRect/ContentRoot";
    const string StoreList = Popup + "/storeTab/ScrollRect/ContentRoot";
    const string Deal = "RootView/Popups/SpecialDealPopup(Clone)";
    const string WelcomeBack = "RootView/Popups/WelcomeBackPopup(Clone)";
    /// <summary>
    /// The label reads "Boost Nx hh:mm:ss" while a booster runs, and "No Boosts" when none does.
    /// </summary>
    const string Boost = "GameController/totalCashMultiplier";

    [Fact]
    public void ShopListsTheCatalogueAndAnUnpaidPurchaseGrantsNothing()
    {
        CloseWelcome();
        Click("GameController/shopButton");
        Run(1);

        // Items keeps hierarchy order, so index 0 is the coin pack and index 7 the idle cash
        // multiplier.
        List<Transform> items = Items(ShopList);
        Assert.Equal(9, items.Count);
        Assert.Equal("Handful of Coins", ItemText(items[0], "coinAmountText"));
        Assert.Equal("$0.99", ItemText(items[0], "priceText"));
        Assert.Equal("2x Idle Cash", ItemText(items[7], "coinAmountText"));
        Assert.Equal("$2.99", ItemText(items[7], "priceText"));
        Assert.True(items[7].Find("bag").gameObject.activeSelf);

        // With TestPaysPurchases off, the store declines the payment: the failure is logged and no
        // coins are added.
        ClickIn(items[0], "buyButton");
        Run(1);
        Assert.Contains("Purchase failed: 1000_coins PaymentDeclined", log.ToString());
        Assert.Equal(0, Game.gameState.totalCoin);
        Assert.Equal("0", Text("GameController/diamondText"));

        // Reachability is dropped after the start, so the buy shows the tab's error panel rather
        // than reaching the store.
        Host.InternetReachable = false;
        ClickIn(items[1], "buyButton");
        Assert.True(Shown(Popup + "/shopTab/errorMessagePanel"));
        Click(Popup + "/shopTab/errorMessagePanel/errorOkButton");
        Assert.False(Shown(Popup + "/shopTab/errorMessagePanel"));
    }

    [Fact]
    public void ShopShowsTheErrorPanelWhenTheGameStartedOffline()
    {
        // Start runs Begin, which resets the host, so this replaces the online game the
        // constructor began with an offline one. IAP initialization then fails and is logged.
        Start(false);
        Assert.Contains("IAP initialization failed", log.ToString());

        CloseWelcome();
        Click("GameController/shopButton");
        Run(1);
        Assert.True(Shown(Popup + "/shopTab/errorMessagePanel"));
        // With no catalogue loaded, the list has no tiles.
        Assert.Empty(Items(ShopList));
    }

    [Fact]
    public void PaidPurchasesGrantCoinsAndTheIdleMultiplier()
    {
        // The switch is static, so the finally block turns it off even when an assert fails.
        // Otherwise later tests in the same process, which run one at a time, would get paid
        // purchases.
        UnityPurchasing.TestPaysPurchases = true;
        try
        {
            CloseWelcome();
            Click("GameController/shopButton");
            Run(1);
            List<Transform> items = Items(ShopList);
            ClickIn(items[0], "buyButton");
            ClickIn(items[7], "buyButton");
            Run(1);
        }
        finally
        {
            UnityPurchasing.TestPaysPurchases = false;
        }
        // 1,000 coins come from the pack (product 1000_coins in the declined-purchase log), and
        // the multiplier of 2 comes from tile 7. The HUD uses a thousands separator.
        Assert.Equal(1000, Game.gameState.totalCoin);
        Assert.Equal("1,000", Text("GameController/diamondText"));
        Assert.Equal(2, Game.gameState.idleCashMultiplier);
        Assert.Equal("2x", Text(Popup + "/idleCashMultiplierText"));
    }

    [Fact]
    public void StoreExchangesCoinsForADayOfIdleCashAndSellsBoosters()
    {
        PastTutorial();
        HireBossOnFirstShaft();
        // Each booster is paid in coins: 200 less the first booster's 70 leaves the 130 asserted
        // below, and the 100-coin exchange then leaves 30.
        Game.UpdateCoin(200, false);
        OpenStore();

        List<Transform> boosters = Items(StoreList).FindAll(t => t.GetComponent<StoreItemCashBooster>() != null);
        Assert.Equal(5, boosters.Count);
        Assert.Equal("2x Income All Mines", ItemText(boosters[0], "incomeMultiplierText"));
        Assert.Equal("1 Hour", ItemText(boosters[0], "incomeDurationText"));
        Assert.Equal("2 Days", ItemText(boosters[4], "incomeDurationText"));
        ClickIn(boosters[0], "buyButton");
        Assert.Equal(130, Game.gameState.totalCoin);
        Assert.Single(Game.gameState.boosterList);
        Run(2);
        // After two seconds the one-hour booster's countdown reads 00:59:5x.
        Assert.StartsWith("Boost 2x 00:59:5", Text(Boost));

        // 1.25 a second idle (the boss's shaft) for a day: the tile's figure from the store's
        // opening, though the booster bought since doubles the rate.
        Transform exchange = Items(StoreList)[0];
        // 1.25 a second for a day is 1.25 × 86,400 = 108,000.
        Assert.Equal("108,000", ItemText(exchange, "cashText"));
        Assert.Equal("100", ItemText(exchange, "priceText"));
        double cash = Game.gameState.totalCash;
        // Host.Click is used without a frame, so the difference measured below is only the
        // exchange payout.
        Assert.True(Host.Click(exchange.Find("exchangeButton").gameObject));
        Assert.Equal(108000, Game.gameState.totalCash - cash, 6);
        Assert.Equal(30, Game.gameState.totalCoin);

        // 30 coins for the 120-coin booster: the coins-needed popup replaces the store.
        ClickIn(boosters[1], "buyButton");
        // One second gives the store time to close and the coins-needed popup to open.
        Run(1);
        // 120 less the 30 held gives 90.
        Assert.Equal("You need 90 more coins!", Text("RootView/Popups/OKPopupCoins(Clone)/alertText"));
        Assert.Equal(30, Game.gameState.totalCoin);
        Assert.Single(Game.gameState.boosterList);
    }

    [Fact]
    public void SpecialDealShowsItsStorePriceAndAnUnpaidPurchaseGrantsNothing()
    {
        // The deal is left open so its own buy button can be tested.
        PastTutorial(false);
        Assert.Equal("$2.99", Text(Deal + "/buyButtonText"));
        Assert.False(Shown(Deal + "/errorMessagePopup"));

        Click(Deal + "/buyButton");
        Run(1);
        Assert.Contains("Purchase failed: welcome_offer2 PaymentDeclined", log.ToString());
        Assert.Equal(0, Game.gameState.totalCoin);
        Assert.Equal(1, Game.gameState.idleCashMultiplier);
        Assert.False(Game.gameState.isWelcomPackBought);
        // A declined purchase leaves the deal popup up and the pack unbought.
        Assert.True(Shown(Deal));

        // The store sheet paused and resumed the app; the next time away still brings the welcome back.
        Click(Deal + "/closeButton");
        Away(3600);
        Assert.True(Shown(WelcomeBack));
    }

    [Fact]
    public void WelcomeBackPaysTheIdleEarningsOnceOrTwiceAfterAnAd()
    {
        PastTutorial();
        HireBossOnFirstShaft();

        Away(3600);
        Assert.Equal("Terra Nova", Text(WelcomeBack + "/planetNameText"));
        Assert.Equal("0d 01:00:00", Text(WelcomeBack + "/timeAwayText"));
        // 4.5 Thousand is 1.25 a second × 3,600 s.
        Assert.Equal("4.5", Text(WelcomeBack + "/earningWhileOfflineText"));
        Assert.Equal("Thousand", Text(WelcomeBack + "/earningWhileOfflineSuffixText"));
        double cash = Game.gameState.totalCash;
        // No frame runs between the click and the check, so launches do not add to the measured
        // cash.
        Assert.True(Host.Click(GameObject.Find(WelcomeBack + "/okButton")));
        Assert.InRange(Game.gameState.totalCash - cash, 4500, 4501);
        Run(1);

        Away(3600);
        cash = Game.gameState.totalCash;
        Assert.True(Host.Click(GameObject.Find(WelcomeBack + "/doubleEarningsButton")));
        // Frames without game time: the ad answers, no rocket lands meanwhile.
        for (int i = 0; i < 5; i++)
            Host.Frame(0);
        // The finished ad doubles 4,500 to 9,000.
        Assert.InRange(Game.gameState.totalCash - cash, 9000, 9002);
    }

    [Fact]
    public void WelcomeBackRules()
    {
        PastTutorial();
        HireBossOnFirstShaft();

        // Two minutes away or less: no popup.
        Away(100);
        // 100 s is within the two-minute threshold, so no popup opens.
        Assert.False(Shown(WelcomeBack));

        // A booster that ran out while away does not raise the earnings.
        Game.BuyBooster(1);
        Away(7200);
        Assert.Empty(Game.gameState.boosterList);
        // 1.25 × 7,200 = 9,000, shown as 9 with its suffix: the undoubled rate for the two hours.
        Assert.Equal("9", Text(WelcomeBack + "/earningWhileOfflineText"));

        // A skipped ad on the double button still pays the plain earnings.
        Advertisement.NextResult = ShowResult.Skipped;
        double cash = Game.gameState.totalCash;
        Assert.True(Host.Click(GameObject.Find(WelcomeBack + "/doubleEarningsButton")));
        for (int i = 0; i < 5; i++)
            Host.Frame(0);
        // A skipped ad gives the plain 9,000, not the doubled amount.
        Assert.InRange(Game.gameState.totalCash - cash, 9000, 9001);
        Run(1);

        // A restart after time away shows it too.
        Host.Pause(true);
        Object.FindObjectOfType<PlanetController>().CurrentPlanet.stopTime -= 600;
        Restart();
        // (The start itself takes some seconds of real time.)
        Assert.StartsWith("0d 00:10:", Text(WelcomeBack + "/timeAwayText"));
        // 600 s × 1.25 = 750, plus 1.25 a second for the seconds the restart takes, which allows
        // up to 765.
        Assert.InRange(Object.FindObjectOfType<PlanetController>().CurrentPlanet.readyToCollect, 750, 765);
    }

    [Fact]
    public void VideoBoostAddsA2xBoosterOnlyAfterAFinishedAd()
    {
        PastTutorial();

        // With a skipped ad, no booster is added and no alert opens.
        Advertisement.NextResult = ShowResult.Skipped;
        Click("GameController/boostButton");
        Run(1);
        Assert.Empty(Game.gameState.boosterList);
        Assert.Equal("No Boosts", Text(Boost));
        Assert.False(Shown("RootView/Popups/AlertPopup(Clone)"));

        Click("GameController/boostButton");
        Run(1);
        Assert.Single(Game.gameState.boosterList);
        Assert.Equal(2, Game.PlanetBoostMultiplier);
        Assert.Equal("Easy money for geniuses like us.", Text("RootView/Popups/AlertPopup(Clone)/alertText"));
        // The boost's four hours, less the second just run, reads 03:59:5x.
        Assert.StartsWith("Boost 2x 03:59:5", Text(Boost));
    }

    [Fact]
    public void BoostersMultiplyCountDownAndExpire()
    {
        PastTutorial();
        Game.BuyBooster(1);
        Game.BuyBooster(3);
        Game.BuyBooster(2);
        Run(10);
        // The three boosters together give 40. After the hour away only the 4-hour one is left,
        // which shows 2x.
        Assert.Equal(40, Game.PlanetBoostMultiplier);
        // The shortest time left shows.
        Assert.StartsWith("Boost 40x 00:59:", Text(Boost));

        // An hour away ends the two 1-hour boosters; the 4-hour one goes on.
        Away(3600);
        Assert.Single(Game.gameState.boosterList);
        // One frame refreshes the label after the expired boosters are removed.
        Run(Step);
        Assert.StartsWith("Boost 2x 02:59:", Text(Boost));

        // Time away before a restart runs it down too.
        Host.Pause(true);
        // The remaining ~2:59 less three hours away, plus the seconds of the restart, runs the
        // last booster out.
        Object.FindObjectOfType<PlanetController>().CurrentPlanet.stopTime -= 3 * 3600;
        Restart();
        Assert.Empty(Game.gameState.boosterList);
        Assert.Equal("No Boosts", Text(Boost));
    }

    #region Helpers

    /// <summary>
    /// Closes the Welcome alert and marks the tutorial done (FlowTests plays the tutorial's own steps),
    /// so the menu and boost buttons show; then the special deal comes up, closed unless kept.
    /// </summary>
    void PastTutorial(bool closeDeal = true)
    {
        CloseWelcome();
        Game.gameState.tutorialStep = GameController.TutorialStep.Done;
        // With the step set to Done, reopening the tutorial brings up the special deal that the
        // next lines expect.
        Game.gui.OpenTutorial();
        Run(1);
        Assert.True(Shown(Deal));
        if (closeDeal)
        {
            Click(Deal + "/closeButton");
            Run(1);
        }
    }

    void HireBossOnFirstShaft()
    {
        // The cash is added so the boss in the popup's first slot can be paid for.
        Game.UpdateCash(1000, false);
        Click("Mines/Shaft0/unlocked/getBossButton");
        Run(1);
        Click("RootView/Popups/HireManagerPopup(Clone)/buyButton1");
        Run(1);
    }

    void OpenStore()
    {
        Click("GameController/menuButton");
        Run(1);
        Click("RootView/Popups/ToolBoxMenuPopup(Clone)/storeButton");
        Run(2);
    }

    /// <summary>Pauses, sets the clock of the pause back by seconds, and resumes.</summary>
    void Away(double seconds)
    {
        // Pausing first makes the game record stopTime; moving it back makes the resume count that
        // many more seconds away. The one-second run lets the welcome back popup open.
        Host.Pause(true);
        Object.FindObjectOfType<PlanetController>().CurrentPlanet.stopTime -= seconds;
        Host.Pause(false);
        Run(1);
    }

    /// <summary>
    /// Only direct children are listed, in hierarchy order.
    /// </summary>
    static List<Transform> Items(string list)
    {
        var items = new List<Transform>();
        foreach (Transform item in GameObject.Find(list).transform)
            items.Add(item);
        return items;
    }

    static string ItemText(Transform item, string child)
    {
        return item.Find(child).GetComponent<Text>().text;
    }

    void ClickIn(Transform item, string child)
    {
        // The click must be taken, then one frame runs so its effects show.
        Assert.True(Host.Click(item.Find(child).gameObject), "nothing to click at " + child);
        Run(Step);
    }

    #endregion
}
