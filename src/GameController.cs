using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using static Business;

/// <summary>
/// Heart of the game, on the same object as HighGUI, PlatformUtils, MenuItemController and
/// BonusLevelController. It starts and joins the scene's parts, owns cash and coins, and holds
/// the rules of mines, launch pad, idle income, boosters and the tutorial. Saving and loading
/// live in GameController.Save.cs.
/// </summary>
public partial class GameController : Singleton<GameController>
{
    public const string VERSION = "1.0.0";
    public static bool SPECIAL_EVENT = false;
    public static bool DEVELOPMENT = true;
    public static bool LANDSCAPE = false;

    /// <summary>
    /// Steps in play order; a new save starts at Welcome (0). BottomUI, BusinessUI, HighGUI and
    /// LaunchPadController compare steps by their order, so the order must not change.
    /// </summary>
    public enum TutorialStep
    {
        Welcome,
        Digger_Bot,
        Digger_Bot2,
        Wait_For_Rocket,
        Upgrade_Mine,
        Get_Boss,
        Next_Mine,
        Upgrade_Launchpad,
        BuyMaxMine2,
        Done
    }

    public enum LeaderBoardType
    {
        TotalCash
    }

    public delegate void GameControllerDelegate();
    public static event GameControllerDelegate BoosterChangedEvent;
    public static event GameControllerDelegate ShowLoadingPanelEvent;
    public static event GameControllerDelegate StartOdeeMoveDelegate;
    public static event GameControllerDelegate Mine2IsUnlockedEvent;

    #region Fields

    public GameState gameState = new GameState();
    public HighGUI gui;
    public PlatformUtils platformUtils;
    public MenuItemController menuItemController;

    /// <summary>
    /// Parent of the shafts; each shaft is placed at Constants.mineXPositions[index] inside it.
    /// </summary>
    [SerializeField] private Transform shaftContainer;
    /// <summary>
    /// Loaded through ResourceService, which prefixes "Prefabs/".
    /// </summary>
    [SerializeField] private string shaftPrefabPath = "Shaft";
    [SerializeField] private Button amountMultiplierButton;
    [SerializeField] private Text amountMultiplierText;
    [SerializeField] private float viewMoveTime = 0.3f;

    public bool loaded;
    public bool syncComplete;
    public bool syncError;
    public bool paused;

    private BonusLevelController bonusLevelController;
    private PlanetController planetController;
    private LaunchPadController launchPadController;
    private LaunchPadTimerController launchPadTimerController;
    private OdeeController odeeController;
    private BottomUI bottomUI;
    private LaunchPad launchPad;

    private BusinessUI[] businesses = new BusinessUI[0];
    private HashSet<int> paidSpecialMines = new HashSet<int>();
    private bool timerStarted;
    private int viewIndex;
    private int upgradeMineStartLevel;
    private float refreshTimer;

    #endregion

    #region Properties

    public bool IsIapAdsActiveted { get; set; }

    public bool IsInBackground { get; set; }

    /// <summary>
    /// The current planet's shafts, by shaft index.
    /// </summary>
    public BusinessUI[] Businesses
    {
        get { return businesses; }
    }

    public int CurrentPlanetId
    {
        get { return gameState.currentPlanetId; }
    }

    public int PlanetIndex
    {
        get { return gameState.currentPlanetId; }
    }

    /// <summary>
    /// Product of the running boosters' multipliers; 1 with none.
    /// </summary>
    public int PlanetBoostMultiplier
    {
        get
        {
            int multiplier = 1;
            foreach (PlanetInfo.PlanetBooster booster in gameState.boosterList)
            {
                multiplier *= booster.GetMultiplierByType(booster.type);
            }
            return multiplier;
        }
    }

    private PlanetInfo CurrentPlanet
    {
        get { return planetController.CurrentPlanet; }
    }

    private LaunchPadUpgradeConfig PadConfig
    {
        get { return planetController.CurrentPlanetConfigs.launchPadUpgradeConfig; }
    }

    #endregion

    #region Start and joining

    private void Awake()
    {
        if (gui == null) gui = GetComponent<HighGUI>();
        if (platformUtils == null) platformUtils = GetComponent<PlatformUtils>();
        if (menuItemController == null) menuItemController = GetComponent<MenuItemController>();
        bonusLevelController = GetComponent<BonusLevelController>();
        planetController = FindObjectOfType<PlanetController>();
        launchPadController = FindObjectOfType<LaunchPadController>();
        launchPadTimerController = FindObjectOfType<LaunchPadTimerController>();
        odeeController = FindObjectOfType<OdeeController>();
        bottomUI = FindObjectOfType<BottomUI>();
        launchPad = FindObjectOfType<LaunchPad>();

        Facade.I.Initialize();
        if (Facade.I.Application != null)
        {
            // The service object is created in this scene; it is kept across a reset's reload.
            DontDestroyOnLoad(Facade.I.Application.gameObject);
            Facade.I.Application.PauseEvent += OnPause;
        }
    }

    private void OnDestroy()
    {
        if (Facade.I.Application != null)
        {
            Facade.I.Application.PauseEvent -= OnPause;
        }
    }

    private void Start()
    {
        bool hadSave = LoadGame();

        planetController.Planets = planets;
        planetController.ConfiguratePlanetButtons();
        if (gameState.currentPlanetId == 0)
        {
            planetController.ResetPlanets();
        }

        int id = gameState.currentPlanetId;
        LoadPlanet(planets[id], planetController.GetCurrentPlanetConfig(id));
        upgradeMineStartLevel = GetMineBaseAmount(0);
        Initialize();

        gui.Init();

        platformUtils.Init();
        platformUtils.LoadExtraItemsAndSetupNotifications();
        StartCoroutine(SyncWithServer());

        if (amountMultiplierButton != null)
        {
            amountMultiplierButton.onClick.AddListener(CycleAmountMultiplier);
        }
        UpdateAmountMultiplierText();
        bottomUI.SetHandler(OnBottomUI);
        launchPadController.showLaunchPadPopupEvent += ShowLaunchPadPopupCo;
        launchPadController.onUpgradeLaunchPadEvent += UpgradeLaunchPad;
        launchPadTimerController.SetTimerHandler(OnTimer);

        loaded = true;
        RefreshAll();

        gui.OpenTutorial();
        ShowTutorialExtras();

        if (hadSave)
        {
            ShowWelcomeBack(UnixTimeNow() - CurrentPlanet.stopTime);
        }
        StartCoroutine(ShowSpecialDealWhenFree());
        StartCoroutine(SaveEveryInterval());
    }

    /// <summary>
    /// Makes the planet current and builds its shafts from the shaft prefab, one per business
    /// config. The planet left behind keeps its pad profit and starts idling from now.
    /// </summary>
    public void LoadPlanet(PlanetInfo planet, PlanetConfigurator configs)
    {
        // A planet already running is left: its collector is reset and its pad profit kept.
        bool switching = CurrentPlanet != null;
        if (switching && CurrentPlanet != planet)
        {
            CurrentPlanet.launchPadProfit = gameState.launchPadData.launchPadProfit;
            CurrentPlanet.stopTime = UnixTimeNow();
        }

        gameState.currentPlanetId = planet.planetId;
        planetController.CurrentPlanet = planet;
        planetController.CurrentPlanetConfigs = configs;

        if (switching && ShowLoadingPanelEvent != null)
        {
            ShowLoadingPanelEvent();
        }

        foreach (BusinessUI shaft in businesses)
        {
            if (shaft != null)
            {
                Destroy(shaft.gameObject);
            }
        }
        BusinessUI.businessXPositions.Clear();

        Transform parent = shaftContainer != null ? shaftContainer : transform;
        businesses = new BusinessUI[planet.businessConfig.Length];
        for (int i = 0; i < businesses.Length; i++)
        {
            BusinessUI shaft = Facade.I.Resources.InstantiatePrefab<BusinessUI>(shaftPrefabPath, parent, true);
            shaft.name = "Shaft" + i;
            businesses[i] = shaft;
            shaft.Initialize(i, DiggerJConstants.Constants.mineXPositions[i]);
            shaft.CheckShafMinersCountAddDrillButts();
        }

        paidSpecialMines.Clear();
        for (int i = 0; i < businesses.Length; i++)
        {
            if (planet.businessConfig[i].specialMineUnlocked)
            {
                paidSpecialMines.Add(i);
            }
        }

        if (planet.launchPadLevel < 1)
        {
            planet.launchPadLevel = 1;
        }
        gameState.launchPadData.launchPadProfit = planet.launchPadProfit;
        ApplyLaunchPadLevel();

        gui.ChangeUndergroundSprite(configs.underGround, configs.ground, configs.sky);
    }

    /// <summary>
    /// Starts the loaded planet: shaft labels, collector, pad, countdown and the view.
    /// </summary>
    public void Initialize()
    {
        for (int i = 0; i < businesses.Length; i++)
        {
            businesses[i].RefreshUINewAmount();
        }

        List<float> positions = new List<float>();
        for (int i = 0; i < businesses.Length; i++)
        {
            positions.Add(DiggerJConstants.Constants.mineXPositions[i]);
        }
        float moveTime = 2 * (float)gameState.launchPadData.rocketSpeed;
        odeeController.InitializeBusinessPositions(positions, GetUnlockedShaftCount(), moveTime);

        // The countdown loop starts once; a later planet only changes its wait.
        if (!timerStarted)
        {
            timerStarted = true;
            launchPadTimerController.Initialize(moveTime);
        }
        else
        {
            launchPadTimerController.UpdateRotationTime((float)gameState.launchPadData.rocketSpeed);
        }

        if (launchPad != null)
        {
            launchPad.EnableLaunchPadProfitPanel(gameState.launchPadData.launchPadProfit > 0);
        }

        if (StartOdeeMoveDelegate != null)
        {
            StartOdeeMoveDelegate();
        }

        RefreshAll();
        MoveView(0);
    }

    private IEnumerator SyncWithServer()
    {
        float waited = 0;
        while ((!PlayFabClientAPI.IsClientLoggedIn() || string.IsNullOrEmpty(platformUtils.PlayFabId)) && waited < 10f)
        {
            waited += 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
        platformUtils.GetUserDataPF();
    }

    /// <summary>
    /// Called by PlatformUtils before it reads the server's user data; once the read is done the
    /// state may be written back, so saves reach the server from then on.
    /// </summary>
    public void BeginLoading()
    {
        StartCoroutine(WaitForSync());
    }

    private IEnumerator WaitForSync()
    {
        yield return new WaitUntil(() => syncComplete);
        if (!syncError)
        {
            platformUtils.fullReset = false;
            platformUtils.SetUserDataPF();
        }
    }

    private void Update()
    {
        if (!loaded)
        {
            return;
        }

        UpdateBoosters(Time.deltaTime);
        CheckSpecialMines();
        CurrentPlanet.launchPadProfit = gameState.launchPadData.launchPadProfit;

        // Boss boosts end and cost discounts run out with time, so buttons are refreshed now and
        // then as well as on every cash change.
        refreshTimer += Time.deltaTime;
        if (refreshTimer >= 1f)
        {
            refreshTimer = 0;
            RefreshAll();
        }
    }

    /// <summary>
    /// Recomputes what each shaft and the pad can afford and refreshes their buttons.
    /// </summary>
    private void RefreshAll()
    {
        if (planetController == null || CurrentPlanet == null)
        {
            return;
        }
        for (int i = 0; i < businesses.Length; i++)
        {
            Business business = CurrentPlanet.businessConfig[i];
            business.numCanAfford = NumCanAfford(i);
            business.costForNext = getCostForNext(i, UpgradeCount(i));
            if (businesses[i] != null)
            {
                businesses[i].RefreshUI();
            }
        }
        RefreshLaunchPad();
    }

    #endregion

    #region Money

    /// <summary>
    /// Adds cash; a negative amount spends it. Earned cash (the default) also counts toward the
    /// planet's earnings and the lifetime total.
    /// </summary>
    public void UpdateCash(double amount, bool earned = true)
    {
        gameState.totalCash += amount;
        if (gameState.totalCash < 0)
        {
            gameState.totalCash = 0;
        }
        if (earned && amount > 0)
        {
            gameState.lifetimeEarnings += amount;
            if (planetController != null && CurrentPlanet != null)
            {
                CurrentPlanet.planetEarnedSoFar += amount;
            }
        }
        RefreshAll();
    }

    /// <summary>
    /// Adds coins; a negative amount spends them. With syncServer the change also goes to the
    /// server's "TC" currency.
    /// </summary>
    public void UpdateCoin(int amount, bool syncServer)
    {
        gameState.totalCoin += amount;
        if (amount > 0)
        {
            gameState.lifetimeGold += amount;
        }
        if (syncServer && amount != 0)
        {
            platformUtils.UpdateCurrencyPF(amount);
        }
    }

    public void UpdateCashFromToolBoxMenu()
    {
        UpdateCash(1000000, false);
    }

    public void UpdateCoinFromToolBoxMenu()
    {
        UpdateCoin(1000, true);
    }

    public void AddCashMultiplier()
    {
        gameState.cashMultiplier *= 2;
        RefreshAll();
    }

    public void AddIdleCashMultiplier()
    {
        gameState.idleCashMultiplier *= 2;
    }

    /// <summary>
    /// Income factor of live mining: the planet's blow-up multiplier, the bought cash multiplier
    /// and the running boosters.
    /// </summary>
    private double IncomeMultiplier()
    {
        PlanetInfo planet = CurrentPlanet;
        double multiplier = 1;
        if (planet.incomeMultipliers != null && planet.incomeMultipliers.Length > 0)
        {
            multiplier = planet.incomeMultipliers[Math.Max(0, Math.Min(planet.multipliedCount, planet.incomeMultipliers.Length - 1))];
        }
        return multiplier * gameState.cashMultiplier * PlanetBoostMultiplier;
    }

    public static double UnixTimeNow()
    {
        return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    public IEnumerator Wait(int seconds)
    {
        yield return new WaitForSeconds(seconds);
    }

    #endregion

    #region Mines

    private Business BusinessAt(int mineIndex)
    {
        return CurrentPlanet.businessConfig[mineIndex];
    }

    private static double Coefficient(Business business)
    {
        return business.coeffecient > 1 ? business.coeffecient : 1.13;
    }

    /// <summary>
    /// A hired boss of this type whose 120 second activation is still running.
    /// </summary>
    private static bool BossActive(Business business, ManagerType type)
    {
        return business.booster == type && business.boosterTime > UnixTimeNow();
    }

    public int GetMineBaseAmount(int mineIndex)
    {
        return BusinessAt(mineIndex).baseAmount;
    }

    /// <summary>
    /// Levels the buy button buys now: 1 for a locked shaft, the affordable count for "max" (at
    /// least 1), else the amount multiplier, never past level 800.
    /// </summary>
    private int UpgradeCount(int mineIndex)
    {
        Business business = BusinessAt(mineIndex);
        if (business.baseAmount == 0)
        {
            return 1;
        }
        int count = gameState.amountMultiplier == 0 ? Math.Max(1, business.numCanAfford) : gameState.amountMultiplier;
        return Math.Max(1, Math.Min(count, 800 - business.baseAmount));
    }

    /// <summary>
    /// Price of the next count levels. Unlocking (level 0) costs costPerCycle; from level L each
    /// level costs costPerCycle * c^L, so count levels cost costPerCycle * c^L * (c^count - 1) /
    /// (c - 1). A running upgrade-cost boss halves it. At level 800 it is double.MaxValue.
    /// </summary>
    public double getCostForNext(int mineIndex, int count)
    {
        Business business = BusinessAt(mineIndex);
        int level = business.baseAmount;
        if (level >= 800)
        {
            return double.MaxValue;
        }
        double cost;
        if (level == 0)
        {
            cost = business.costPerCycle;
        }
        else
        {
            double c = Coefficient(business);
            count = Math.Max(1, Math.Min(count, 800 - level));
            cost = business.costPerCycle * Math.Pow(c, level) * (Math.Pow(c, count) - 1) / (c - 1);
        }
        if (BossActive(business, ManagerType.UpgradeCostBoost))
        {
            cost *= 0.5;
        }
        return cost;
    }

    private int NumCanAfford(int mineIndex)
    {
        Business business = BusinessAt(mineIndex);
        int level = business.baseAmount;
        double cash = gameState.totalCash;
        if (level >= 800 || getCostForNext(mineIndex, 1) > cash)
        {
            return 0;
        }
        if (level == 0)
        {
            return 1;
        }
        double c = Coefficient(business);
        double first = getCostForNext(mineIndex, 1);
        int count = (int)Math.Floor(Math.Log(1 + cash * (c - 1) / first) / Math.Log(c));
        count = Math.Max(1, Math.Min(count, 800 - level));
        while (count > 1 && getCostForNext(mineIndex, count) > cash)
        {
            count--;
        }
        return count;
    }

    /// <summary>
    /// Buys the shaft's next levels if the cash covers them; a locked shaft can only be bought
    /// when it is the next one in order. The coins of any bonus tier passed are stored in
    /// Business.coin for the caller to pay.
    /// </summary>
    public bool buyAnother(int mineIndex)
    {
        Business business = BusinessAt(mineIndex);
        int level = business.baseAmount;
        if (level >= 800 || (level == 0 && mineIndex != GetUnlockedShaftCount()))
        {
            return false;
        }
        int count = UpgradeCount(mineIndex);
        if (gameState.amountMultiplier == 0 && level > 0 && business.numCanAfford == 0)
        {
            return false;
        }
        double cost = getCostForNext(mineIndex, count);
        if (cost > gameState.totalCash)
        {
            return false;
        }

        business.coin = GetBonusCoinUpgrade(level, count);
        business.baseAmount = level + count;
        business.bonusLevel = bonusLevelController.SetBonusLevel(business.baseAmount);
        business.miners = GetMinersCount(mineIndex);
        UpdateCash(-cost, false);

        if (level == 0)
        {
            OnShaftUnlocked(mineIndex);
        }
        return true;
    }

    private void OnShaftUnlocked(int mineIndex)
    {
        gui.ShowNextMineIndicator(false);
        if (mineIndex == 1)
        {
            if (gameState.arrowTutorial == TutorialController.Arrowtutorial.AnimateNextButton)
            {
                gameState.arrowTutorial = TutorialController.Arrowtutorial.ArrowOnGoldButton;
            }
            if (Mine2IsUnlockedEvent != null)
            {
                Mine2IsUnlockedEvent();
            }
            if (gameState.tutorialStep == TutorialStep.Next_Mine)
            {
                NextTutorial();
            }
        }
        UpdateBottomButtons();
    }

    /// <summary>
    /// Paying a special mine (its button sets specialMineUnlocked) charges its cost and starts
    /// the countdown; when the countdown ends the shaft opens at level 1.
    /// </summary>
    private void CheckSpecialMines()
    {
        for (int i = 0; i < businesses.Length; i++)
        {
            Business business = CurrentPlanet.businessConfig[i];
            if (!business.specialMine || !business.specialMineUnlocked)
            {
                continue;
            }
            if (!paidSpecialMines.Contains(i))
            {
                paidSpecialMines.Add(i);
                UpdateCash(-business.specialMineUnlockCost, false);
                businesses[i].Reset();
            }
            else if (business.specialMineUnlockTimeLeft <= 0 && business.baseAmount == 0)
            {
                business.baseAmount = 1;
                business.bonusLevel = bonusLevelController.SetBonusLevel(1);
                business.miners = GetMinersCount(i);
                odeeController.IncreseIndexOfBusiness();
                businesses[i].ShowBuildBuzz();
                businesses[i].RefreshUINewAmount();
                businesses[i].RefreshUI();
                UpdateBottomButtons();
            }
        }
    }

    /// <summary>
    /// Open shafts counted from the first one in order, at least 1.
    /// </summary>
    public int GetUnlockedShaftCount()
    {
        int count = 0;
        if (planetController != null && CurrentPlanet != null)
        {
            while (count < CurrentPlanet.businessConfig.Length && CurrentPlanet.businessConfig[count].baseAmount > 0)
            {
                count++;
            }
        }
        return Math.Max(1, count);
    }

    public int UlockedMinesCount()
    {
        return GetUnlockedShaftCount();
    }

    public int GetAmountMultiplier()
    {
        return gameState.amountMultiplier;
    }

    private int MinersAtLevel(int level)
    {
        int[] numMiners = planetController.CurrentPlanetConfigs.mineBaseAmontConfig.numMiners;
        return Math.Max(1, numMiners[Math.Max(0, Math.Min(level, numMiners.Length - 1))]);
    }

    public int GetMinersCount(int mineIndex)
    {
        return MinersAtLevel(GetMineBaseAmount(mineIndex));
    }

    public int GetMinersCountUpgrade(int mineLevel, int amount)
    {
        return MinersAtLevel(Math.Min(mineLevel + amount, 800));
    }

    /// <summary>
    /// Coins for the bonus tiers passed when going from mineLevel up by amount levels
    /// (BonusLevelController's coins of each new tier), 0 inside a tier.
    /// </summary>
    public int GetBonusCoinUpgrade(int mineLevel, int amount)
    {
        Array tiers = Enum.GetValues(typeof(BonusLevel));
        int from = bonusLevelController.UpdateBonusLevel(bonusLevelController.SetBonusLevel(mineLevel));
        int to = bonusLevelController.UpdateBonusLevel(bonusLevelController.SetBonusLevel(Math.Min(mineLevel + amount, 800)));
        int coins = 0;
        for (int tier = from + 1; tier <= to; tier++)
        {
            coins += bonusLevelController.updateBonusCoin((BonusLevel)tiers.GetValue(tier - 1));
        }
        return coins;
    }

    /// <summary>
    /// Output factor of a level: the level times 2 for every bonus tier reached, so output jumps
    /// at 10, 25, 50, ... Level 0 (locked) gives 0.
    /// </summary>
    private double LevelFactor(int level)
    {
        if (level <= 0)
        {
            return 0;
        }
        int tier = bonusLevelController.UpdateBonusLevel(bonusLevelController.SetBonusLevel(Math.Min(level, 800)));
        return Math.Min(level, 800) * Math.Pow(2, tier - 1);
    }

    private double CapacityAtLevel(int mineIndex, int level)
    {
        return BusinessAt(mineIndex).capacity * LevelFactor(level) * IncomeMultiplier();
    }

    /// <summary>
    /// Cash a drill bot brings up per cycle at the level count - 1 above the current one (count 1
    /// is the current level).
    /// </summary>
    public double GetMineCapacityForNext(int mineIndex, int count)
    {
        return CapacityAtLevel(mineIndex, GetMineBaseAmount(mineIndex) + count - 1);
    }

    public double GetMineCapacityUpgrade(int mineIndex, int amount)
    {
        return CapacityAtLevel(mineIndex, Math.Min(GetMineBaseAmount(mineIndex) + amount, 800));
    }

    private double WalkSpeedAtLevel(int mineIndex, int level)
    {
        Business business = BusinessAt(mineIndex);
        double speed = (business.walkSpeed > 0 ? business.walkSpeed : 1) * (1 + 0.02 * Math.Max(0, level - 1));
        if (BossActive(business, ManagerType.MovementSpeedBoost))
        {
            speed *= 2;
        }
        return speed;
    }

    public double GetMinersWalkSpeedForNext(int mineIndex, int count)
    {
        return WalkSpeedAtLevel(mineIndex, GetMineBaseAmount(mineIndex) + count - 1);
    }

    public double GetMinersWalkSpeedUpgrade(int mineIndex, int amount)
    {
        return WalkSpeedAtLevel(mineIndex, Math.Min(GetMineBaseAmount(mineIndex) + amount, 800));
    }

    /// <summary>
    /// Cash per second of the shaft at a level: mineSpeedPerSec times the level factor and the
    /// income multiplier, doubled while a drilling or movement boss is activated.
    /// </summary>
    private double ExtractionAtLevel(int mineIndex, int level)
    {
        Business business = BusinessAt(mineIndex);
        double extraction = business.mineSpeedPerSec * LevelFactor(level) * IncomeMultiplier();
        if (BossActive(business, ManagerType.DrillingSpeedBoost) || BossActive(business, ManagerType.MovementSpeedBoost))
        {
            extraction *= 2;
        }
        return extraction;
    }

    public double GetBoostedExtractionPerSec(int mineIndex, int count)
    {
        return ExtractionAtLevel(mineIndex, GetMineBaseAmount(mineIndex) + count - 1);
    }

    public double GetExtractionPerSecUpgrade(int mineIndex, int amount)
    {
        return ExtractionAtLevel(mineIndex, Math.Min(GetMineBaseAmount(mineIndex) + amount, 800));
    }

    public double GetExtractionPerSecOfMiner(int mineIndex, int count)
    {
        int level = GetMineBaseAmount(mineIndex) + count - 1;
        return ExtractionAtLevel(mineIndex, level) / MinersAtLevel(level);
    }

    public double GetExtractionPerSecOfMinerUpgrade(int mineIndex, int amount)
    {
        int level = Math.Min(GetMineBaseAmount(mineIndex) + amount, 800);
        return ExtractionAtLevel(mineIndex, level) / MinersAtLevel(level);
    }

    /// <summary>
    /// Rate of every open shaft, keyed 0..Count-1 in shaft order.
    /// </summary>
    public Dictionary<int, double> GetUnlockedMinesExtractions()
    {
        Dictionary<int, double> extractions = new Dictionary<int, double>();
        for (int i = 0; i < businesses.Length; i++)
        {
            if (GetMineBaseAmount(i) > 0)
            {
                extractions.Add(extractions.Count, GetBoostedExtractionPerSec(i, 1));
            }
        }
        return extractions;
    }

    public double GetTotalExtractionPerSec()
    {
        double total = 0;
        for (int i = 0; i < businesses.Length; i++)
        {
            if (GetMineBaseAmount(i) > 0)
            {
                total += GetBoostedExtractionPerSec(i, 1);
            }
        }
        return total;
    }

    /// <summary>
    /// Only shafts with a boss keep digging while the player is away; the idle multiplier applies.
    /// </summary>
    public double GetBoostedTotalIdleExtractionPerSec()
    {
        double total = 0;
        for (int i = 0; i < businesses.Length; i++)
        {
            Business business = BusinessAt(i);
            if (business.baseAmount > 0 && business.automatic)
            {
                total += GetBoostedExtractionPerSec(i, 1);
            }
        }
        return total * gameState.idleCashMultiplier;
    }

    public void UpdateCurrentPlanetTotalExtracionPerSecond(double perSec)
    {
        CurrentPlanet.totalExtractionPerSec = perSec;
    }

    /// <summary>
    /// The HUD's "/ Sec Idle" rate: idle extraction capped by what the pad carries idle.
    /// </summary>
    private double IdleCashPerSec()
    {
        return Math.Min(GetBoostedTotalIdleExtractionPerSec(), GetLaunchIdlePadTotalTransport());
    }

    #endregion

    #region Launch pad

    private double PadCost(int level, int count)
    {
        LaunchPadUpgradeConfig config = PadConfig;
        double first = config.baseCost * Math.Pow(config.costGrowth, level - 1);
        if (config.costGrowth == 1)
        {
            return first * count;
        }
        return first * (Math.Pow(config.costGrowth, count) - 1) / (config.costGrowth - 1);
    }

    private double PadCapacity(int level)
    {
        return PadConfig.baseCapacity * Math.Pow(PadConfig.capacityGrowth, level - 1);
    }

    private double PadLoadRate(int level)
    {
        return PadConfig.baseLoadRate * Math.Pow(PadConfig.loadRateGrowth, level - 1);
    }

    private double PadSpeed(int level)
    {
        return Math.Min(PadConfig.maxSpeed, PadConfig.baseSpeed + PadConfig.speedPerLevel * (level - 1));
    }

    /// <summary>
    /// Seconds between launches: the rocket wait (a quarter in quick-rocket mode) less twice the
    /// rocket speed, as the countdown runs it.
    /// </summary>
    private double CycleSeconds(double rocketSpeed)
    {
        double wait = DiggerJConstants.Constants.rocketWaitTime;
        if (gameState.isQuickRocket)
        {
            wait /= 4;
        }
        return Math.Max(1, wait - 2 * rocketSpeed);
    }

    /// <summary>
    /// Cash a pad level ships per second: a full rocket each cycle, unless loading is slower.
    /// </summary>
    private double PadTransport(int level)
    {
        return Math.Min(PadCapacity(level) / CycleSeconds(PadSpeed(level)), PadLoadRate(level));
    }

    private void ApplyLaunchPadLevel()
    {
        LaunchPadData data = gameState.launchPadData;
        int level = CurrentPlanet.launchPadLevel;
        data.baseAmount = level;
        data.rocketCapacity = PadCapacity(level);
        data.rocketLoadPerSec = PadLoadRate(level);
        data.rocketSpeed = PadSpeed(level);
        data.launchPadCost = PadCost(level, 1);
    }

    private int PadNumCanAfford()
    {
        int level = CurrentPlanet.launchPadLevel;
        int max = DiggerJConstants.Constants.launchPadMaxLevel - level;
        int count = 0;
        while (count < max && PadCost(level, count + 1) <= gameState.totalCash)
        {
            count++;
        }
        return count;
    }

    private int PadUpgradeCount()
    {
        int level = CurrentPlanet.launchPadLevel;
        int count = gameState.amountMultiplier == 0 ? Math.Max(1, gameState.launchPadData.numCanAfford) : gameState.amountMultiplier;
        return Math.Max(1, Math.Min(count, DiggerJConstants.Constants.launchPadMaxLevel - level));
    }

    private void RefreshLaunchPad()
    {
        int level = CurrentPlanet.launchPadLevel;
        gameState.launchPadData.numCanAfford = PadNumCanAfford();
        int count = PadUpgradeCount();
        double cost = PadCost(level, count);
        gameState.launchPadData.launchPadCost = cost;
        gameState.launchPadData.coin = GetBonusCoinUpgrade(level, count);
        bool canUpgrade = level < DiggerJConstants.Constants.launchPadMaxLevel && cost <= gameState.totalCash;
        launchPadController.SetLaunchPadButtonText(level, gameState.amountMultiplier, cost, canUpgrade);
        // SetLaunchPadButtonText may hide the panel at level 1; a showing upgrade hint needs it.
        if (launchPadController.ShowingLaunchPadUpgradeTutorial())
        {
            launchPadController.ShowLaunchPadUpgradeTutorial(true);
        }
    }

    private void UpgradeLaunchPad()
    {
        int level = CurrentPlanet.launchPadLevel;
        if (level >= DiggerJConstants.Constants.launchPadMaxLevel)
        {
            return;
        }
        int count = PadUpgradeCount();
        double cost = PadCost(level, count);
        if (cost > gameState.totalCash)
        {
            return;
        }

        CurrentPlanet.launchPadLevel = level + count;
        ApplyLaunchPadLevel();
        UpdateRocketComingTime();
        UpdateCoin(GetBonusCoinUpgrade(level, count), true);
        UpdateCash(-cost, false);
        UpdateLaunchPadPopup();

        if (gameState.tutorialStep == TutorialStep.Upgrade_Launchpad)
        {
            ShowLaunchPadUpgradeTutorial(false);
            ShowLaunchPadAlert(false);
            NextTutorial();
        }
    }

    /// <summary>
    /// Each finished countdown launches: the rocket takes what is on the pad, up to its capacity
    /// and what the pad loads in one cycle, and that becomes cash.
    /// </summary>
    private bool OnTimer(LaunchPadTimerController.Result result)
    {
        LaunchPadData data = gameState.launchPadData;
        double shipped = Math.Min(data.launchPadProfit, Math.Min(data.rocketCapacity, data.rocketLoadPerSec * CycleSeconds(data.rocketSpeed)));
        data.launchPadProfit -= shipped;
        data.rocketProfit = shipped;
        if (launchPad != null)
        {
            launchPad.LaunchRocket();
        }
        if (shipped > 0)
        {
            UpdateCash(shipped);
        }
        return true;
    }

    public double GetLaunchPadTotalTransport()
    {
        return PadTransport(CurrentPlanet.launchPadLevel);
    }

    public double GetLaunchIdlePadTotalTransport()
    {
        return GetLaunchPadTotalTransport() * gameState.idleCashMultiplier;
    }

    public void UpdateRocketComingTime()
    {
        launchPadTimerController.UpdateRotationTime((float)gameState.launchPadData.rocketSpeed);
        odeeController.UpdateOdeeMoveTime(2 * (float)gameState.launchPadData.rocketSpeed);
    }

    /// <summary>
    /// Opens the launch pad info popup; its upgrade button upgrades and refreshes it in place.
    /// </summary>
    public void ShowLaunchPadPopupCo()
    {
        int level = CurrentPlanet.launchPadLevel;
        int count = PadUpgradeCount();
        int next = Math.Min(level + count, DiggerJConstants.Constants.launchPadMaxLevel);
        bool isMax = level >= DiggerJConstants.Constants.launchPadMaxLevel;
        double cost = PadCost(level, count);
        Facade.I.Popups.ShowLaunchPadInfoPopup(cost, launchPadController.LaunchPadFillerBarAmount, gameState.launchPadData.coin, level, count,
            PadCapacity(level), PadCapacity(next), PadTransport(level), PadTransport(next) - PadTransport(level),
            PadLoadRate(level), PadLoadRate(next), PadSpeed(level), PadSpeed(next), !isMax && cost <= gameState.totalCash, isMax,
            (result) => {
                if (result == LaunchPadInfoPopup.Result.LaunchPadUpgradeButton)
                {
                    UpgradeLaunchPad();
                }
            });
    }

    private void UpdateLaunchPadPopup()
    {
        int level = CurrentPlanet.launchPadLevel;
        int count = PadUpgradeCount();
        int next = Math.Min(level + count, DiggerJConstants.Constants.launchPadMaxLevel);
        bool isMax = level >= DiggerJConstants.Constants.launchPadMaxLevel;
        double cost = PadCost(level, count);
        Facade.I.Popups.UpdateLaunchPadInfoPopup(cost, launchPadController.LaunchPadFillerBarAmount, gameState.launchPadData.coin, level, count,
            PadCapacity(level), PadCapacity(next), PadTransport(level), PadTransport(next) - PadTransport(level),
            PadLoadRate(level), PadLoadRate(next), PadSpeed(level), PadSpeed(next), !isMax && cost <= gameState.totalCash, isMax);
    }

    #endregion

    #region Boosters, shop and store

    /// <summary>
    /// Adds the booster of store item id (2 is the video boost) to the running boosters.
    /// </summary>
    public void BuyBooster(int id)
    {
        Planet planet = planetController.PlanetsList[gameState.currentPlanetId];
        if (planet == null)
        {
            planet = FindObjectOfType<Planet>();
        }
        gameState.boosterList.Add(planet.CreatePlanetBooster(id));
        RaiseBoosterChanged();
    }

    /// <summary>
    /// Counts the boosters down and drops the finished ones.
    /// </summary>
    private void UpdateBoosters(double seconds)
    {
        bool removed = false;
        for (int i = gameState.boosterList.Count - 1; i >= 0; i--)
        {
            gameState.boosterList[i].boostDuration -= seconds;
            if (gameState.boosterList[i].boostDuration <= 0)
            {
                gameState.boosterList.RemoveAt(i);
                removed = true;
            }
        }
        if (removed)
        {
            RaiseBoosterChanged();
        }
    }

    private void RaiseBoosterChanged()
    {
        if (BoosterChangedEvent != null)
        {
            BoosterChangedEvent();
        }
    }

    public void ShowShopStorePopup(bool boosts)
    {
        Facade.I.Popups.ShowShopStorePopup(gameState.idleCashMultiplier, gameState.cashMultiplier, boosts, (result) => {
            if (result == ShopStorePopup.Result.StoreTab)
            {
                double idleCash = IdleCashPerSec();
                Facade.I.Popups.ShowStoreInShopStorePopup(gameState.totalCoin, idleCash, (itemKey) => OnStoreItem(itemKey, idleCash));
            }
        });
    }

    /// <summary>
    /// A store item paid in coins: a cash offer pays its seconds of idle income at the rate that
    /// its tile shows (the store's opening rate), a timed item adds its booster.
    /// </summary>
    private void OnStoreItem(int itemKey, double idleCash)
    {
        int[] offer;
        if (DiggerJConstants.Constants.storeItemPrices.TryGetValue(itemKey, out offer))
        {
            if (gameState.totalCoin < offer[0])
            {
                return;
            }
            UpdateCoin(-offer[0], true);
            UpdateCash(idleCash * offer[1]);
            platformUtils.SendEvent("Exchange Coins", "item", "" + itemKey);
        }
        else if (DiggerJConstants.Constants.storeItemWithTimes.TryGetValue((State.StoreItem)itemKey, out offer))
        {
            if (gameState.totalCoin < offer[0])
            {
                return;
            }
            UpdateCoin(-offer[0], true);
            BuyBooster(itemKey);
            platformUtils.SendEvent("Buy Booster", "item", "" + itemKey);
        }
    }

    /// <summary>
    /// The welcome offer is shown at start within welcomeTime of the first launch until bought,
    /// once the tutorial is done and no other popup is up.
    /// </summary>
    private IEnumerator ShowSpecialDealWhenFree()
    {
        if (gameState.isWelcomPackBought || UnixTimeNow() - gameState.gameFirstLaunchTime >= gameState.welcomeTime)
        {
            yield break;
        }
        yield return new WaitUntil(() => {
            IAPController iap = FindObjectOfType<IAPController>();
            return gameState.tutorialStep == TutorialStep.Done && iap != null && iap.Controller != null
                && PopupService.PopupCurrentState == PopupService.PopupState.Hiding && !gui.mask.activeSelf;
        });
        Facade.I.Popups.ShowSpecialDealPopup((result) => {
            SaveGame();
        });
    }

    #endregion

    #region Tutorial

    /// <summary>
    /// Moves the tutorial one step on and opens it. With force false (BusinessUI's calls) the
    /// Upgrade_Mine step only moves on once a level was bought on shaft 1 during it; before that
    /// the call just shows the upgrade hint again (the buy button has become affordable).
    /// BuyMaxMine2 has no hint of its own, so it passes straight on to Done.
    /// </summary>
    public void NextTutorial(bool force = true)
    {
        if (gameState.tutorialStep >= TutorialStep.Done)
        {
            return;
        }
        if (!force && gameState.tutorialStep == TutorialStep.Upgrade_Mine && GetMineBaseAmount(0) <= upgradeMineStartLevel)
        {
            businesses[0].ShowMineTutorial(true);
            return;
        }

        gameState.tutorialStep++;
        if (gameState.tutorialStep == TutorialStep.BuyMaxMine2)
        {
            gameState.tutorialStep = TutorialStep.Done;
        }
        if (gameState.tutorialStep == TutorialStep.Upgrade_Mine)
        {
            upgradeMineStartLevel = GetMineBaseAmount(0);
        }

        gui.OpenTutorial();
        ShowTutorialExtras();
    }

    /// <summary>
    /// What HighGUI.OpenTutorial leaves to the game: the launch pad hint and the navigation
    /// buttons for the step.
    /// </summary>
    private void ShowTutorialExtras()
    {
        if (gameState.tutorialStep == TutorialStep.Upgrade_Launchpad)
        {
            ShowLaunchPadUpgradeTutorial(true);
            ShowLaunchPadAlert(true);
        }
        UpdateBottomButtons();
    }

    public void ShowWaitForRocketTutorial(bool show)
    {
        launchPadController.ShowWaitForRocketTutorial(show);
    }

    public void ShowLaunchPadUpgradeTutorial(bool show)
    {
        launchPadController.ShowLaunchPadUpgradeTutorial(show);
    }

    public void ShowLaunchPadAlert(bool show)
    {
        launchPadController.ShowLaunchPadAlert(show);
    }

    /// <summary>
    /// Next_Mine step: points at the next shaft.
    /// </summary>
    public void UpdateMineLocation()
    {
        gui.ShowNextMineTutorial(true);
        gui.ShowNextMineIndicator(true);
    }

    #endregion

    #region View and buy amount

    private int MaxViewIndex
    {
        get { return Math.Min(GetUnlockedShaftCount(), businesses.Length - 1); }
    }

    /// <summary>
    /// Next and previous step through the open shafts and the next one to buy; previous from
    /// the first shaft, and the launch pad button, go to the pad; the shaft button goes back to
    /// the first shaft.
    /// </summary>
    private void OnBottomUI(BottomUI.Result result)
    {
        switch (result)
        {
            case BottomUI.Result.LaunchpadButton:
                MoveView(-1);
                break;
            case BottomUI.Result.ShaftButton:
                MoveView(0);
                break;
            case BottomUI.Result.NextButton:
                MoveView(viewIndex + 1);
                break;
            case BottomUI.Result.PreviousButton:
                MoveView(viewIndex - 1);
                break;
        }
    }

    /// <summary>
    /// Moves the main camera to shaft index (-1 is the launch pad).
    /// </summary>
    private void MoveView(int index)
    {
        viewIndex = Math.Max(-1, Math.Min(index, MaxViewIndex));
        float x;
        if (viewIndex < 0)
        {
            GameObject pad = GameObject.Find("LaunchPad");
            x = pad != null ? pad.transform.position.x : -3400f;
        }
        else
        {
            x = businesses[viewIndex].transform.position.x;
        }

        Camera camera = Camera.main;
        if (camera != null)
        {
            camera.transform.DOKill();
            camera.transform.DOLocalMoveX(x, viewMoveTime);
        }
        UpdateBottomButtons();
    }

    /// <summary>
    /// Up to the Next_Mine step, and at the launch pad, the bar keeps BottomUI's first-mine layout;
    /// otherwise the buttons follow the position: none forward at the last shaft that can be reached.
    /// </summary>
    private void UpdateBottomButtons()
    {
        if (viewIndex < 0 || gameState.tutorialStep <= TutorialStep.Next_Mine)
        {
            bottomUI.FirstMine();
        }
        else if (viewIndex >= MaxViewIndex)
        {
            bottomUI.LastMine();
        }
        else
        {
            bottomUI.MiddleMine();
        }
    }

    /// <summary>
    /// Buy amount 1, 10, 100, then 0 (as many as affordable), then 1 again.
    /// </summary>
    private void CycleAmountMultiplier()
    {
        switch (gameState.amountMultiplier)
        {
            case 1:
                gameState.amountMultiplier = 10;
                break;
            case 10:
                gameState.amountMultiplier = 100;
                break;
            case 100:
                gameState.amountMultiplier = 0;
                break;
            default:
                gameState.amountMultiplier = 1;
                break;
        }
        UpdateAmountMultiplierText();
        RefreshAll();
    }

    private void UpdateAmountMultiplierText()
    {
        if (amountMultiplierText != null)
        {
            amountMultiplierText.text = gameState.amountMultiplier == 0 ? "MAX" : "x" + gameState.amountMultiplier;
        }
    }

    #endregion

    #region Planets

    public void ResetOdeePosition()
    {
        odeeController.ResetOdeePosition();
    }

    #endregion
}
