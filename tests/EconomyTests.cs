using System;
using System.Collections.Generic;
using ProgressBar;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Digging, collecting, launching, mine and launch pad upgrades, unlocking
/// shafts; and the rules they rest on (mine costs, buy max, bonus tiers, the pad's numbers).
/// </summary>
public class EconomyTests : GameTest
{
    #region Play

    [Fact]
    public void TappingTheDrillBotDigsTheMineCapacityIntoTheShaft()
    {
        CloseWelcome();
        Transform bot = GameObject.Find("Mines/Shaft0/drillButt").transform;

        Click("Mines/Shaft0/drillButt");
        Assert.True(RunUntil(() => bot.localPosition.y <= -450, 2), "the bot did not go down");
        Assert.True(RunUntil(() => Shown("Mines/Shaft0/unlocked/shaftProfitPanel"), 6), "nothing was dug");

        Assert.Equal(270, bot.localPosition.y, 1);
        Assert.Equal(5, Mine(0).shaftProfit);
        Assert.Equal("5", Text("Mines/Shaft0/unlocked/shaftProfitPanel/profitPerShaftLabel"));
    }

    [Fact]
    public void TheCollectorTakesEachShaftsProfitInOrderToThePad()
    {
        ReturningPlayer(600);
        Click("Mines/Shaft1/locked/buyBtn2");
        // Tap both bots as the collector, out from the pad, reaches the first shaft: it passes both
        // before they have dug, and each stop takes 3 s, so both profits wait for its next trip.
        Assert.True(RunUntil(() => Odee.localPosition.x <= -3399, 15), "the collector did not reach the pad");
        Run(2);
        Click("Mines/Shaft0/drillButt");
        Click("Mines/Shaft1/drillButt");
        Assert.True(RunUntil(() => Mine(0).shaftProfit > 0 && Mine(1).shaftProfit > 0, 7));
        Text shaftLabel = GameObject.Find("Mines/Shaft0/unlocked/shaftProfitPanel/profitPerShaftLabel").GetComponent<Text>();
        Assert.Equal("5", shaftLabel.text);

        Assert.True(RunUntil(() => Mine(0).shaftProfit == 0, 8), "shaft 1 was not collected");
        Assert.Equal("0", shaftLabel.text);
        Assert.False(Shown("Mines/Shaft0/unlocked/shaftProfitPanel"));
        Assert.Equal("5", Text("OdeeContainer/Odee/odeeProfitPanel/odeeProfitLabel"));
        Assert.Equal(30, Mine(1).shaftProfit);

        Assert.True(RunUntil(() => Mine(1).shaftProfit == 0, 6), "shaft 2 was not collected");
        Assert.Equal("35", Text("OdeeContainer/Odee/odeeProfitPanel/odeeProfitLabel"));

        Assert.True(RunUntil(() => Game.gameState.launchPadData.launchPadProfit > 0, 5), "nothing reached the pad");
        Assert.Equal(35, Game.gameState.launchPadData.launchPadProfit);
        Assert.Equal("35", Text("LaunchPad/launchPadProfitPanel/launchPadProfitLabel"));
        Assert.False(Shown("OdeeContainer/Odee/odeeProfitPanel"));
    }

    [Fact]
    public void TheRocketTurnsThePadProfitIntoCash()
    {
        CloseWelcome();
        Click("Mines/Shaft0/drillButt");
        Assert.True(RunUntil(() => Game.gameState.launchPadData.launchPadProfit > 0, 20), "nothing reached the pad");
        Image ring = GameObject.Find("LaunchPad/progressImage").GetComponent<Image>();

        Assert.True(RunUntil(() => Game.gameState.totalCash > 0, 20), "no launch");
        Assert.True(ring.fillAmount >= 0.99f, "ring at " + ring.fillAmount);
        Assert.True(Shown("LaunchPad/Rocket(Clone)"));
        Assert.Equal(5, Game.gameState.totalCash);
        Assert.Equal(0, Game.gameState.launchPadData.launchPadProfit);
        Assert.NotEqual("5", Text("GameController/totalText"));
        Assert.True(RunUntil(() => Text("GameController/totalText") == "5", 3), "the HUD did not count up");
    }

    [Fact]
    public void UpgradingAMineRaisesItsLevelCostCoinsBarAndBots()
    {
        ReturningPlayer(1000);
        Click("Mines/Shaft0/unlocked/buyBtn");
        Assert.Equal("Mine 1 L2", Text("Mines/Shaft0/unlocked/currentAmtLabel"));
        Assert.Equal(1000 - 11.3, Game.gameState.totalCash, 6);
        Assert.Equal("12.77", Text("Mines/Shaft0/unlocked/buyBtn/buyText"));
        Assert.Equal(20, Bar(0).Value, 3);

        // Held, the button repeats: from level 2 up past the first bonus level, 10.
        GameObject buy = GameObject.Find("Mines/Shaft0/unlocked/buyBtn");
        Host.PointerDown(buy);
        Run(2);
        int held = Mine(0).baseAmount;
        Host.PointerUp(buy);
        // Released where it went down, the button clicks: one more.
        Assert.Equal(held + 1, Mine(0).baseAmount);
        Run(1);
        int level = Mine(0).baseAmount;
        Assert.InRange(level, 10, 13);
        Assert.Equal("Mine 1 L" + level, Text("Mines/Shaft0/unlocked/currentAmtLabel"));
        Assert.Equal(4, Game.gameState.totalCoin);
        Assert.Equal("4", Text("GameController/diamondText"));
        Assert.Equal(Business.BonusLevel.TwentyFive, Mine(0).bonusLevel);
        Assert.Equal((level - 10) * 20f / 3, Bar(0).Value, 2);
        Assert.Equal(2, DrillBots(0));
        // Without a boss, the bots still wait for a tap.
        Transform bot = GameObject.Find("Mines/Shaft0/drillButt").transform;
        Assert.False(RunUntil(() => bot.localPosition.y < 260, 8), "the bots dig without a boss");

        // The info popup's upgrade button buys one more and refreshes the popup.
        Click("Mines/Shaft0/unlocked/shaftButton");
        Run(0.2);
        Click("RootView/Popups/MineInfoPopup(Clone)/upgradeButton");
        Assert.Equal(level + 1, Mine(0).baseAmount);
        Assert.Equal("Mine 1 L" + (level + 1), Text("RootView/Popups/MineInfoPopup(Clone)/mineLeveText"));
        Assert.Equal(Text("Mines/Shaft0/unlocked/buyBtn/buyText"), Text("RootView/Popups/MineInfoPopup(Clone)/mineLevelUpgradeCostText"));
        Click("RootView/Popups/MineInfoPopup(Clone)/okButton");

        // Without the cash the button is disabled and buys nothing.
        Game.UpdateCash(-Game.gameState.totalCash, false);
        Run(Step);
        Assert.False(Host.Click("Mines/Shaft0/unlocked/buyBtn"));
        Assert.Equal(level + 1, Mine(0).baseAmount);
    }

    [Fact]
    public void OnlyTheNextShaftCanBeUnlockedForItsCost()
    {
        ReturningPlayer(5000);
        Assert.False(Host.Click("Mines/Shaft2/locked/buyBtn2"));

        Click("Mines/Shaft1/locked/buyBtn2");
        Assert.Equal("Mine 2 L1", Text("Mines/Shaft1/unlocked/currentAmtLabel"));
        Assert.Equal(4400, Game.gameState.totalCash);
        Assert.Equal(2, Game.GetUnlockedShaftCount());

        // Shaft 3 is next now, but 4,800 is more than the cash left.
        Assert.Equal("4,800", Text("Mines/Shaft2/locked/buyBtn2/buyTextLocked"));
        Assert.False(Host.Click("Mines/Shaft2/locked/buyBtn2"));
        Assert.Equal(0, Mine(2).baseAmount);
        Assert.True(Shown("Mines/Shaft2/locked"));
    }

    [Fact]
    public void UpgradingTheLaunchPadChangesItsNumbersAndTheLaunchWait()
    {
        ReturningPlayer(2000);
        Click("LaunchPad/launchPadUpgradePanel/upgradeButton");
        Assert.Equal("Pad L2", Text("LaunchPad/padInfoButton/launchPadButtonText"));
        Assert.Equal(1520, Game.gameState.totalCash, 6);
        Assert.Equal("528", Text("LaunchPad/launchPadUpgradePanel/upgradeButton/launchPadUpgradeCostText"));

        Click("LaunchPad/padInfoButton");
        Click("RootView/Popups/LaunchPadInfoPopup(Clone)/launchPadTab/upgradeButton");
        const string tab = "RootView/Popups/LaunchPadInfoPopup(Clone)/launchPadTab/";
        Assert.Equal("Level 3", Text(tab + "launchPadLeveText"));
        Assert.Equal("580.8", Text(tab + "launchPadLevelUpgradeCostText"));
        Assert.Equal("719.99", Text(tab + "rocketCapacityText"));
        Assert.Equal("179.4/s", Text(tab + "rocketLoadPerSecText"));
        Assert.Equal("29.96", Text(tab + "rocketSpeedText"));
        Assert.Equal(992, Game.gameState.totalCash, 6);
        Click(tab + "okButton");

        // 100 levels more make the rocket 1 faster: each launch comes 2 s sooner (a little more, as
        // the ring's 0.05 s steps take whole frames).
        WaitLaunch();
        double before = WaitLaunch();
        Game.UpdateCash(1e9, false);
        Click("GameController/AmountMultiplierButton");
        Click("GameController/AmountMultiplierButton");
        // The 100 levels cross the bonus tiers of 10, 25, 50 and 100: the popup shows their coins and the upgrade pays them.
        Click("LaunchPad/padInfoButton");
        Assert.Equal("+ 28", Text(tab + "launchPadCoinUpgradeText"));
        int coins = Game.gameState.totalCoin;
        Click(tab + "upgradeButton");
        Assert.Equal(coins + 28, Game.gameState.totalCoin);
        Click(tab + "okButton");
        Assert.Equal("Pad L103", Text("LaunchPad/padInfoButton/launchPadButtonText"));
        WaitLaunch();
        double after = WaitLaunch();
        Assert.InRange(before - after, 2.0, 2.8);
    }

    #endregion

    #region Rules

    [Fact]
    public void MineCostsGrowByLevelAndMaxBuysAllThatIsAffordable()
    {
        ReturningPlayer(100);
        Assert.Equal(600, Game.getCostForNext(1, 1));
        Assert.Equal(11.3, Game.getCostForNext(0, 1), 9);
        Assert.Equal(11.3 * (Math.Pow(1.13, 10) - 1) / 0.13, Game.getCostForNext(0, 10), 9);

        // x10 costs 208.14: with 100 the button is off although one level is affordable.
        Click("GameController/AmountMultiplierButton");
        Assert.Equal("x10", Text("GameController/AmountMultiplierButton/Text"));
        Assert.Equal("208.14", Text("Mines/Shaft0/unlocked/buyBtn/buyText"));
        Assert.False(Host.Click("Mines/Shaft0/unlocked/buyBtn"));

        // Max (0): six levels cost 94.05 of the 100, seven would not fit.
        Click("GameController/AmountMultiplierButton");
        Click("GameController/AmountMultiplierButton");
        Assert.Equal("MAX", Text("GameController/AmountMultiplierButton/Text"));
        Assert.Equal(0, Game.gameState.amountMultiplier);
        Assert.Equal("x6", Text("Mines/Shaft0/unlocked/buyBtn/buyAmtText"));
        Click("Mines/Shaft0/unlocked/buyBtn");
        Assert.Equal(7, Mine(0).baseAmount);
        Assert.Equal(100 - 11.3 * (Math.Pow(1.13, 6) - 1) / 0.13, Game.gameState.totalCash, 9);
        // Nothing affordable: the price of one level shows, and the button is off.
        Assert.Equal("23.53", Text("Mines/Shaft0/unlocked/buyBtn/buyText"));
        Assert.False(Host.Click("Mines/Shaft0/unlocked/buyBtn"));

        // Max stops at level 800, passing every bonus tier on the way (4+6+...+16 coins).
        Game.UpdateCash(1e50, false);
        Click("Mines/Shaft0/unlocked/buyBtn");
        Assert.Equal(800, Mine(0).baseAmount);
        Assert.Equal(70, Game.gameState.totalCoin);
        Assert.Equal("Level 800", Text("Mines/Shaft0/unlocked/currentAmtLabel"));
        Assert.Equal(double.MaxValue, Game.getCostForNext(0, 1));
        Assert.True(Shown("Mines/Shaft0/mineMaxLevelPanel"));
        Assert.False(Host.Click("Mines/Shaft0/unlocked/buyBtn"));
    }

    [Fact]
    public void BonusTiersSetTheCoinsAndDrillBotsOfALevel()
    {
        BonusLevelController bonus = Game.GetComponent<BonusLevelController>();
        int[] levels = { 0, 9, 10, 24, 25, 49, 50, 99, 100, 199, 200, 399, 400, 799, 800, 5000 };
        int[] tiers = { 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8 };
        for (int i = 0; i < levels.Length; i++)
        {
            Business.BonusLevel tier = bonus.SetBonusLevel(levels[i]);
            Assert.Equal(tiers[i], bonus.UpdateBonusLevel(tier));
            Assert.Equal(2 * tiers[i], bonus.updateBonusCoin(tier));
        }

        // Coins come with each tier reached, none inside a tier.
        Assert.Equal(0, Game.GetBonusCoinUpgrade(1, 8));
        Assert.Equal(4, Game.GetBonusCoinUpgrade(9, 1));
        Assert.Equal(0, Game.GetBonusCoinUpgrade(10, 14));
        Assert.Equal(4 + 6, Game.GetBonusCoinUpgrade(5, 20));
        Assert.Equal(16, Game.GetBonusCoinUpgrade(799, 100));

        // Drill bots by level: one more from each tier on.
        Assert.Equal(1, Game.GetMinersCountUpgrade(1, 8));
        Assert.Equal(2, Game.GetMinersCountUpgrade(1, 9));
        Assert.Equal(4, Game.GetMinersCountUpgrade(50, 49));
        Assert.Equal(8, Game.GetMinersCountUpgrade(700, 500));
    }

    [Fact]
    public void LaunchPadLevelsSetCostCapacityLoadSpeedAndWhatARocketShips()
    {
        ReturningPlayer(1e4);
        Click("GameController/AmountMultiplierButton");
        double cost = 480 * (Math.Pow(1.1, 10) - 1) / 0.1;
        Assert.Equal(cost, Game.gameState.launchPadData.launchPadCost, 6);
        Click("LaunchPad/launchPadUpgradePanel/upgradeButton");

        LaunchPadData pad = Game.gameState.launchPadData;
        Assert.Equal(11, pad.baseAmount);
        Assert.Equal(1e4 - cost, Game.gameState.totalCash, 6);
        Assert.Equal(606 * Math.Pow(1.09, 10), pad.rocketCapacity, 6);
        Assert.Equal(151 * Math.Pow(1.09, 10), pad.rocketLoadPerSec, 6);
        Assert.Equal(0.1, pad.rocketSpeed, 6);
        // A new game launches every 7.5 s less twice the speed: a full rocket each time.
        Assert.Equal(pad.rocketCapacity / 7.3, Game.GetLaunchPadTotalTransport(), 3);

        // A rocket takes at most its capacity; the rest waits for the next one.
        double capacity = pad.rocketCapacity;
        UnityEngine.Object.FindObjectOfType<LaunchPad>().IncreaseLaunchPadProfit(capacity + 100);
        double cash = Game.gameState.totalCash;
        WaitLaunch();
        Assert.Equal(cash + capacity, Game.gameState.totalCash, 6);
        Assert.Equal(100, pad.launchPadProfit, 6);
        Assert.Equal("100", Text("LaunchPad/launchPadProfitPanel/launchPadProfitLabel"));
        WaitLaunch();
        Assert.Equal(cash + capacity + 100, Game.gameState.totalCash, 6);
        Assert.False(Shown("LaunchPad/launchPadProfitPanel"));

        // Max buys up to level 2400, where the speed is capped at 3.
        Game.UpdateCash(1e110, false);
        Click("GameController/AmountMultiplierButton");
        Click("GameController/AmountMultiplierButton");
        Click("LaunchPad/launchPadUpgradePanel/upgradeButton");
        Assert.Equal(2400, pad.baseAmount);
        Assert.Equal(3, pad.rocketSpeed);
        Assert.True(Shown("LaunchPad/launchPadMaxLevelPanel"));
        Assert.False(Shown("LaunchPad/launchPadUpgradePanel"));
        Assert.False(Host.Click("LaunchPad/launchPadUpgradePanel/upgradeButton"));
    }

    #endregion

    #region Helpers

    /// <summary>A saved game past the tutorial, started again, with cash added as the test popup does.</summary>
    private void ReturningPlayer(double cash)
    {
        CloseWelcome();
        Game.gameState.tutorialStep = GameController.TutorialStep.Done;
        Restart();
        if (Shown("RootView/Popups/SpecialDealPopup(Clone)"))
            Click("RootView/Popups/SpecialDealPopup(Clone)/closeButton");
        Game.UpdateCash(cash, false);
        Run(Step);
    }

    /// <summary>Runs frames until done holds; false when it did not within seconds.</summary>
    private bool RunUntil(Func<bool> done, double seconds)
    {
        for (double t = 0; t < seconds; t += Step)
        {
            if (done())
                return true;
            Host.Frame(Step);
        }
        return done();
    }

    private readonly HashSet<GameObject> rockets = new HashSet<GameObject>();

    /// <summary>Runs until a new rocket leaves the pad; returns the seconds it took.</summary>
    private double WaitLaunch()
    {
        for (double t = 0; t < 40; t += Step)
        {
            foreach (Transform child in GameObject.Find("LaunchPad").transform)
                if (child.name == "Rocket(Clone)" && rockets.Add(child.gameObject))
                    return t;
            Host.Frame(Step);
        }
        throw new Exception("no launch");
    }

    private static Business Mine(int index)
    {
        return UnityEngine.Object.FindObjectOfType<PlanetController>().CurrentPlanet.businessConfig[index];
    }

    private static Transform Odee
    {
        get { return GameObject.Find("OdeeContainer/Odee").transform; }
    }

    private static ProgressBarBehaviour Bar(int shaft)
    {
        return GameObject.Find("Mines/Shaft" + shaft + "/unlocked/amountBar").GetComponent<ProgressBarBehaviour>();
    }

    private static int DrillBots(int shaft)
    {
        int count = 0;
        foreach (Transform child in GameObject.Find("Mines/Shaft" + shaft).transform)
            if (child.name.StartsWith("drillButt"))
                count++;
        return count;
    }

    #endregion
}
