/*
 * Drives the menus, the special mine, bosses and the planet screens from saves set up in code.
 * PlayFinishedSave writes a finished-tutorial state with chosen cash and coins, and
 * RestartAndCloseDeal saves, reloads and clears the special deal so later clicks reach the game.
 * OpenFromMenu opens the toolbox menu and picks an entry, and most asserts read text from the
 * popup it opens. The rule tests near the end call PlanetController and the popup service
 * directly, setting stop times, rates and counts so that the checked numbers are fixed.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Special mine, bosses, the toolbox menu and its screens (stats, blow up, galaxy map, help),
/// and the rules they rest on: idle cash, blow-up steps, the popup queue, special-mine coin price.
/// </summary>
public class MenuTests : GameTest
{
    const string Popups = "RootView/Popups/";
    const string Menu = Popups + "ToolBoxMenuPopup(Clone)/";
    const string Alert = Popups + "AlertPopup(Clone)/";
    const string BlowUp = Popups + "BlowUpPopup(Clone)/";
    /// <summary>
    /// Nested under BlowUp, so it resolves only while the blow-up popup shows a planet's details.
    /// </summary>
    const string Details = BlowUp + "planetDetailsContainer/planetBlowUpDetails/";
    const string Galaxy = Popups + "GalaxyMapPopup(Clone)/";
    const string Help = Popups + "HelpPopup(Clone)/";
    const string Hire = Popups + "HireManagerPopup(Clone)/";
    const string Shaft4 = "Mines/Shaft4/";

    [Fact]
    public void SpecialMineTimerAdSpeedUpAndCoins()
    {
        // 1,000,000 cash pays for shafts 1 to 3 (600, 4,800 and 38,000) and for the special mine's
        // 310,000.
        PlayFinishedSave(1e6, 50);
        for (int i = 1; i <= 3; i++)
            Click("Mines/Shaft" + i + "/locked/buyBtn2");
        Click(Shaft4 + "specialMine/specialMineButton");
        Run(1.5);
        Assert.Equal(1e6 - 600 - 4800 - 38000 - 310000, Game.gameState.totalCash);
        Assert.True(Shown(Shaft4 + "timerContainer/timeLeftToUnlockText"));
        // With the full countdown left, the coin price is 100.
        Assert.Equal("100", Text(Shaft4 + "timerContainer/buySpecialMineWithCoinButton/buySpecialMineWithCoinText"));

        // The ad takes 1,800 s off the 7,200 s countdown, leaving 5,390 to 5,400 s. The price
        // falls with it: 100 × 5400 / 7200 = 75.
        Click(Shaft4 + "timerContainer/watchAdButton");
        Run(1.5);
        Business mine = Planets().CurrentPlanet.businessConfig[4];
        Assert.InRange(mine.specialMineUnlockTimeLeft, 5390, 5400);
        Assert.Equal("75", Text(Shaft4 + "timerContainer/buySpecialMineWithCoinButton/buySpecialMineWithCoinText"));

        // Paid an hour ago: the countdown took the hour off, so a quick restart takes off no more.
        mine.unlockStartTime -= 3600;
        Run(1);
        double left = mine.specialMineUnlockTimeLeft;
        RestartAndCloseDeal();
        mine = Planets().CurrentPlanet.businessConfig[4];
        // At most 6 s come off while the restart runs, so the hour is not taken off a second time.
        Assert.InRange(mine.specialMineUnlockTimeLeft, left - 6, left);

        // A quarter hour in the background is taken off once on resume.
        left = mine.specialMineUnlockTimeLeft;
        // Moving the start back 900 s while paused stands for time spent in the background. The
        // countdown drops by those 900 s plus the few seconds run.
        Host.Pause(true);
        mine.unlockStartTime -= 900;
        Host.Pause(false);
        Run(1);
        Assert.InRange(mine.specialMineUnlockTimeLeft, left - 903, left - 900);

        Click(Shaft4 + "timerContainer/buySpecialMineWithCoinButton");
        Run(0.5);
        // The price is now 62 coins against 50 in hand, so the alert asks for 62 - 50 = 12 more.
        Assert.Equal("You need 12 more coins!", Text(Popups + "OKPopupCoins(Clone)/alertText"));
        Click(Popups + "OKPopupCoins(Clone)/okayButton");

        OpenFromMenu("testPopupButton");
        Click(Popups + "TestPopup(Clone)/addTotalCoinButton");
        Click(Popups + "TestPopup(Clone)/closeButton");
        Run(0.5);
        Click(Shaft4 + "timerContainer/buySpecialMineWithCoinButton");
        Run(2);
        // One coin press brings the total to 1,050 coins. The purchase costs 62, leaving 988, and
        // opens the mine at level 1.
        Assert.Equal(1050 - 62, Game.gameState.totalCoin);
        Assert.Equal(1, mine.baseAmount);
        Assert.Equal("Mine 5 L1", Text(Shaft4 + "unlocked/currentAmtLabel"));
    }

    [Fact]
    public void BossHireActivateAndSwap()
    {
        // 50 cash is below the 100 a boss costs, so the popup refuses and nothing is charged or
        // changed.
        PlayFinishedSave(50, 0);
        Business shaft = Planets().CurrentPlanet.businessConfig[0];
        Click("Mines/Shaft0/unlocked/getBossButton");
        Run(0.5);
        Click(Hire + "buyButton1");
        Run(0.5);
        Assert.Equal("Can't afford a boss yet! Sad!!!", Text(Alert + "alertText"));
        Click(Alert + "okayButton");
        Run(0.5);
        Assert.False(shaft.automatic);
        Assert.Equal(50, Game.gameState.totalCash);

        OpenFromMenu("testPopupButton");
        Click(Popups + "TestPopup(Clone)/addTotalCashButton");
        Click(Popups + "TestPopup(Clone)/closeButton");
        Run(0.5);
        // Before any boss the idle rate is zero. After hiring, shaft 0 earns 1.25 a second idle
        // and the boss starts as a drilling boost.
        Assert.StartsWith("0 ", Text("GameController/totalExtractionPerSecText"));
        Click("Mines/Shaft0/unlocked/getBossButton");
        Run(0.5);
        Assert.Equal("100", Text(Hire + "managerCostText1"));
        Click(Hire + "buyButton1");
        Run(3);
        Assert.Equal(1e6 + 50 - 100, Game.gameState.totalCash);
        Assert.True(shaft.automatic);
        Assert.Equal(Business.ManagerType.DrillingSpeedBoost, shaft.booster);
        Assert.Equal("1.25  / Sec Idle", Text("GameController/totalExtractionPerSecText"));

        // Ten levels more bring a second bot; the boss is not activated, so no bot digs faster.
        double cost = Game.getCostForNext(0, 10);
        Click("GameController/AmountMultiplierButton");
        Click("Mines/Shaft0/unlocked/buyBtn");
        Run(1);
        var digging = new List<object>();
        // Reads each drill bot's private diggingTime by reflection. Both are 4 because the boss
        // has not been activated.
        foreach (Transform child in GameObject.Find("Mines/Shaft0").transform)
            if (child.name.StartsWith("drillButt"))
                digging.Add(typeof(DrillButtController).GetField("diggingTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(child.GetComponent<DrillButtController>()));
        Assert.Equal(new object[] { 4f, 4f }, digging);

        Click("Mines/Shaft0/unlocked/activateBossButton");
        Run(1);
        // Activation gives a boost of about 120 s, shown as a countdown, and hides the button
        // while it runs.
        Assert.InRange(shaft.boosterTime - GameController.UnixTimeNow(), 110, 120);
        Assert.Contains(Text("Mines/Shaft0/unlocked/activateTimer"), new[] { "2:00", "1:59", "1:58" });
        Assert.False(Shown("Mines/Shaft0/unlocked/activateBossButton"));

        Click("Mines/Shaft0/unlocked/getBossButton");
        Run(0.5);
        // The swap button for the current boss type is hidden.
        Assert.False(Shown(Hire + "swapButton1"));
        // With the ad skipped, the boss stays as it was. The second swap, with the ad watched,
        // changes it, and swapping costs no cash.
        Advertisement.NextResult = ShowResult.Skipped;
        Click(Hire + "swapButton2");
        Run(1);
        Assert.Equal(Business.ManagerType.DrillingSpeedBoost, shaft.booster);
        Click(Hire + "swapButton2");
        Run(1);
        Assert.Equal(Business.ManagerType.MovementSpeedBoost, shaft.booster);
        Assert.Equal(1e6 + 50 - 100 - cost, Game.gameState.totalCash);

        // Its boss, tapped, plays the stun of its own clip set.
        Click("Mines/Shaft0/boss2");
        Mesh stun = GameObject.Find("Mines/Shaft0/boss2").GetComponent<MeshFilter>().sharedMesh;
        // The mesh name is stun_ followed by a frame index. Substring(5) takes the index, and the
        // frame AnimManager.instance.itce returns for it must be that very mesh.
        Assert.Same(AnimManager.instance.itce.GetFrame("stun", int.Parse(stun.name.Substring(5))), stun);
    }

    [Fact]
    public void ToolboxMenuOpensEachScreenAndSavesToggles()
    {
        PlayFinishedSave(0, 0);
        var screens = new Dictionary<string, string> {
            { "yourStatesButton", "StatsPopup" }, { "blowupButton", "BlowUpPopup" }, { "helpButton", "HelpPopup" },
            { "galaxyMapButton", "GalaxyMapPopup" }, { "testPopupButton", "TestPopup" },
            { "storeButton", "ShopStorePopup" }, { "buyCoinsButton", "ShopStorePopup" } };
        // Each entry opens its popup and the menu closes behind it; both store entries open the
        // shop.
        foreach (var screen in screens)
        {
            OpenFromMenu(screen.Key);
            Assert.True(Shown(Popups + screen.Value + "(Clone)"), screen.Key + " opened nothing");
            Assert.False(Shown(Menu));
        }

        OpenMenu();
        Click(Menu + "audioOnOffToggle/toggleButton");
        Click(Menu + "m_SFXOnOffToggle/toggleButton");
        Assert.Equal("OFF", Text(Menu + "audioOnOffToggle/valueText"));
        Assert.False(Game.gameState.audioOn);
        Assert.False(Game.gameState.sfxOn);
        Click(Menu + "closeButton");
        Run(0.5);
        Assert.False(Shown(Menu));

        OpenMenu();
        // Escape closes the menu too.
        Host.PressKey(KeyCode.Escape);
        Run(0.5);
        Assert.False(Shown(Menu));

        // Both toggles were saved and come back after the restart.
        Restart();
        Assert.False(Game.gameState.audioOn);
        Assert.False(Game.gameState.sfxOn);
    }

    [Fact]
    public void StatsListMinesAndRefreshUntilOk()
    {
        PlayFinishedSave(1000, 0);
        // 1,000 cash pays shaft 1's 600, so two mines are listed: 1.25 + 7.5 = 8.75 a second in
        // all.
        Click("Mines/Shaft1/locked/buyBtn2");
        Click("GameController/totalCashButton");
        Run(1);
        Assert.Equal("8.75 /s", Text(Popups + "StatsPopup(Clone)/m_TotalExtractionText"));
        Assert.Equal(new[] { "Mine #1 1.25/s", "Mine #2 7.5/s" }, StatItems());

        for (int i = 0; i < 3; i++)
            Click("Mines/Shaft0/unlocked/buyBtn");
        // The stats refresh while the popup is open. After three upgrades, shaft 0's line matches
        // its current extraction as the game formats it.
        Run(2);
        string[] items = StatItems();
        Assert.NotEqual("Mine #1 1.25/s", items[0]);
        Assert.Equal("Mine #1 " + NumberUtils.GetNumberString(Game.GetUnlockedMinesExtractions()[0]) + "/s", items[0]);

        Click(Popups + "StatsPopup(Clone)/okButton");
        Run(0.5);
        Assert.False(Shown(Popups + "StatsPopup(Clone)"));
    }

    [Fact]
    public void BlowUpResetsMinesPaysCoinsAndRaisesMultiplier()
    {
        PlayFinishedSave(2e7, 0);
        // Shaft 1 is bought so the test can see the blow-up reset it.
        Click("Mines/Shaft1/locked/buyBtn2");
        OpenFromMenu("blowupButton");
        Assert.Equal("Terra Nova", Text(BlowUp + "popupContainer/ContentRoot/Planet0/planetNameText"));
        Click(BlowUp + "popupContainer/ContentRoot/Planet0/planetButton");
        Click(BlowUp + "popupContainer/ContentRoot/Planet0/itemContent/blowUpButton");
        Assert.Equal("Multiplier: 1x", Text(Details + "incomeMultiplierBeforeText"));
        Assert.Equal("After blow up: 2x", Text(Details + "incomeMultiplierAfterText"));
        // The first blow-up costs 10 Million and doubles the multiplier from 1x to 2x; the game
        // asks twice before doing it.
        Assert.Equal("Cost: 10 Million", Text(Details + "blowUpCostText"));
        Click(Details + "blowUpButton");
        Run(0.5);
        Assert.Equal("Can I count on your eternal loyalty?", Text(Alert + "alertText"));
        Click(Alert + "okayButton2");
        Run(0.5);
        Assert.Equal("We're going to get very rich together!", Text(Alert + "alertText"));
        Click(Alert + "okayButton");
        Run(1);

        PlanetInfo planet = Planets().Planets[0];
        Assert.Equal(1, Game.gameState.loyalty);
        // Cash is 2e7 - 600 for shaft 1 - 1e7 for the blow-up. The blow-up also pays 200 coins,
        // adds loyalty, counts one blow-up, takes shaft 1 back to 0 and doubles shaft 0's profit
        // label to 10.
        Assert.Equal(2e7 - 600 - 1e7, Game.gameState.totalCash);
        Assert.Equal(200, Game.gameState.totalCoin);
        Assert.Equal(1, planet.multipliedCount);
        Assert.Equal(0, planet.businessConfig[1].baseAmount);
        Assert.Equal("10", Text("Mines/Shaft0/unlocked/profitLabel"));

        // The next step costs 1 Billion: too little cash leaves the button off.
        OpenFromMenu("blowupButton");
        Click(BlowUp + "popupContainer/ContentRoot/Planet0/planetButton");
        Click(BlowUp + "popupContainer/ContentRoot/Planet0/itemContent/blowUpButton");
        Assert.Equal("Cost: 1 Billion", Text(Details + "blowUpCostText"));
        // About 9,999,400 cash is under 1 Billion, so the button refuses the click.
        Assert.False(Host.Click(Details + "blowUpButton"));
    }

    [Fact]
    public void GalaxyMapUnlocksLaunchesAndCollectsTwice()
    {
        PlayFinishedSave(6e6, 0);
        Click("GameController/galaxyButton");
        Run(0.5);
        Assert.Equal("Current", Text(Galaxy + "Planet0/Button/Text"));
        // Planet 1 costs 5 Million, and planet 2 cannot be clicked yet.
        Assert.Equal("Cost: 5 Million  Earned: 0 / 10 Million", Text(Galaxy + "Planet1/Info"));
        Assert.False(Host.Click(Galaxy + "Planet2/Button"));
        Click(Galaxy + "Planet1/Button");
        Run(1);
        // 6,000,000 - 5,000,000 leaves 1,000,000. Planet 1 becomes current and unlocked, and its
        // 20 businesses are loaded.
        Assert.Equal(1e6, Game.gameState.totalCash);
        Assert.Equal(1, Game.CurrentPlanetId);
        Assert.False(Planets().Planets[1].planetLocked);
        Assert.Equal(20, Game.Businesses.Length);

        // Planet 0 has idled 300 s at 2/s (the wall clock can't be waited for here).
        PlanetInfo idle = Planets().Planets[0];
        idle.stopTime = GameController.UnixTimeNow() - 300;
        idle.totalExtractionPerSec = 2;
        OpenFromMenu("galaxyMapButton");
        // 300 s × 2/s = 600, doubled by Collect 2x to 1,200. A few more idle seconds can pass
        // before the click, so cash may rise by up to 1,210.
        Assert.StartsWith("Collect 2x: 1,20", Text(Galaxy + "collectText"));
        Click(Galaxy + "collectButton");
        Run(0.5);
        Assert.InRange(Game.gameState.totalCash - 1e6, 1200, 1210);
    }

    [Fact]
    public void HelpRatesOpensSupportAndRejectsFakeCoupon()
    {
        PlayFinishedSave(0, 0);
        OpenFromMenu("helpButton");
        // The version comes from the game's constant and the player id from the login.
        Assert.Equal("Version " + GameController.VERSION, Text(Help + "versionText"));
        Assert.Equal("Player ID: " + Game.platformUtils.PlayFabId, Text(Help + "playerIdText"));
        Click(Help + "rateButton");
        Assert.Contains("RateMyApp", log.ToString());
        Click(Help + "supportButton");
        // Rate and support each leave a line in the log. The coupon is logged with its text, and
        // the fake code is rejected with an alert.
        Assert.Contains("OpenURL: http://support.studio.example/", log.ToString());
        GameObject.Find(Help + "couponText").GetComponent<Text>().text = "FAKE1";
        Click(Help + "couponButton");
        Run(0.5);
        Assert.Contains("couponTxtFAKE1", log.ToString());
        Assert.StartsWith("Coupon FAKE!!", Text(Alert + "alertText"));
    }

    [Fact]
    public void IdleCashPaysOnlyAfter120SecondsAtElapsedTimesRate()
    {
        PlanetController planets = Planets();
        double now = GameController.UnixTimeNow();
        for (int i = 1; i < 4; i++)
            planets.Planets[i].planetLocked = false;
        SetIdle(planets.Planets[0], now - 1000, 5);   // current planet: never counted
        SetIdle(planets.Planets[1], now - 119.5, 4);  // not yet 120 s: nothing
        SetIdle(planets.Planets[2], now - 300, 2);    // 300 s at 2/s
        SetIdle(planets.Planets[3], now - 121, 1);    // just past 120 s: all 121 s count
        SetIdle(planets.Planets[4], now - 1000, 7);   // locked: never counted
        // The three Get calls fill in the states, rates and stop times that the total reads, so
        // they must come first.
        planets.GetPlanetStates();
        planets.GetPlanetsTotalExtractions();
        planets.GetPlanetStopTimes();
        // 600 from planet 2 (300 s × 2) plus 121 from planet 3 (121 s × 1); the extra 1 allows for
        // the clock moving during the call.
        Assert.InRange(planets.GetTotalCashToCollectFromAllPlanets(0), 600 + 121, 600 + 121 + 1);

        // After stop times are reset, there is nothing to collect.
        planets.ResetPlanetStopTimes();
        planets.GetPlanetStopTimes();
        Assert.Equal(0, planets.GetTotalCashToCollectFromAllPlanets(0));
    }

    [Fact]
    public void BlowUpLastStepChargesLastCostAndThenStopsAtTopMultiplier()
    {
        PlanetController planets = Planets();
        PlanetInfo planet = planets.Planets[0];
        // At count 3 the next blow-up is the last one. It costs planetPrestigeCost[3] and takes
        // the multiplier from 8 to 16, and cash must exceed the cost, because an equal amount is
        // not enough.
        planet.multipliedCount = 3;
        Assert.Equal(planet.planetPrestigeCost[3], planets.GetPlanetBlowUpCosts()[0]);
        Assert.Equal(8, planets.GetPlanetIndexMultiplierBefore()[0]);
        Assert.Equal(16, planets.GetPlanetIndexMultiplierAfter()[0]);
        Assert.False(planets.GetIfPlanetBlowedUpMax()[0]);
        Assert.False(planets.GetPlanetAffordToBlowUp(planet.planetPrestigeCost[3])[0]);
        Assert.True(planets.GetPlanetAffordToBlowUp(planet.planetPrestigeCost[3] + 1)[0]);

        Game.gameState.totalCash = 3 * planet.planetPrestigeCost[3];
        planets.BlowUpPlanet(0);
        Run(0.5);
        // Three costs minus one leaves two. After the fourth blow-up the cost reads -1, before and
        // after both stay at 16, and even double.MaxValue cannot afford another.
        Assert.Equal(2 * planet.planetPrestigeCost[3], Game.gameState.totalCash);
        Assert.Equal(4, planet.multipliedCount);
        Assert.Equal(-1, planets.GetPlanetBlowUpCosts()[0]);
        Assert.Equal(16, planets.GetPlanetIndexMultiplierBefore()[0]);
        Assert.Equal(16, planets.GetPlanetIndexMultiplierAfter()[0]);
        Assert.True(planets.GetIfPlanetBlowedUpMax()[0]);
        Assert.False(planets.GetPlanetAffordToBlowUp(double.MaxValue)[0]);
    }

    [Fact]
    public void PopupQueueShowsOneAtATimeThenThePendingOne()
    {
        CloseWelcome();
        Run(0.5);
        // The second alert waits while the first is shown. Half a second later the first is gone
        // and the second shows with its own text.
        Facade.I.Popups.ShowMenuAlertPopup("First", "one");
        Run(Step);
        Facade.I.Popups.ShowMenuAlertPopup("Second", "two");
        Run(Step);
        Assert.Equal(new[] { "MenuAlertPopup(Clone): First" }, PopupTitles());
        Run(0.5);
        Assert.Equal(new[] { "MenuAlertPopup(Clone): Second" }, PopupTitles());
        Assert.Equal("two", Text(Popups + "MenuAlertPopup(Clone)/contextText"));
        Click(Popups + "MenuAlertPopup(Clone)/okButton");
        Run(0.5);
        Assert.False(Shown(Popups + "MenuAlertPopup(Clone)"));
        // After okay the popup is hidden and the service rests in Hiding.
        Assert.Equal(PopupService.PopupState.Hiding, PopupService.PopupCurrentState);

        // The first is replaced while it grows in; its grow ends while it shrinks out, and a third
        // comes then: that one replaces the pending second and is shown.
        Facade.I.Popups.ShowMenuAlertPopup("First", "one");
        // The step counts set when the second and third calls land relative to the first popup's
        // animation; changing them changes which case is tested.
        Run(5 * Step);
        Facade.I.Popups.ShowMenuAlertPopup("Second", "two");
        Run(2 * Step);
        Facade.I.Popups.ShowMenuAlertPopup("Third", "three");
        Run(1);
        Assert.Equal("three", Text(Popups + "MenuAlertPopup(Clone)/contextText"));
        Assert.Equal(new[] { "MenuAlertPopup(Clone): Third" }, PopupTitles());
    }

    [Fact]
    public void SpecialMineCoinPriceHasFloorOf10AndHidesAbove20000()
    {
        // A save whose shafts 1-3 are open and whose first special mine is counting down.
        Business[] mines = Planets().CurrentPlanet.businessConfig;
        for (int i = 1; i <= 3; i++)
            mines[i].baseAmount = 1;
        // These are set before PlayFinishedSave, which restarts, so the open shafts and the
        // running countdown are saved and loaded with the rest.
        mines[4].specialMineUnlocked = true;
        mines[4].unlockStartTime = GameController.UnixTimeNow();
        PlayFinishedSave(0, 0);
        // The restart made new objects, so the mines are read again.
        mines = Planets().CurrentPlanet.businessConfig;
        const string price = Shaft4 + "timerContainer/buySpecialMineWithCoinButton";

        mines[4].specialMineUnlockTimeLeft = 60;   // 100 coins × 60/7200 rounds to 1
        Run(1.5);
        // 100 × 60 / 7200 is under 1, so the floor of 10 is shown.
        Assert.Equal("10", Text(price + "/buySpecialMineWithCoinText"));

        mines[4].specialMineUnlockTimeLeft = 7200;
        mines[4].specialMineUnlockCoinCount = 30000;
        Run(1.5);
        // A coin count above 20,000 hides the button.
        Assert.False(Shown(price));

        mines[4].specialMineUnlockCoinCount = 20000;
        mines[4].specialMineUnlockTimeLeft = 3600;
        Run(1.5);
        Assert.True(Shown(price));
        // At 20,000 coins with half the time left, the price is 20,000 × 3600 / 7200 = 10,000. The
        // countdown may tick a few seconds, which can lower it, but not below 9,990.
        Assert.InRange(int.Parse(Text(price + "/buySpecialMineWithCoinText")), 9990, 10000);
    }

    #region Helpers

    /// <summary>
    /// Plays on from a save that finished the tutorial with the given cash and coins (set
    /// directly, then saved and loaded by a restart); closes the special deal that such a save shows.
    /// </summary>
    void PlayFinishedSave(double cash, int coins)
    {
        Game.gameState.tutorialStep = GameController.TutorialStep.Done;
        Game.gameState.arrowTutorial = TutorialController.Arrowtutorial.Done;
        Game.gameState.totalCash = cash;
        Game.gameState.totalCoin = coins;
        RestartAndCloseDeal();
    }

    /// <summary>Quits and starts again; with the tutorial done the start offers the special deal, closed here.</summary>
    void RestartAndCloseDeal()
    {
        Restart();
        // Waits up to 150 steps for the deal to appear before closing it.
        for (int i = 0; i < 150 && !Shown(Popups + "SpecialDealPopup(Clone)"); i++)
            Run(Step);
        Click(Popups + "SpecialDealPopup(Clone)/closeButton");
        Run(0.5);
    }

    void OpenMenu()
    {
        Click("GameController/menuButton");
        Run(0.5);
    }

    void OpenFromMenu(string entry)
    {
        OpenMenu();
        Click(Menu + entry);
        Run(1);
    }

    static PlanetController Planets()
    {
        // Looked up anew on each call, since a restart replaces the controller.
        return Object.FindObjectOfType<PlanetController>();
    }

    static void SetIdle(PlanetInfo planet, double stopTime, double rate)
    {
        planet.stopTime = stopTime;
        planet.totalExtractionPerSec = rate;
    }

    static string[] StatItems()
    {
        var items = new List<string>();
        // Each line joins a mine's index text and its earnings text, in the order the list holds
        // them.
        foreach (Transform item in GameObject.Find(Popups + "StatsPopup(Clone)/ScrollRectObject/ContentRoot").transform)
            items.Add(item.Find("mineIndexText").GetComponent<Text>().text + " " + item.Find("mineEarnedAmounText").GetComponent<Text>().text);
        return items.ToArray();
    }

    /// <summary>The titles of the menu alerts on screen (in the popup container).</summary>
    static string[] PopupTitles()
    {
        var titles = new List<string>();
        Transform container = GameObject.Find("RootView/Popups").transform;
        // Only active titleText objects whose grandparent is the popup container count, so titles
        // nested deeper are left out. Each title is reported with its popup's name.
        foreach (GameObject go in Host.AllObjects())
            if (go.name == "titleText" && go.activeInHierarchy && go.transform.parent.parent == container)
                titles.Add(go.transform.parent.name + ": " + go.GetComponent<Text>().text);
        return titles.ToArray();
    }

    #endregion
}
