/*
 * Drives the running game through the shared GameTest base: clicks go to scene paths, Run lets
 * game time pass, and asserts read game state, on-screen text and the log. Most play tests first
 * need the tutorial finished, so they chain PlayTutorial, which uses TestTools for cash and coins.
 * Restart and Start rebuild the game from what was saved, so several tests compare values read
 * before and after them. Server waits for a PlayFab callback to check what reached the game
 * server. The rule tests call formatting, save strings, resource loading and pause events
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

/// <summary>
/// The tutorial, navigation, save and load, test tools, cloud sync, notifications, analytics, sound, scenery and
/// the planet picker, played as the player does, and the rules they rest on.
/// </summary>
public class FlowTests : GameTest
{
    const string Bot = "Mines/Shaft0/drillButt";
    const string Test = "RootView/Popups/TestPopup(Clone)/";
    const string Shop = "RootView/Popups/ShopStorePopup(Clone)/";
    /// <summary>
    /// Booster extends Shop with the store tab's content root, so it resolves only while the shop
    /// popup is open with its store tab selected.
    /// </summary>
    const string Booster = Shop + "storeTab/ScrollRect/ContentRoot/StoreItemCashBooster(Clone)/";

    #region Helpers

    /// <summary>
    /// Read live on each use, so asserts see the step at that moment, including after a Restart.
    /// </summary>
    static GameController.TutorialStep Tut { get { return Game.gameState.tutorialStep; } }

    /// <summary>Taps the first drill bot once a second until the HUD's cash reaches cash.</summary>
    void TapUntilCash(double cash)
    {
        // At most 600 rounds, so a goal that is never reached ends the loop without failing here,
        // and the caller's next assert shows it. The check comes before each tap, so a goal
        // already met taps nothing.
        for (int i = 0; i < 600 && Game.gameState.totalCash < cash; i++)
        {
            Host.Click(Bot);
            Run(1);
        }
    }

    /// <summary>Opens the menu's test popup and presses its buttons.</summary>
    void TestTools(int addCash, int addCoins)
    {
        // Run(1) gives the popup time to appear before its buttons are pressed.
        Click("GameController/menuButton");
        Click("RootView/Popups/ToolBoxMenuPopup(Clone)/testPopupButton");
        Run(1);
        // Each cash press adds 1,000,000 and each coin press 1,000, as the tests show:
        // TestTools(2, 1) adds 2,000,000 cash, and one coin press takes the HUD's coins from 1,000
        // to 2,000.
        for (int i = 0; i < addCash; i++)
            Click(Test + "addTotalCashButton");
        for (int i = 0; i < addCoins; i++)
            Click(Test + "addTotalCoinButton");
        Click(Test + "closeButton");
        Run(1);
    }

    /// <summary>
    /// Opens the shaft's boss popup and buys the first boss. The boss is hired but not activated,
    /// and the tutorial and boss tests treat those as separate steps.
    /// </summary>
    void HireBoss(int shaft)
    {
        Click("Mines/Shaft" + shaft + "/unlocked/getBossButton");
        Run(1);
        Click("RootView/Popups/HireManagerPopup(Clone)/buyButton1");
        Run(3);
    }

    /// <summary>The main tutorial up to Done, with cash from the test popup.</summary>
    void PlayTutorial()
    {
        // Four taps spaced 8 s apart move the tutorial from Digger_Bot to Wait_For_Rocket, and the
        // following 16 s let the rocket bring it to Upgrade_Mine.
        CloseWelcome();
        Click(Bot);
        Run(8);
        for (int i = 0; i < 3; i++)
        {
            Click(Bot);
            Run(8);
        }
        Run(16);
        // 12 cash pays the first shaft upgrade and 100 the first boss. The test popup's 1,000,000
        // then pays for shaft 1 and the launch pad upgrade that ends the tutorial.
        TapUntilCash(12);
        Click("Mines/Shaft0/unlocked/buyBtn");
        TapUntilCash(100);
        HireBoss(0);
        Click("Mines/Shaft0/unlocked/activateBossButton");
        Run(1);
        TestTools(1, 1);
        Click("Mines/Shaft1/locked/buyBtn2");
        Run(1);
        Click("LaunchPad/launchPadUpgradePanel/upgradeButton");
        Run(1);
        // Finishing the tutorial opens the special deal, which would otherwise cover later clicks.
        CloseSpecialDeal();
    }

    /// <summary>The special deal offers itself once the tutorial is done.</summary>
    void CloseSpecialDeal()
    {
        Click("RootView/Popups/SpecialDealPopup(Clone)/closeButton");
        Run(1);
    }

    static float X(string path)
    {
        // GameObject.Find returns null for a missing or inactive object, so a wrong path throws
        // here.
        return GameObject.Find(path).transform.position.x;
    }

    /// <summary>
    /// Looked up again on each use, so it follows the controller that a Restart creates.
    /// </summary>
    static PlanetController Picker { get { return UnityEngine.Object.FindObjectOfType<PlanetController>(); } }

    #endregion

    #region Play

    [Fact]
    public void TutorialStepsAdvanceOnTheirActionsThenTheArrowTutorialRuns()
    {
        // A fresh game starts at Welcome with the menu hidden.
        Assert.Equal(GameController.TutorialStep.Welcome, Tut);
        Assert.False(Shown("GameController/menuButton"));
        CloseWelcome();
        Assert.Equal(GameController.TutorialStep.Digger_Bot, Tut);
        Assert.True(Shown("Mines/Shaft0/drillerTutorial"));

        Click(Bot);
        Run(8);
        Assert.Equal(GameController.TutorialStep.Digger_Bot2, Tut);
        Assert.Equal("Keep Tapping!\n\nDon't let him get lazy.", Text("Mines/Shaft0/drillerTutorial/bubble/bg/Text"));
        Click(Bot);
        Run(8);
        Click(Bot);
        Run(8);
        // Two more taps keep the step at Digger_Bot2. The fourth tap switches to Wait_For_Rocket
        // at once, with no time run.
        Assert.Equal(GameController.TutorialStep.Digger_Bot2, Tut);
        Click(Bot);
        Assert.Equal(GameController.TutorialStep.Wait_For_Rocket, Tut);
        // The rocket takes between 14 and 16 s: the step is still waiting after 14 s and has moved
        // on by 16 s.
        Run(14);
        Assert.Equal(GameController.TutorialStep.Wait_For_Rocket, Tut);
        Run(2);
        Assert.Equal(GameController.TutorialStep.Upgrade_Mine, Tut);

        // A start at this step with the upgrade affordable waits for the upgrade too.
        TapUntilCash(12);
        // Restart saves and reloads, so this checks the step as loaded from the save.
        Restart();
        Assert.Equal(GameController.TutorialStep.Upgrade_Mine, Tut);
        Click("Mines/Shaft0/unlocked/buyBtn");
        Assert.Equal(GameController.TutorialStep.Get_Boss, Tut);
        TapUntilCash(100);
        HireBoss(0);
        // Hiring alone keeps Get_Boss; only activating the boss moves the tutorial on.
        Assert.Equal(GameController.TutorialStep.Get_Boss, Tut);
        Click("Mines/Shaft0/unlocked/activateBossButton");
        Run(1);
        Assert.Equal(GameController.TutorialStep.Next_Mine, Tut);
        // At Next_Mine the menu button shows and the arrow tutorial begins. Buying shaft 1 then
        // moves the arrow to the gold button.
        Assert.True(Shown("GameController/menuButton"));
        Assert.Equal(TutorialController.Arrowtutorial.AnimateNextButton, Game.gameState.arrowTutorial);

        TestTools(1, 1);
        Click("Mines/Shaft1/locked/buyBtn2");
        Assert.Equal(GameController.TutorialStep.Upgrade_Launchpad, Tut);
        Assert.Equal(TutorialController.Arrowtutorial.ArrowOnGoldButton, Game.gameState.arrowTutorial);
        Click("LaunchPad/launchPadUpgradePanel/upgradeButton");
        Assert.Equal(GameController.TutorialStep.Done, Tut);
        Run(1);
        CloseSpecialDeal();

        // The arrow tutorial: gold button, store tab, the 70-coin booster.
        Run(2);
        HireBoss(1);
        // With the main tutorial done, the arrow tutorial's text points to the gold. Each click
        // below moves the arrow one step, and each step is read after that click's run.
        Assert.Equal("Spend your gold on a boost for all mines!", Text("TutorialController/tutorialContainer/tutorialText"));
        Click("GameController/shopButton");
        Run(2);
        Assert.Equal(TutorialController.Arrowtutorial.ArrowOnUsemButton, Game.gameState.arrowTutorial);
        Assert.True(Shown("TutorialController/tutorialContainer/arrowImage"));
        Click(Shop + "storeTabButton");
        Run(2);
        Assert.Equal(TutorialController.Arrowtutorial.ArrowOn2xBoostButton, Game.gameState.arrowTutorial);
        Assert.Equal("70", Text(Booster + "priceText"));
        Click(Booster + "buyButton");
        Run(1);
        Assert.Equal(TutorialController.Arrowtutorial.Done, Game.gameState.arrowTutorial);
        Assert.False(Shown("TutorialController/tutorialContainer"));
        // The booster costs 70 of the 1,000 coins the test popup gave: 1,000 - 70 = 930.
        Assert.Equal(930, Game.gameState.totalCoin);
    }

    [Fact]
    public void BottomNavigationMovesTheViewAndShowsTheButtonsThePositionAllows()
    {
        // During the tutorial only next and shaft show.
        Assert.True(Shown("BottomUI/nextButton") && Shown("BottomUI/shaftButton"));
        Assert.False(Shown("BottomUI/previousButton") || Shown("BottomUI/launchpadButton"));

        PlayTutorial();
        Click("BottomUI/shaftButton");
        Run(0.5);
        // Precision 1 compares both X values rounded to one decimal place. Run(0.5) gives the
        // camera time to reach its target.
        Assert.Equal(X("Mines/Shaft0"), X("Main Camera"), 1);
        Click("BottomUI/nextButton");
        Run(0.5);
        Assert.Equal(X("Mines/Shaft1"), X("Main Camera"), 1);
        Assert.True(Shown("BottomUI/nextButton") && Shown("BottomUI/previousButton"));
        // The next locked shaft is the last one the view reaches.
        Click("BottomUI/nextButton");
        Run(0.5);
        Assert.Equal(X("Mines/Shaft2"), X("Main Camera"), 1);
        // At shaft 2, the locked one, both next and shaft hide.
        Assert.False(Shown("BottomUI/nextButton") || Shown("BottomUI/shaftButton"));
        Click("BottomUI/previousButton");
        Run(0.5);
        Assert.Equal(X("Mines/Shaft1"), X("Main Camera"), 1);
        Click("BottomUI/launchpadButton");
        Run(0.5);
        Assert.Equal(X("LaunchPad"), X("Main Camera"), 1);
        // At the pad the bar has the first mine's layout.
        Assert.True(Shown("BottomUI/nextButton") && Shown("BottomUI/shaftButton"));
        Assert.False(Shown("BottomUI/previousButton") || Shown("BottomUI/launchpadButton"));
        Click("BottomUI/shaftButton");
        Run(0.5);
        Assert.Equal(X("Mines/Shaft0"), X("Main Camera"), 1);
        // From shaft 0, previous goes to the launch pad, where previous and launchpad hide again.
        Click("BottomUI/previousButton");
        Run(0.5);
        Assert.Equal(X("LaunchPad"), X("Main Camera"), 1);
        Assert.False(Shown("BottomUI/previousButton") || Shown("BottomUI/launchpadButton"));
    }

    [Fact]
    public void PausingOrQuittingThenStartingAgainBringsTheGameBack()
    {
        PlayTutorial();
        // Five cash presses add 5,000,000, enough for planet 1 on the galaxy map. The trip back to
        // planet 0 leaves planet 1 bought, and the booster adds one boost.
        TestTools(5, 0);
        Click("GameController/galaxyButton");
        Run(1);
        Click("RootView/Popups/GalaxyMapPopup(Clone)/Planet1/Button");
        Run(2);
        Click("GameController/galaxyButton");
        Run(1);
        Click("RootView/Popups/GalaxyMapPopup(Clone)/Planet0/Button");
        Run(2);
        Click("GameController/shopButton");
        Run(2);
        Click(Shop + "storeTabButton");
        Run(2);
        Click(Booster + "buyButton");
        Run(1);

        // Read before the pause and the restarts, for comparison after each.
        double cash = Game.gameState.totalCash;
        int coins = Game.gameState.totalCoin;
        string level = Text("Mines/Shaft0/unlocked/currentAmtLabel");
        string boost = Text("GameController/totalCashMultiplier");
        Assert.StartsWith("Boost 2x", boost);

        // Killed while paused: the pause saved it.
        Host.Pause(true);
        // Start without a quit, so the state seen here comes only from what the pause saved.
        Start();
        Assert.Equal(cash, Game.gameState.totalCash, 0);
        Assert.Equal(coins, Game.gameState.totalCoin);

        // Quit saves too.
        Restart();
        Assert.Equal(cash, Game.gameState.totalCash, 0);
        // Coins show with group separators, the n0 format.
        Assert.Equal(coins.ToString("n0"), Text("GameController/diamondText"));
        Assert.Equal(level, Text("Mines/Shaft0/unlocked/currentAmtLabel"));
        Assert.True(Shown("Mines/Shaft1/unlocked"));
        // The boss hired during the tutorial keeps shaft 0 automatic across the restart.
        Assert.True(Picker.CurrentPlanet.businessConfig[0].automatic);
        Assert.Equal("Pad L2", Text("LaunchPad/padInfoButton/launchPadButtonText"));
        Assert.Equal(GameController.TutorialStep.Done, Tut);
        Assert.Equal(TutorialController.Arrowtutorial.Done, Game.gameState.arrowTutorial);
        Assert.False(Picker.Planets[1].planetLocked);
        Assert.Single(Game.gameState.boosterList);
        Assert.StartsWith("Boost 2x", Text("GameController/totalCashMultiplier"));
        // This start shows no alert, unlike the start after a reset in the next test.
        Assert.False(Shown("RootView/Popups/AlertPopup(Clone)"));
    }

    [Fact]
    public void TestToolsAddCashAndCoinsAndResetStartsANewGame()
    {
        // The test popup steps below assume DEVELOPMENT is on; this assert makes that precondition
        // explicit.
        Assert.True(GameController.DEVELOPMENT);
        PlayTutorial();
        double cash = Game.gameState.totalCash;
        TestTools(2, 1);
        // Two cash presses add 2 × 1,000,000; precision 0 rounds both sides to whole numbers.
        Assert.Equal(cash + 2000000, Game.gameState.totalCash, 0);
        Assert.Equal("2,000", Text("GameController/diamondText"));

        Click("GameController/menuButton");
        Click("RootView/Popups/ToolBoxMenuPopup(Clone)/testPopupButton");
        Run(1);
        // Reset returns the game to a new start: Welcome, zero cash and coins, shaft 1 back at
        // 600, and the welcome alert.
        Click(Test + "resetButton");
        Run(3);
        Assert.Equal(GameController.TutorialStep.Welcome, Tut);
        Assert.Equal("0", Text("GameController/totalText"));
        Assert.Equal("0", Text("GameController/diamondText"));
        Assert.Equal("600", Text("Mines/Shaft1/locked/buyBtn2/buyTextLocked"));
        Assert.Equal("Let's get DIGGING and make our Galaxy GREAT!", Text("RootView/Popups/AlertPopup(Clone)/alertText"));
        // The reset was saved, so a restart still begins at Welcome.
        Restart();
        Assert.Equal(GameController.TutorialStep.Welcome, Tut);
    }

    [Fact]
    public void LoginStoresTheGameStateAndCoinsOnTheServer()
    {
        // Login runs at game start, so the id is there before any click.
        string id = Game.platformUtils.PlayFabId;
        Assert.False(string.IsNullOrEmpty(id));
        Assert.Contains("Got PlayFabID: " + id, log.ToString());
        CloseWelcome();
        // The restart keeps the same account and logs that the state was stored under Maingame.
        Restart();
        Assert.Equal(id, Game.platformUtils.PlayFabId);
        Assert.Contains("(existing account)", log.ToString());
        Assert.Contains("    Maingame == {", log.ToString());

        var data = Server<GetUserDataResult>(done => PlayFabClientAPI.GetUserData(new GetUserDataRequest(), done, e => { }));
        // The stored Maingame value is the GameState as JSON. It holds Digger_Bot because
        // CloseWelcome advanced the step before the restart saved it.
        GameState stored = JsonUtility.FromJson<GameState>(data.Data["Maingame"].Value);
        Assert.Equal(Game.gameState.gameFirstLaunchTime, stored.gameFirstLaunchTime);
        Assert.Equal(GameController.TutorialStep.Digger_Bot, stored.tutorialStep);
    }

    [Fact]
    public void CoinsSyncAsVirtualCurrency()
    {
        PlayTutorial();
        int coins = Game.gameState.totalCoin;
        var inventory = Server<GetUserInventoryResult>(done => PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), done, e => { }));
        // Coins are kept on the server as the virtual currency TC, and the amount equals the local
        // total.
        Assert.Equal(coins, inventory.VirtualCurrency["TC"]);
    }

    /// <summary>Asks the game server as a client.</summary>
    T Server<T>(Action<Action<T>> call) where T : class
    {
        // The call fills answer through its success callback. The error callback is empty, so a
        // failure leaves answer null and the assert fails after two steps.
        T answer = null;
        call(r => answer = r);
        Run(Step * 2);
        Assert.NotNull(answer);
        return answer;
    }

    [Fact]
    public void RemindersAreScheduledOldOnesCancelledAndASpecialMineSchedulesItsOwn()
    {
        var service = NPBinding.NotificationService;
        List<string> first = service.ScheduledNotifications.Select(n => n.GetNotificationID()).ToList();
        // A fresh game schedules six reminders, one of them one day (86,400 s) ahead, to within 60
        // s.
        Assert.Equal(6, first.Count);
        Assert.Contains(service.ScheduledNotifications, n => n.AlertBody == "So much CASH!!! So much winning!" && Math.Abs((n.FireDate - DateTime.Now).TotalSeconds - 86400) < 60);
        Restart();
        Assert.Equal(6, service.ScheduledNotifications.Count);
        // After the restart there are again six, none with an old ID: the old ones were cancelled
        // and new ones scheduled.
        Assert.Empty(service.ScheduledNotifications.Select(n => n.GetNotificationID()).Intersect(first));

        PlayTutorial();
        // The tutorial's test cash pays for shafts 2 and 3, which opens the special mine on shaft
        // 4. Starting that mine shows its timer and schedules its own reminder.
        Click("Mines/Shaft2/locked/buyBtn2");
        Click("Mines/Shaft3/locked/buyBtn2");
        Run(1);
        Click("Mines/Shaft4/specialMine/specialMineButton");
        Run(2);
        Assert.True(Shown("Mines/Shaft4/timerContainer"));
        Assert.Contains(service.ScheduledNotifications, n => n.AlertBody == "Your mine is ready!");
    }

    [Fact]
    public void EventsReachAnalyticsWithTheirParameters()
    {
        // Events are logged as the event name followed by their parameters in braces; the welcome
        // step logs zero time elapsed.
        Assert.Contains("Analytics: Tutorial 1 Welcome {time_elapsed=0}", log.ToString());
        CloseWelcome();
        Click("Mines/Shaft0/unlocked/getBossButton");
        // Opening the boss popup sends the mine index along with a time_elapsed number.
        Assert.Matches(@"Analytics: Show Boss Popup \{time_elapsed=[0-9.]+, mine=0\}", log.ToString());
    }

    [Fact]
    public void SoundsPlayByNameMuteForAdsAndFollowTheToggles()
    {
        AudioSource music = GameObject.Find("AudioManager/musicSource").GetComponent<AudioSource>();
        // The welcome bubble sound has already played at start.
        Assert.Contains("Sound: UI_TextBubble_Foe_01", log.ToString());
        PlayTutorial();
        Assert.False(music.mute);

        // The ad mutes music and sounds until it finishes.
        Assert.True(Host.Click("GameController/boostButton"));
        Assert.True(music.mute);
        int played = Fizzles();
        AudioManager.instance.PlaySound("Droid_Fizzle_01");
        Assert.Equal(played, Fizzles());
        // After one second the ad has ended: music plays again and the reward alert shows.
        Run(1);
        Assert.False(music.mute);
        Assert.Equal("Easy money for geniuses like us.", Text("RootView/Popups/AlertPopup(Clone)/alertText"));
        Click("RootView/Popups/AlertPopup(Clone)/okayButton");
        Run(1);

        Click("GameController/menuButton");
        // The audio toggle mutes music and clears audioOn; the SFX toggle then blocks sounds.
        Click("RootView/Popups/ToolBoxMenuPopup(Clone)/audioOnOffToggle/toggleButton");
        Click("RootView/Popups/ToolBoxMenuPopup(Clone)/m_SFXOnOffToggle/toggleButton");
        Assert.False(Game.gameState.audioOn);
        Assert.True(music.mute);
        played = Fizzles();
        AudioManager.instance.PlaySound("Droid_Fizzle_01");
        Assert.Equal(played, Fizzles());
        // Turning SFX back on lets sounds play while music stays off, so the two toggles act
        // separately.
        Click("RootView/Popups/ToolBoxMenuPopup(Clone)/m_SFXOnOffToggle/toggleButton");
        AudioManager.instance.PlaySound("Droid_Fizzle_01");
        Assert.Equal(played + 1, Fizzles());
        // Each sound reaches the source with its own clip.
        AudioManager.instance.PlaySound("UI_TextBubble_Foe_01");
        // The log ends with one line per sound, each line carrying its own name.
        Assert.EndsWith("Sound: Droid_Fizzle_01\nSound: UI_TextBubble_Foe_01\n", log.ToString());
    }

    private int Fizzles()
    {
        // Counts the fizzle lines in the whole log, so a sound that played shows up as one more.
        return System.Text.RegularExpressions.Regex.Matches(log.ToString(), "Sound: Droid_Fizzle_01").Count;
    }

    [Fact]
    public void SceneryPlaysItsClipsAtFifteenFramesASecond()
    {
        MeshFilter hanger = GameObject.Find("HangerBuilding/baseFilter").GetComponent<MeshFilter>();
        string before = hanger.sharedMesh.name;
        // The hangar's mesh name ends in its frame index.
        int start = int.Parse(before.Substring("still_".Length));
        Run(1);
        // At 15 frames a second, one second moves 15 frames through a 30-frame loop. For example,
        // starting at frame 20 gives (20 + 15) % 30 = 5.
        Assert.Equal("still_" + (start + 15) % 30, hanger.sharedMesh.name);

        // A bot waits scared; a tap stuns it (12 frames), then it digs in a still clip.
        MeshFilter bot = GameObject.Find(Bot).GetComponent<MeshFilter>();
        Assert.StartsWith("scared_", bot.sharedMesh.name);
        CloseWelcome();
        Click(Bot);
        Assert.StartsWith("stun_", bot.sharedMesh.name);
        // At 15 frames a second, the 12 stun frames last 0.8 s; after that a still clip plays.
        Run(0.8);
        Assert.Matches("^still[123]_", bot.sharedMesh.name);
    }

    [Fact]
    public void ClickingAPlanetLaunchesItAndHidesItsButton()
    {
        // The current planet's button is hidden.
        Assert.False(Shown("PlanetController/Planet0"));
        Click("PlanetController/Planet2");
        Run(1);
        // Clicking planet 2 makes it current, hides its button, shows the others again and loads
        // its mines, with shaft 1 at 600.
        Assert.Equal(2, Game.CurrentPlanetId);
        Assert.Same(Picker.Planets[2], Picker.CurrentPlanet);
        // Launching is not unlocking: the galaxy map still sells it.
        Assert.True(Picker.Planets[2].planetLocked);
        Assert.False(Shown("PlanetController/Planet2"));
        Assert.True(Shown("PlanetController/Planet0") && Shown("PlanetController/Planet1"));
        Assert.Equal("600", Text("Mines/Shaft1/locked/buyBtn2/buyTextLocked"));
    }

    #endregion

    #region Rules

    [Fact]
    public void NumbersGetASuffixFromTheThresholdAndTimesFormatWithAndWithoutDays()
    {
        // Below a million, numbers keep group separators and decimals. From a million up they get
        // two decimals and a named suffix. The second flag returns only the suffix, which is empty
        // below the threshold, and the third returns only the number.
        Assert.Equal("999,999.5", NumberUtils.GetNumberString(999999.5));
        Assert.Equal("1.23 Million", NumberUtils.GetNumberString(1234567));
        Assert.Equal("1.23", NumberUtils.GetNumberString(1234567, false, true));
        Assert.Equal("Million", NumberUtils.GetNumberString(1234567, true, false));
        Assert.Equal("", NumberUtils.GetNumberString(12345, true, false));
        // 999,999,999 rounds to 1.00 of the next suffix, so it reads 1 Billion.
        Assert.Equal("1 Billion", NumberUtils.GetNumberString(999999999));
        // The fourth argument is the threshold: with 1000, 1500 becomes 1.5 Thousand, while with
        // 1, 999 stays plain.
        Assert.Equal("1.5 Thousand", NumberUtils.GetNumberString(1500, false, false, 1000));
        Assert.Equal("999", NumberUtils.GetNumberString(999, false, false, 1));
        // Beyond the named suffixes, the power of ten is written out, as e66.
        Assert.Equal("1 e66", NumberUtils.GetNumberString(1e66));

        // 90061 s is 1 day, 1 h, 1 min and 1 s: with days it reads 1d 01:01:01, and without days
        // the hours run on to 25. The third flag drops zero hours (65 s reads 1:05) but keeps
        // hours when set, and negative times clamp to zero.
        Assert.Equal("1d 01:01:01", NumberUtils.TimeFormat(90061, true, false));
        Assert.Equal("25:01:01", NumberUtils.TimeFormat(90061, false, false));
        Assert.Equal("1:05", NumberUtils.TimeFormat(65, false, true));
        Assert.Equal("01:00:05", NumberUtils.TimeFormat(3605, false, true));
        Assert.Equal("00:00:00", NumberUtils.TimeFormat(-5, false, false));
    }

    [Fact]
    public void BusinessAndLaunchPadSaveStringsRoundTrip()
    {
        // Every field gets a non-default value, so any field lost in the round trip shows as a
        // difference between the two strings.
        var business = new Business
        {
            id = "planet0_mine3", name = "Shaft 4", baseAmount = 27, upgradeAmount = 1, profitPerCycle = 12.5,
            costPerCycle = 4800, automatic = true, coeffecient = 1.13, nextBonusIndex = 2, costForNext = 6123.75,
            coin = 2, miners = 3, walkSpeed = 1, mineSpeedPerSec = 0.25, capacity = 90, shaftProfit = 1234.5,
            shaftManagerOn = true, shaftManagerCost = 48000, boostEndTime = new DateTime(2024, 5, 6, 7, 8, 9),
            booster = Business.ManagerType.MovementSpeedBoost, boosterTime = 1700000120, bonusLevel = Business.BonusLevel.Fifty
        };
        var copy = new Business();
        copy.Deserialize(business.Serialize());
        // The copy serializes to the same string. The enums, a double and the boost end time are
        // also checked directly.
        Assert.Equal(business.Serialize(), copy.Serialize());
        Assert.Equal(Business.ManagerType.MovementSpeedBoost, copy.booster);
        Assert.Equal(Business.BonusLevel.Fifty, copy.bonusLevel);
        Assert.Equal(1234.5, copy.shaftProfit);
        Assert.Equal(business.boostEndTime, copy.boostEndTime);

        var pad = new LaunchPadData { baseAmount = 7, launchPadProfit = 123.25, rocketCapacity = 987.5, rocketSpeed = 0.06, coin = 4, fetchBotCurrentLoad = 9 };
        // fetchBotCurrentLoad is set on the copy beforehand and survives Deserialize, so the save
        // string leaves it out.
        var padCopy = new LaunchPadData { fetchBotCurrentLoad = 3 };
        padCopy.Deserialize(pad.Serialize());
        Assert.Equal(pad.Serialize(), padCopy.Serialize());
        Assert.Equal(7, padCopy.baseAmount);
        Assert.Equal(0.06, padCopy.rocketSpeed);
        Assert.Equal(3, padCopy.fetchBotCurrentLoad);
    }

    [Fact]
    public void ResourcesAreCachedOnlyWhenAskedAndTheCacheWins()
    {
        var resources = new ResourceService();
        var first = new TextAsset("first");
        var second = new TextAsset("second");
        Host.RegisterAsset("FlowTests/Cached", first);
        // Passing true caches the loaded text. A later asset under the same path does not replace
        // it for this service, while a new service loads the new asset.
        Assert.Equal("first", resources.LoadText("FlowTests/Cached", true));
        Host.RegisterAsset("FlowTests/Cached", second);
        Assert.Equal("first", resources.LoadText("FlowTests/Cached"));
        Assert.Equal("second", new ResourceService().LoadText("FlowTests/Cached"));

        // A missing asset requested with caching returns null, and the service keeps that null:
        // registering the asset afterwards still gives null here.
        Assert.Null(resources.LoadText("FlowTests/Missing", true));
        Host.RegisterAsset("FlowTests/Missing", first);
        Assert.Null(resources.LoadText("FlowTests/Missing"));
        // Without caching, each load reads the current asset.
        Host.RegisterAsset("FlowTests/Uncached", first);
        Assert.Equal("first", resources.LoadText("FlowTests/Uncached"));
        Host.RegisterAsset("FlowTests/Uncached", second);
        Assert.Equal("second", resources.LoadText("FlowTests/Uncached"));
    }

    [Fact]
    public void ApplicationServiceSetsThePauseFlagBeforeRaisingItsEvent()
    {
        ApplicationService app = Facade.I.Application;
        var seen = new List<string>();
        // Each event records its argument together with IsAppPaused as seen inside the handler, so
        // the assert proves the flag was set before the event was raised.
        ApplicationService.PauseDelegate listener = paused => seen.Add(paused + "/" + app.IsAppPaused);
        app.PauseEvent += listener;
        Host.Pause(true);
        Host.Pause(false);
        // Removed so that later pauses in the same game add nothing to seen.
        app.PauseEvent -= listener;
        Assert.Equal(new[] { "True/True", "False/False" }, seen);
        Assert.Equal(60, Application.targetFrameRate);
    }

    #endregion
}
