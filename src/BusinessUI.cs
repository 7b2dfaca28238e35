/*
 * Drives one mine shaft's panel in the Unity scene: its locked, unlocked and special-mine views,
 * the upgrade button with its cost and quantity, the level progress bar, the hired boss and its
 * two-minute boost, the drill bot clones, and the handoff of shaft profit to the Odee and the
 * launch pad. Nearly all lasting state lives in the current planet's businessConfig entry at
 * myIndex, which GameController also reads and writes. This class mostly mirrors that entry onto
 * widgets and writes purchases and timers back into it. Awake finds the PlanetController and wires
 * buttons, Start wires the buy buttons and registers the cash handler with the Odee, and
 * Initialize sets the index and shows the boss. Once GameController reports loaded, Update runs
 * Reset until Reset marks the shaft reset, and it ticks the boss timer. Staggered coroutines
 * spread bot spawning and booster changes over time, and a self-restarting coroutine counts down a
 * special mine's unlock time once per second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Diagnostics;

public class BusinessUI: MonoBehaviour
{
    public Button buyBtn;
	/// <summary>
	/// The unlock button of the locked view; Start gives it the same purchase handler as buyBtn,
	/// and SetLockPanelEnable switches whether it can be pressed.
	/// </summary>
	public Button buyBtn2;
	/// <summary>
	/// Opens the countdown for a special mine; its listener in Start stamps the unlock time and
	/// marks the mine unlocked, which Reset then turns into a running timer.
	/// </summary>
	[SerializeField] private Button specialMineButton;
    [SerializeField] private Button watchAdButton;
    /// <summary>
    /// Pays coins to end the special mine countdown at once; GetCoinCountToBuySpecialMine hides it
    /// when the price would pass 20000.
    /// </summary>
    [SerializeField] private Button buySpecialMineWithCoinButton;
    [SerializeField] private Button getBossButton;
	[SerializeField] private Button activateBossButton;
    [SerializeField] private Text activateTimer;
    [SerializeField] private GameObject bossGlow;
    /// <summary>
    /// Every button here gets OnShaftClick in Awake, so any of them opens the mine info popup, but
    /// only while the unlocked view is active.
    /// </summary>
    [SerializeField] private List<Button> shaftButtons;
    /// <summary>
    /// Seconds between steps in the staggered coroutines: one bot clone or one booster change per
    /// wait.
    /// </summary>
    [SerializeField] private float m_WaitTimeForDrillBot = 0.3f;
    public GameObject glintContainer;
    public GameObject glint;
    public GameObject cashImage;
    public int myIndex;
    public delegate void BusinessUIDelegate();
    /// <summary>
    /// Raised by SendActivateBossEvent, which fires only while the tutorial is at the Get_Boss
    /// step; the event is static, so its listeners hear it from every shaft.
    /// </summary>
    public static event BusinessUIDelegate ActivateBossEvent; 
    /// <summary>
    /// Raised from ShowMineTutorial each time the mine tutorial highlight is removed, and also when
    /// a show request does not meet its checks.
    /// </summary>
    public static event BusinessUIDelegate MineUpgradeEvent;
    public Text currentAmtLabel;
    public Text currentMineLabel;
    public Text nameLabel;
    public Text profitLabel;
	public Text buyAmtText;
	public Text buyText;
	public Text buyTextLocked;
    public Text buySuffixText;
    public Text specialMineCostText;
    [SerializeField] private Text timeLeftToUnlockText;
    [SerializeField] private Text buySpecialMineWithCoinText;
    [SerializeField] private Image moneyBagImage;
    [SerializeField] private Image specialMineMoneyBagImage;
    [SerializeField] private Sprite[] moneyBagSprites;
    /// <summary>
    /// Filled in percent by RefreshUINewAmount; each band of levels maps onto 0 to 100.
    /// </summary>
    public ProgressBar.ProgressBarBehaviour amountBar;
    [SerializeField] private AnimBuilding animBuilding;
    [SerializeField] private DrillButtController drillButt;
    [SerializeField] private GameObject shaftProfitPanel;
    [SerializeField] private Text profitPerShaftLabel;
    [SerializeField] private GameObject toonBuzz;
    [SerializeField] private GameObject bossTutorial;
    [SerializeField] private GameObject mineTutorial;
    [SerializeField] private GameObject drillerTutorial; 
    [SerializeField] private GameObject specialMine;  
    [SerializeField] private GameObject timerContainer;
    [SerializeField] private GameObject mineUpgradePanel;
    [SerializeField] private GameObject mineMaxLevelPanel;
    [SerializeField] private GameObject boss1;
    [SerializeField] private GameObject boss2;
    [SerializeField] private GameObject boss3;
    [SerializeField] private GameObject bossButtonImage;
    [SerializeField] private DOTweenAnimation buyButtonScaleAnim;

    GameController gameController;
    OdeeController odeeController;
    PlanetController _planetController;
    LaunchPad launchPad;
    ShaftManagerController shaftManagerController;
    /// <summary>
    /// Becomes true when the hire popup closes while the shaft still has no boss, after which
    /// RefreshUI keeps that popup's cost and affordability current.
    /// </summary>
    bool shafManagerIsSet;
    private float originalY;
    /// <summary>
    /// Update keeps calling Reset while this is false; only Reset's first branch sets it, so a
    /// shaft with a pending or counting special mine is rechecked on every loaded frame.
    /// </summary>
    private bool wasReset;
    /// <summary>
    /// True while the locked view should show; RefreshUINewAmount clears it the first time it sees
    /// a level above zero and sets justUnlocked.
    /// </summary>
    private bool wasLocked = true;
    /// <summary>
    /// Forces RefreshUI to reapply the buy button state once, even when buttonWasDisabled already
    /// matches the current affordability.
    /// </summary>
    private bool justUnlocked;
    private bool manuallyTapped;
    /// <summary>
    /// Last state RefreshUI gave the buy button, so the button, the quantity label and the tutorial
    /// step change only when affordability flips.
    /// </summary>
    private bool buttonWasDisabled;
    /// <summary>
    /// Keeps SetLockPanelEnable from starting another MoveGlint while the unlock panel stays
    /// enabled across refreshes.
    /// </summary>
    private bool glintActive;
    private bool affordToUpgrade;

    /// <summary>
    /// Entry 0 is the template drillButt, added by CheckShafMinersCountAddDrillButts, and clones
    /// follow, so the count includes the template when compared with the miner cap.
    /// </summary>
    private List<DrillButtController> drillBottList = new List<DrillButtController>();
    /// <summary>
    /// Unix time in seconds at which the boss boost ends; zero means no boost is running, and
    /// Update resets the boss once the remaining time reaches zero.
    /// </summary>
    public double activateBossTime;
    /// <summary>
    /// Percent of the bar per level inside the current band: 10 for levels 0 to 10, so ten levels
    /// fill 100; SetBonusLevel lowers it for wider bands.
    /// </summary>
    private float fillerBarMultiplyer = 10;
    public GameObject locked;
    public GameObject unlocked;
    private bool showMinePopup;
    bool isMaxLevel;
    int minersCount;
    double capacity;
    double speed;
    double diggingTime;
    double shaftManagerCost;
    private int swipeCount;
    /// <summary>
    /// Top level of the current bar band, starting at 10; RefreshUINewAmount compares against it to
    /// tell whether a purchase crossed into the next band.
    /// </summary>
    int currentUnlockIndex = 10;
    public bool isFirstTime;
    /// <summary>
    /// Last bar percentage drawn, handed to the mine info popup and redrawn by ResetFillerAmount.
    /// </summary>
    private float fillerBarAmount;
    private int counter;
    /// <summary>
    /// Bottom level of the current band; the bar shows the level minus this, times
    /// fillerBarMultiplyer.
    /// </summary>
    private int previousIndex;
    private bool rockingRight = true;
    private float baseSpeed = 100f;

    public int SwipeCount 
    {
        get { return this.swipeCount; }
        set { this.swipeCount = value; }
    }
    
    /// <summary>
    /// Must run after Awake, because ShowBoss reads _planetController and gameController; it moves
    /// the panel along x only, keeping its y and z.
    /// </summary>
    public void Initialize(int id, float businessPosition)
    {
        myIndex = id;
        this.transform.localPosition = new Vector3(businessPosition, this.transform.localPosition.y, this.transform.localPosition.z);
        ShowBoss();
    }

    public bool BusinessIsUnlocked()
    {
        return wasLocked;
    }
    
    /// <summary>
    /// Registers the template bot as the list's first entry and gives it the shaft's booster, then
    /// clones the rest with a delay between each. Each call adds the template again, so it belongs
    /// once per shaft.
    /// </summary>
    public void CheckShafMinersCountAddDrillButts()
    {
        AddDrillBott(drillButt);
        CheckShaftManagerType(drillButt);

        minersCount = gameController.GetMinersCount(myIndex);
        StartCoroutine(CreateDrillBots(minersCount, m_WaitTimeForDrillBot));        
    }

    /// <summary>
    /// Finds its collaborators by fixed scene paths; if either object is missing, GameObject.Find
    /// returns null and the GetComponent call throws. The building animation is chosen by the
    /// planet index.
    /// </summary>
    private void Init()
    {
        gameController = Singleton<GameController>.Instance;
        odeeController = GameObject.Find("OdeeContainer/Odee").GetComponent<OdeeController>(); 
        launchPad = GameObject.Find("LaunchPad").GetComponent<LaunchPad>(); 
        animBuilding.SetAnim(gameController.PlanetIndex);
    }

    /// <summary>
    /// The loop starts at 1 because the template already stands for one bot, so a count of 4 makes
    /// at most 3 clones, one per wait. A clone is made only while the list stays under numMiners
    /// for the current level: with 4 miners and a cap of 3, i=1 and i=2 clone and i=3 is skipped.
    /// </summary>
    private IEnumerator CreateDrillBots(int drillBotsToAdd, float waitTime)
    {
        for (int i = 1; i < drillBotsToAdd; i++)
        {
            yield return new WaitForSeconds(waitTime);

            if(drillBottList.Count < _planetController.CurrentPlanetConfigs.mineBaseAmontConfig.numMiners[gameController.GetMineBaseAmount(myIndex)])
            {
                DrillButtController drill = Instantiate(drillButt, this.drillButt.transform.parent); 
                drill.gameObject.SetActive(true);
                AddDrillBott(drill); 
                CheckShaftManagerType(drill);
            }
        }
    }

    /// <summary>
    /// Gives a bot the shaft's booster type and whether the timed boost is running now; a shaft
    /// with no boss resets the bot instead.
    /// </summary>
    private void CheckShaftManagerType(DrillButtController driller)
    {
        bool shaftBoostActive = activateBossTime > 0;
        

        if(_planetController.CurrentPlanet.businessConfig[myIndex].booster == Business.ManagerType.DrillingSpeedBoost)
        {    
            driller.SetShaftManager(Business.ManagerType.DrillingSpeedBoost, shaftBoostActive);
        }
        else if (_planetController.CurrentPlanet.businessConfig[myIndex].booster == Business.ManagerType.MovementSpeedBoost)
        {
            driller.SetShaftManager(Business.ManagerType.MovementSpeedBoost, shaftBoostActive);
        }
        else if (_planetController.CurrentPlanet.businessConfig[myIndex].booster == Business.ManagerType.UpgradeCostBoost)
        {
            driller.SetShaftManager(Business.ManagerType.UpgradeCostBoost, shaftBoostActive);
        } 
        else
        {
            driller.ResetDrillBot();
        }  
    }

    /// <summary>
    /// Applies the booster to the template at once, then to every clone from index 1 with waitTime
    /// between each, so a shaft with many bots updates gradually.
    /// </summary>
    private IEnumerator ActivateBoosterOnAllDrillBots(Business.ManagerType managerType, bool activateBooster, float waitTime)
    {
        drillButt.SetShaftManager(managerType, activateBooster);   
        
        for (int i = 1; i < drillBottList.Count; i++)
        {
            yield return new WaitForSeconds(waitTime);
            drillBottList[i].SetShaftManager(managerType, activateBooster);
        }
    }

    /// <summary>
    /// Switches every bot's boost off, then back to the shaft's boost state with a delay, so newly
    /// created bots receive the current booster too. Both coroutines run at once and interleave.
    /// </summary>
    private void UpdateDrillBotsBoosters()
    {
        StartCoroutine(ActivateBoosterOnAllDrillBots(_planetController.CurrentPlanet.businessConfig[myIndex].booster, false, 0.01f));
        StartCoroutine(ActivateBoosterOnAllDrillBots(_planetController.CurrentPlanet.businessConfig[myIndex].booster, activateBossTime > 0, m_WaitTimeForDrillBot));     
    }

    public void ShowBossTutorial(bool show)
    {
        bossTutorial.SetActive(show);
    }

    /// <summary>
    /// The highlight is added only for shaft 0 and only when its buy button is clickable. Adding a
    /// GraphicRaycaster also adds the Canvas it requires, whose sorting override lifts the button
    /// onto the Tutorial layer above the overlay.
    /// </summary>
    public void ShowMineTutorial(bool show)
    {
        GraphicRaycaster rCaster = null;

        if(show && myIndex == 0 && buyBtn.interactable)
        {
            rCaster = buyBtn.gameObject.AddComponent<GraphicRaycaster>();
            Canvas _canvas = rCaster.GetComponent<Canvas>();
            _canvas.overrideSorting = true;
            _canvas.sortingOrder = 5;
            _canvas.sortingLayerName = "Tutorial";

             buyButtonScaleAnim.DOPlayById("buyButtonScaleAnim");

        }
        else
        {
            // Reached both when hiding and when a show request fails the checks above, so each of
            // those calls raises MineUpgradeEvent.
            if(MineUpgradeEvent != null)
            {
                MineUpgradeEvent();
            }
            
            Destroy(buyBtn.gameObject.GetComponent<GraphicRaycaster>());
            Destroy(buyBtn.gameObject.GetComponent<Canvas>());
            buyButtonScaleAnim.DOPause();
             // The pulse is only paused, so the scale is set back by hand rather than left partway
             // through a pulse.
             buyBtn.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Level 1 only swaps the bubble text; the text node is found by path under drillerTutorial,
    /// and the new text stays for later shows.
    /// </summary>
    public void ShowDrillerTutorial(bool show, int lvl = 0)
    {
        drillerTutorial.SetActive(show);
        if(lvl == 1)
        {
            Text bubbleText = drillerTutorial.transform.Find("bubble/bg/Text").GetComponent<Text>();
            bubbleText.text = "Keep Tapping!\n\nDon't let him get lazy.";
        }
    }

    /// <summary>
    /// Shows at most one of the three boss objects, matching the booster type, and caches its
    /// ShaftManagerController for CheckBusinessLocked. A hired boss always goes through
    /// resetBossTimer, which clears any running boost and shows the activate button.
    /// </summary>
    private void ShowBoss()
    {
        boss1.SetActive(false);
        boss2.SetActive(false);
        boss3.SetActive(false);

        if (BusinessIsAutomaticOrBoosted())
        {
            if (_planetController.CurrentPlanet.businessConfig[myIndex].booster == Business.ManagerType.DrillingSpeedBoost)
            {
                boss1.SetActive(true); 
                shaftManagerController = boss1.GetComponent<ShaftManagerController>();
            }
            else if(_planetController.CurrentPlanet.businessConfig[myIndex].booster == Business.ManagerType.MovementSpeedBoost)
            {
                boss2.SetActive(true); 
                shaftManagerController = boss2.GetComponent<ShaftManagerController>();
            }
            else if(_planetController.CurrentPlanet.businessConfig[myIndex].booster == Business.ManagerType.UpgradeCostBoost)
            {
                boss3.SetActive(true); 
                shaftManagerController = boss3.GetComponent<ShaftManagerController>();
            }

            resetBossTimer();

            if(gameController.gameState.tutorialStep == GameController.TutorialStep.Get_Boss && myIndex == 0)
            {
                ShowBossTutorial(false);
            }
        }
        else
        {
            // Without a boss the hire image shows and the boost controls are hidden;
            // shaftManagerController becomes null so CheckBusinessLocked skips it.
            shaftManagerController = null;
            bossButtonImage.SetActive(true);
            activateTimer.gameObject.SetActive(false);
            activateBossButton.gameObject.SetActive(false);
            bossGlow.SetActive(false);            
        }
    }

    /// <summary>
    /// Runs every frame from Update, even before the game has loaded; the boss and every bot are
    /// enabled only while the unlocked view is active in the hierarchy.
    /// </summary>
    private void CheckBusinessLocked()
    {
        if(unlocked.activeInHierarchy)
        {
            if(shaftManagerController != null)
            {
                shaftManagerController.EnableShaftManager(true);
            }

            drillBottList.ForEach(delegate(DrillButtController driller)
            {
                driller.EnableDrillButt(true);
            });
        }
        else
        {
             if(shaftManagerController != null)
            {
                shaftManagerController.EnableShaftManager(false);
            }
            drillBottList.ForEach(delegate(DrillButtController driller)
            {
                driller.EnableDrillButt(false);
            });
        }
    }

    /// <summary>
    /// Static, so all shafts append to one list; nothing here clears it, so a caller gathering
    /// positions again must clear it first or get duplicates.
    /// </summary>
    public static List<float> businessXPositions = new List<float>();
    public List<float> AddUnlockedBusinessXPositions()
    {
        if(this.unlocked.activeInHierarchy)
        {
            businessXPositions.Add(this.transform.localPosition.x);
        }

        return businessXPositions;
    }

    /// <summary>
    /// Moves the whole shaft profit into the given Odee and into the fetch bot's load, then zeroes
    /// the shaft. Example: a shaft profit of 150 adds 150 to both and hides the shaft panel; the
    /// Odee panel shows if its total is above zero.
    /// </summary>
    public void ProvideShaftProfit(OdeeController odeeController)
    {
        if(_planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit > 0)
        {
            odeeController.IncreasOdeeProfit(_planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit); 
            profitPerShaftLabel.text = "0";    
            gameController.gameState.launchPadData.fetchBotCurrentLoad += _planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit;
            
            _planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit = 0; 
        }
        shaftProfitPanel.SetActive(ProfitHasAmount(_planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit));
        odeeController.EnableOdeeprofitPanel(ProfitHasAmount(odeeController.OdeeProfit));
        odeeController.ShowOdeeProfitPanel();
    }

    /// <summary>
    /// True while either the countdown or the special mine offer is on screen.
    /// </summary>
    public bool SpecialMineIsEnabled()
    {
        if(timerContainer.activeInHierarchy || specialMine.activeInHierarchy)
        {
            return true;
        }
        
        return false;
    }

    private void AddDrillBott(DrillButtController drill)
    {
        drillBottList.Add(drill);
    }

    private void OdeeCollectCash(OdeeController.Handler handler)
    {
        odeeController.SetHandler(handler);
    }

    /// <summary>
    /// Registers this shaft's callback with the Odee; the Odee reports where it stands, and the
    /// callback moves profit onto it at a shaft or off it at the launch pad. The callback always
    /// returns true.
    /// </summary>
    private void CollectCash()
    {
        OdeeCollectCash(delegate(OdeeController.Result result, int shaftIndex)
        {
            switch(result)
            {
            case OdeeController.Result.OdeeIsOnShaft:
                IncreaseOdeeProfit();
                break;
            case OdeeController.Result.OdeeIsOnLaunchPad:
                IncreaseLaunchPadProfit();
                break;
            }
            return true;
        });
    }

    /// <summary>
    /// Unity runs a started coroutine at once up to its first wait, so the booster and automatic
    /// flag are written before the hire popup callback checks them. Choice 1 is drilling speed, 2
    /// is movement speed, and any other value is the upgrade cost boost. Bots switch to the new
    /// type with the boost off, one per wait, starting with the template.
    /// </summary>
    private IEnumerator BuyBot(int val, float waitTime)
	{ 
        if(ManagerIsAffordToBuy())
        {
            AudioManager.instance.PlaySound("Building_Place_01");

            if(!_planetController.CurrentPlanet.businessConfig[myIndex].automatic)
            {
                // Only the first hire costs cash; changing the boss type on a shaft that is
                // already automatic is free. The amount charged is the cost cached in Start, while
                // the check above reads the current config value.
                gameController.UpdateCash(-shaftManagerCost, false);
            }
            
            if(val == 1) 
            {
                _planetController.CurrentPlanet.businessConfig[myIndex].booster = Business.ManagerType.DrillingSpeedBoost;
                _planetController.CurrentPlanet.businessConfig[myIndex].automatic = true;
                AudioManager.instance.PlaySound("Droid_Collected_01");
                ShowBoss();

                for (int i = 0; i < drillBottList.Count; i++)
                {
                    yield return new WaitForSeconds(waitTime);
                    drillBottList[i].SetShaftManager(Business.ManagerType.DrillingSpeedBoost, false);
                }
            }
            else if(val == 2) 
            {
                _planetController.CurrentPlanet.businessConfig[myIndex].booster = Business.ManagerType.MovementSpeedBoost;
                _planetController.CurrentPlanet.businessConfig[myIndex].automatic = true;
                AudioManager.instance.PlaySound("Droid_Collected_01");
                ShowBoss();

                for (int i = 0; i < drillBottList.Count; i++)
                {
                    yield return new WaitForSeconds(waitTime);
                    drillBottList[i].SetShaftManager(Business.ManagerType.MovementSpeedBoost, false);
                }
            }
            else 
            {
                _planetController.CurrentPlanet.businessConfig[myIndex].booster = Business.ManagerType.UpgradeCostBoost;
                _planetController.CurrentPlanet.businessConfig[myIndex].automatic = true;
                AudioManager.instance.PlaySound("Droid_Collected_01");
                ShowBoss();
                
                for (int i = 0; i < drillBottList.Count; i++)
	            {
                    yield return new WaitForSeconds(waitTime);
                    drillBottList[i].SetShaftManager(Business.ManagerType.UpgradeCostBoost, false);
	            }
            }


            // Started as its own coroutine, so it does not delay the event and layer change below.
            StartCoroutine(gameController.Wait(2));

            SendActivateBossEvent();
            // Lifts the activate button above the tutorial overlay for shaft 0 during the early
            // tutorial steps.
            ChangeActivateBossButtonLayer(true);
        }
        else
        {
            Facade.I.Popups.ShowAlertPopup("You need more cash\n to hire a BOSS!", null, "OK", null, 0);
        }
        
    }

    private bool ManagerIsAffordToBuy()
    {
        return gameController.gameState.totalCash >= _planetController.CurrentPlanet.businessConfig[myIndex].shaftManagerCost;
    }

    /// <summary>
    /// True for any of the three booster types; any other booster value means the shaft has no
    /// boss.
    /// </summary>
    private bool BusinessIsAutomaticOrBoosted()
    {
        if(_planetController.CurrentPlanet.businessConfig[myIndex].booster == Business.ManagerType.DrillingSpeedBoost || _planetController.CurrentPlanet.businessConfig[myIndex].booster == Business.ManagerType.UpgradeCostBoost || _planetController.CurrentPlanet.businessConfig[myIndex].booster == Business.ManagerType.MovementSpeedBoost)
        {
            return true;
        }
        
        return false;
    }

    private void EnableProfitPanel(GameObject panel, bool enable)
    {
        panel.SetActive(enable);
    }

    /// <summary>
    /// Adds one level's mine capacity to the waiting shaft profit on each call. Example: 200
    /// waiting plus a capacity of 50 gives 250 on the label.
    /// </summary>
    public void IncreaseShaftProfit()
    {
        _planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit = _planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit + gameController.GetMineCapacityForNext(myIndex, 1);
        profitPerShaftLabel.text = NumberUtils.GetNumberString(_planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit, false, false, 1000000); 
        EnableProfitPanel(shaftProfitPanel, true);
    }  

    /// <summary>
    /// Unlike ProvideShaftProfit, this leaves fetchBotCurrentLoad alone; the shaft profit is zeroed
    /// even when it was not above zero.
    /// </summary>
    private void IncreaseOdeeProfit()
    {
       if(_planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit > 0)
		{
    	    odeeController.IncreasOdeeProfit(_planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit); 
		}                 
        _planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit = 0; 
        
        profitPerShaftLabel.text = "0"; 
        shaftProfitPanel.SetActive(ProfitHasAmount(_planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit));
        odeeController.EnableOdeeprofitPanel(ProfitHasAmount(odeeController.OdeeProfit));
        odeeController.ShowOdeeProfitPanel();
    }

    /// <summary>
    /// Hands the Odee's whole profit to the launch pad, then empties the Odee and the fetch bot's
    /// load, so the profit is counted once, on the pad.
    /// </summary>
    private void IncreaseLaunchPadProfit()
    {
        launchPad.IncreaseLaunchPadProfit(odeeController.OdeeProfit);           
        launchPad.EnableLaunchPadProfitPanel(ProfitHasAmount(gameController.gameState.launchPadData.launchPadProfit));
        odeeController.EnableOdeeprofitPanel(false);
        odeeController.ResetOdeeProfitLabel();
        odeeController.ResetOdeeProfit();
        gameController.gameState.launchPadData.fetchBotCurrentLoad = 0;
    }

    private void CheckProfits()
    {
        shaftProfitPanel.SetActive(ProfitHasAmount(_planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit));
        odeeController.EnableOdeeprofitPanel(ProfitHasAmount(odeeController.OdeeProfit));
    }

    private bool ProfitHasAmount(double profit)
    {
        return profit > 0 ? true : false;
    }

	/// <summary>
	/// RefreshUI runs first so the purchase sees current state; buyAnother reports whether a level
	/// was bought, and only then do bots, labels and coin rewards change.
	/// </summary>
	private void buyBusiness()
	{        
        RefreshUI();

		bool another = gameController.buyAnother(myIndex);

        if(another) 
        {
            if(gameController.gameState.tutorialStep == GameController.TutorialStep.Upgrade_Mine && myIndex == 0)
            {
                gameController.NextTutorial(false);
            }

            // Level 1 means the shaft was just opened, so the Odee's business index grows and the
            // build effect plays.
            if(gameController.GetMineBaseAmount(myIndex) == 1)
            {
                odeeController.IncreseIndexOfBusiness();
                ShowBuildBuzz();
            }
            
            if(_planetController.CurrentPlanet.businessConfig[myIndex].bonusLevel != Business.BonusLevel.Ten 
               && minersCount < gameController.GetMinersCount(myIndex))
            {
                // The list count includes the template, and one is added because CreateDrillBots
                // starts at 1. Example: 6 miners with 4 bots gives c=2 and CreateDrillBots(3),
                // which makes 2 clones; with c=0 it makes none. minersCount is not refreshed here,
                // so later purchases keep entering this branch.
                int c = gameController.GetMinersCount(myIndex) - drillBottList.Count;
                StartCoroutine(CreateDrillBots(c+1, m_WaitTimeForDrillBot));

                // Only a shaft with a boss drives its bots; without one they wait for taps.
                if (BusinessIsAutomaticOrBoosted())
                {
                    UpdateDrillBotsBoosters();
                }
            }
            
            RefreshUINewAmount();
            RefreshUI();
            
            // Pays the coin reward stored for this purchase, then UpdateMineCoin stores the reward
            // for the next one.
            gameController.UpdateCoin(_planetController.CurrentPlanet.businessConfig[myIndex].coin, true);

            UpdateMineCoin();
        }
        
        // Buying on shaft index 5 while the quick rocket flag is set clears the flag and
        // recomputes the rocket's arrival.
        if(myIndex == 5 && gameController.gameState.isQuickRocket)
        {
             gameController.gameState.isQuickRocket = false;
             gameController.UpdateRocketComingTime();

        }

        // Separately from the step advance above, the Upgrade_Mine step also advances once shaft 0
        // reaches level 10.
        if(gameController.gameState.tutorialStep == GameController.TutorialStep.Upgrade_Mine && myIndex == 0 && gameController.GetMineBaseAmount(0) >= 10)
        {
            gameController.NextTutorial(false);
        }
    }

    /// <summary>
    /// The buzz hides after five seconds.
    /// </summary>
    public void ShowBuildBuzz()
    {
        toonBuzz.SetActive(true);
        AudioManager.instance.PlaySound("Droid_Fizzle_01");
        StartCoroutine(HideBuildBuzz());
    }

    private IEnumerator HideBuildBuzz()
    {
        yield return new WaitForSeconds(5);
        toonBuzz.SetActive(false);
    }

	/// <summary>
	/// Chooses one of three views from the special mine fields. A plain mine, or a special mine
	/// already unlocked whose time has run out, gets the locked view, except shaft 0, which starts
	/// unlocked; only this branch sets wasReset. A special mine not yet started shows the offer. A
	/// started countdown shows the timer and, once per instance, catches up on time spent away.
	/// Example: 3600 s left stamped 1000 s ago leaves 2600 s.
	/// </summary>
	public void Reset()
    {
         Business business = _planetController.CurrentPlanet.businessConfig[myIndex];
        //check if mine has special field.
        if (!business.specialMine || (business.specialMine && business.specialMineUnlocked && business.specialMine && business.specialMineUnlockTimeLeft <= 0f))
        {
            wasReset = true;
            buttonWasDisabled = false;
            glintActive = false;

            wasLocked = true;
            locked.SetActive(true);
            unlocked.SetActive(false);
            specialMine.SetActive(false);
            timerContainer.SetActive(false);
            //reset shaft 1 to unlock.
            if(myIndex == 0)
            {
                wasLocked = false;
                locked.SetActive(false);
                unlocked.SetActive(true);
            }
        } 
        else if (!business.specialMineUnlocked && business.specialMineUnlockTimeLeft > 0f)
        {
            timerContainer.SetActive(false);
            specialMine.SetActive(true);
            locked.SetActive(false);
            unlocked.SetActive(false);
        }
        else
        {   
            if(!isFirstTime)
            {
                isFirstTime = true;
                // Subtracts the seconds since the stamp written by TimeLeftCounter or the special
                // mine button, then reschedules the unlock notification for what remains.
                _planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockTimeLeft -=  GameController.UnixTimeNow() - business.unlockStartTime;
                gameController.platformUtils.SetUnlockNotif(_planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockTimeLeft, false);
                StartCoroutine(TimeLeftCounter());
            }
            timerContainer.SetActive(true);
            specialMine.SetActive(false);
            locked.SetActive(false);
            unlocked.SetActive(false);
        }
        
    }

	/// <summary>
	/// Draws the level label and progress bar. The bar shows levels gained inside the current band
	/// times fillerBarMultiplyer. At 100 a band is finished: if the level passed the band's top,
	/// SetBonusLevel moves to the new band and draws the leftover; otherwise the bar empties and
	/// the band advances. Example: level 10 gives 100, 10 is not above 10, so the bar empties and
	/// the band becomes 10 to 25 at 6.67 per level.
	/// </summary>
	public void RefreshUINewAmount()
	{
        if(gameController == null)
        {
            gameController = Singleton<GameController>.Instance;
        }
        

		int amount = gameController.GetMineBaseAmount(myIndex);
       
        if (amount >= 800)
        {
            fillerBarAmount = 100;
            currentMineLabel.text = "Mine " + (myIndex+1);
            currentAmtLabel.text = "Level 800";
            amountBar.SetFillerSizeAsPercentage(100, false);
            isMaxLevel = true;
            SetMineMaxLevelPanelEnable(true);
        }
        else if(amount > 0)
        {        
            // Levels 1 to 799 use this short label; level 800 takes the branch above with the
            // max-level panel.
            currentAmtLabel.text = "Mine " + (myIndex+1) + " L" + amount;    
            if (wasLocked)
            {
                wasLocked = false;
                locked.SetActive(false);
                unlocked.SetActive(true);
                justUnlocked = true;
            }

            counter = amount - previousIndex;
            if (currentUnlockIndex >= 0)
            {  
                float fillerAmount;

                // Up to level 10 the first band starts at 0, so the level itself is the count.
                // Example: level 7 gives 70.
                if(amount <= 10)
                {
                    fillerAmount = amount * fillerBarMultiplyer;
                }
                else
                {
                    fillerAmount = counter * fillerBarMultiplyer;
                }

                fillerBarAmount = fillerAmount;
                amountBar.SetFillerSizeAsPercentage(fillerAmount, false);
                
                if (fillerAmount >= 100)
                {
                    fillerBarAmount = 0;
                    // A multi-level purchase can jump past the band. Example: from level 8
                    // straight to 30, counter is 30 and the fill 300; 30 is above 10, so the band
                    // becomes 25 to 50 at 4 per level and the bar shows 5 times 4, which is 20.
                    if(counter + previousIndex > currentUnlockIndex)
                    {
                        //smooth transition.
                        SetBonusLevel(amount);
                        counter = amount - previousIndex;
                        fillerAmount = counter * fillerBarMultiplyer;

                        fillerBarAmount = fillerAmount;
                        amountBar.SetFillerSizeAsPercentage( fillerAmount, false);
                    }
                    else
                    {
                        counter = 0;
                        fillerAmount = 0;
                        amountBar.SetFillerSizeAsPercentage( 0, false);
                    }
                    
                    // OnComplete on the bar runs in either case, then the band is set again for
                    // the current level.
                    amountBar.OnComplete();
                    amountBar.SetFillerSizeAsPercentage( fillerAmount, false);
                    SetBonusLevel(amount);
                }

                amountBar.SetFillerSizeAsPercentage( fillerAmount, false);
            }

            if(_planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit > 0)
            {
                profitPerShaftLabel.text = NumberUtils.GetNumberString(_planetController.CurrentPlanet.businessConfig[myIndex].shaftProfit, false, false, 1000000);  
            }
        }
    }

    /// <summary>
    /// Sets the band for a level: 10 to 25, 25 to 50, 50 to 100, 100 to 200, 200 to 400 and 400 to
    /// 800. Each multiplier is 100 divided by the band width, so a full band fills the bar: 100/15
    /// is 6.67 and 100/400 is 0.25. Below 10 only the top is reset; the bottom and the multiplier
    /// keep their values.
    /// </summary>
    void SetBonusLevel(int currentLevel)
    {
        if (currentLevel < 10)
        {
            currentUnlockIndex = 10;
        }
        if (currentLevel >= 10 && currentLevel < 25)
        {
            currentUnlockIndex = 25;
            previousIndex = 10;
            fillerBarMultiplyer = 6.66666666666666f;
        }
        if (currentLevel >= 25 && currentLevel < 50)
        {
            currentUnlockIndex = 50;
            previousIndex = 25;
            fillerBarMultiplyer = 4f;
        }
        if (currentLevel >= 50 && currentLevel < 100)
        {
            currentUnlockIndex = 100;
            fillerBarMultiplyer = 2f;
            previousIndex = 50;
        }
        if (currentLevel >= 100 && currentLevel < 200)
        {
            currentUnlockIndex = 200;
            previousIndex = 100;
            fillerBarMultiplyer = 1f;
        }
        if (currentLevel >= 200 && currentLevel < 400)
        {
            currentUnlockIndex = 400;
            previousIndex = 200;
            fillerBarMultiplyer = 0.5f;
        }
        if (currentLevel >= 400 && currentLevel <= 800)
        {
            currentUnlockIndex = 800;
            previousIndex = 400;
            fillerBarMultiplyer = 0.25f;
        }
    }

    /// <summary>
    /// Reapplies the band for the current level, then redraws the last stored percentage rather
    /// than computing a new one.
    /// </summary>
    public void ResetFillerAmount()
    {
        SetBonusLevel(gameController.GetMineBaseAmount(myIndex));
        amountBar.SetFillerSizeAsPercentage(fillerBarAmount, false);
    }

	/// <summary>
	/// Refreshes labels and buttons from the current cost and cash. A locked shaft shows its
	/// first-level cost; an unlocked one shows the cost and quantity from totalCost. A special mine
	/// that is not yet unlocked always ends on the offer view, whatever the branches above set.
	/// </summary>
	public void RefreshUI()
	{
        // Keeps an already opened hire popup in step with cash while the shaft still has no boss.
        if(!BusinessIsAutomaticOrBoosted() && shafManagerIsSet)
        {
            Facade.I.Popups.UpdateHireManagerPopup(myIndex, _planetController.CurrentPlanet.businessConfig[myIndex].shaftManagerCost, BusinessIsAutomaticOrBoosted(), ManagerIsAffordToBuy(), _planetController.CurrentPlanet.businessConfig[myIndex].booster, null);
        }

        if(gameController == null)
        {
            gameController = Singleton<GameController>.Instance;
        }
        // An index outside businessConfig logs and returns before any lookup below.
        if(myIndex < 0 || myIndex >= _planetController.CurrentPlanet.businessConfig.Length)
        {
            UnityEngine.Debug.LogError("RefreshUI Exception - No Index" + myIndex);
            return;
        }

        int amount = gameController.GetMineBaseAmount(myIndex);
        double[] t = totalCost();
        double cost = t[0];

        int num = (int)t[1]; 

        if (amount == 0)
        {
            //check not total cost, check for next cost
            nameLabel.text = "UNLOCK SHAFT #" + (myIndex+1);
            double next = _planetController.CurrentPlanet.businessConfig[myIndex].costPerCycle;
            buyTextLocked.text = NumberUtils.GetNumberString(next, false, false, 1000000);
            specialMineCostText.text = NumberUtils.GetNumberString(_planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockCost, false, false, 1000000);

            // Shafts open in order: the unlock panel is live only when its cost is covered and
            // this is the next shaft. Example: with 3 shafts unlocked, only index 3 qualifies.
            if(next <= gameController.gameState.totalCash && (myIndex - gameController.GetUnlockedShaftCount()) == 0)
            {
                SetLockPanelEnable(true);
            }
            else
            {
                SetLockPanelEnable(false); 
            }

            //special mine button
            if(specialMine)
            {
                // Same order rule as above, but the cash must exceed the cost, not just match it.
                if(_planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockCost < gameController.gameState.totalCash && (myIndex - gameController.GetUnlockedShaftCount()) == 0)
                {
                    specialMineButton.interactable = true;
                    specialMineMoneyBagImage.sprite = moneyBagSprites[0];   
                    Color cashColor = new Color(193f / 255f, 1f, 119f / 255f, 1f);                                      
                    specialMineCostText.color = cashColor;
                }
                else
                {
                    specialMineButton.interactable = false;
                    specialMineMoneyBagImage.sprite = moneyBagSprites[1];
                    Color cashColor = new Color(183f / 255f, 183f / 255f, 183f / 255f, 1f);   // B7B7B7     
                    specialMineCostText.color = cashColor;
                }
            }
        }
        else
        {
            if (locked.activeSelf) // player may have bought a special mine at level 1
            {
                locked.SetActive(false);
                unlocked.SetActive(true);
            }

            // The button is touched only when affordability flips or the shaft was just unlocked;
            // the open mine popup is refreshed at the same moment.
            if (cost > gameController.gameState.totalCash)
            {
                if (!buttonWasDisabled || justUnlocked)
                {
                    if(showMinePopup)
                    {
                        UpdateMineShaftPopup();
                    }
                    
                    justUnlocked = false;
                    buttonWasDisabled = true;            
                    buyBtn.interactable = false;
                    buyAmtText.gameObject.SetActive(false);
                }
                
            }
            else
            {
                if (buttonWasDisabled || justUnlocked)
                {
                    if(showMinePopup)
                    {
                        UpdateMineShaftPopup();
                    }

                    justUnlocked = false;
                    buttonWasDisabled = false;
                    buyBtn.interactable = true;
                    buyAmtText.gameObject.SetActive(true);

                    // The Upgrade_Mine tutorial step advances when shaft 0's upgrade becomes
                    // affordable.
                    if(gameController.gameState.tutorialStep == GameController.TutorialStep.Upgrade_Mine && myIndex == 0)
                    {
                        gameController.NextTutorial(false);
                    }
                }
            }

            buyAmtText.text = "x" + num; 

            // A cost of double.MaxValue shows as maxed; otherwise the number and its suffix are
            // formatted into separate labels.
            if(cost >= double.MaxValue)
            {
                buyText.text = "Maxed!";
                buySuffixText.text = string.Empty;
            }
            else
            {
                specialMineCostText.text = NumberUtils.GetNumberString(cost, false, true, 1000);
                buyTextLocked.text = NumberUtils.GetNumberString(cost, false, true, 1000);
                buyText.text = NumberUtils.GetNumberString(cost, false, true, 1000);
                buySuffixText.text = NumberUtils.GetNumberString(cost, true, false, 1000);
            }

            profitLabel.text = UpdateProfitLabel();
            // At level 800 the button stays off whatever the cash.
            if(gameController.GetMineBaseAmount(myIndex) >= 800)
            {
                buyBtn.interactable = false;
                buyAmtText.gameObject.SetActive(false);
            }    
        }

        if(_planetController.CurrentPlanet.businessConfig[myIndex].specialMine && !_planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlocked)
        {
            locked.SetActive(false);
            unlocked.SetActive(false);
            specialMine.SetActive(true);
        }
    }

    public string UpdateProfitLabel()
    {
        return NumberUtils.GetNumberString(gameController.GetMineCapacityForNext(myIndex, 1), false, false, 1000000);        
    }

    /// <summary>
    /// Adds a raycaster, which brings its required Canvas, then after a short wait puts that canvas
    /// on the Tutorial sorting layer so the activate button sits above the overlay. The field lets
    /// ChangeActivateBossButtonLayer remove it later.
    /// </summary>
    private IEnumerator SetLayer()
    {
        graphicRaycaster = activateBossButton.gameObject.AddComponent<GraphicRaycaster>();
        yield return new WaitForSeconds(0.01f);

        Canvas _canvas = graphicRaycaster.GetComponent<Canvas>();
        _canvas.overrideSorting = true;
        _canvas.sortingLayerName = "Tutorial";
    }

    /// <summary>
    /// Sweeps the glint to x 250 over half a second, then after one second snaps it back to -250
    /// and starts a new run of itself. It has no exit of its own; disabling or destroying the
    /// GameObject stops its coroutines.
    /// </summary>
    private System.Collections.IEnumerator MoveGlint()
    {
        Vector3 newPos = new Vector3(-250, glint.transform.localPosition.y, glint.transform.localPosition.z);
        glint.transform.DOLocalMoveX(250, 0.5f);
        yield return new WaitForSeconds(1);
        glint.transform.localPosition = newPos;
		this.StartCoroutine(MoveGlint());
    }

    /// <summary>
    /// Switches the unlock button, glint and cost colour between affordable and not: green with the
    /// first money bag sprite when true, grey with the second when false.
    /// </summary>
    private void SetLockPanelEnable(bool enable)
    {   
        buyBtn2.interactable = enable;
        glintContainer.SetActive(enable);
         if(enable)
        {
            if(!glintActive)
            {
                glintActive = true;
                StartCoroutine(MoveGlint());
            }
            moneyBagImage.sprite = moneyBagSprites[0];  
            Color cashColor = new Color(193f / 255f, 1f, 119f / 255f, 1f);                                      
            buyTextLocked.color = cashColor;
        }
        else
        {
            glintActive = false;
            moneyBagImage.sprite = moneyBagSprites[1];
            Color cashColor = new Color(183f / 255f, 183f / 255f, 183f / 255f, 1f);   // B7B7B7     
            buyTextLocked.color = cashColor;
        }
    }

    private void UpdateUpgradeButton()
    {
        if(gameController.GetMineBaseAmount(myIndex) >= 800)
        {
            affordToUpgrade = false;
        }
    }

    /// <summary>
    /// Works out how many levels the next purchase buys and what they cost, returned as [cost,
    /// count] with the count stored as a double. Multiplier 0 is max mode: it buys numCanAfford
    /// levels, or one when that is zero; any other multiplier buys that many. At level 800 the
    /// count becomes 0 while the cost is still computed.
    /// </summary>
    private double[] totalCost()
    {
        double[] arr = new double[2];
        int num = 1;
        double cost = 0;
       
        if (gameController.gameState.amountMultiplier == 0)
        {
            int maxNum = _planetController.CurrentPlanet.businessConfig[myIndex].numCanAfford;

            if (maxNum == 0)
			{
            	maxNum = 1;
                cost = gameController.getCostForNext(myIndex, 1);
                num = maxNum;
			}
            else
			{
                num = maxNum;
                cost = gameController.getCostForNext(myIndex, maxNum);
			}
        }
        else
        {
            num = gameController.gameState.amountMultiplier;
            cost = gameController.getCostForNext(myIndex, num);
        }

        if(gameController.GetMineBaseAmount(myIndex) >= 800)
        {
            num = 0;
        }

        arr[0] = cost;
        arr[1] = num;

        return arr;
    }

    /// <summary>
    /// Each of these calls totalCost again, so cost and count are computed separately.
    /// </summary>
    private double GetMineUpgradeCost()
    {
        double[] val = totalCost();
        return val[0];
    }

    private int GetMineUpgradeAmount()
    {
        double[] val = totalCost();
        return (int)val[1];
    }

    /// <summary>
    /// Marks the popup open so RefreshUI keeps it updated, and the popup's OK result clears that
    /// mark. The popup's Upgrade result buys and refreshes it in place. The popup is refreshed once
    /// more a tenth of a second after it opens.
    /// </summary>
    private IEnumerator OnShaftButtonClicked()
	{
        showMinePopup = true;

        int amountMultiplyer = gameController.GetAmountMultiplier();      
        double mineUpgradeCost;
        int mineUpgradeAmount;
        
        if(amountMultiplyer != 0)
        {
            mineUpgradeCost = gameController.getCostForNext(myIndex, amountMultiplyer);
            mineUpgradeAmount = amountMultiplyer;
        }
        else
        {
            mineUpgradeCost = GetMineUpgradeCost();
            mineUpgradeAmount = GetMineUpgradeAmount();
        }

        // Except in single-buy mode, the coin reward is recomputed for the quantity the popup
        // shows.
        if(amountMultiplyer != 1)
        {
             UpdateMineCoin();
        }
        
        UpdateUpgradeButton();

		Facade.I.Popups.ShowMineInfoPopup(myIndex, fillerBarAmount, currentAmtLabel.text, 
        gameController.GetBonusCoinUpgrade(gameController.GetMineBaseAmount(myIndex), mineUpgradeAmount), NumberUtils.GetNumberString(mineUpgradeCost, false, true, 1000), buySuffixText.text,  
        mineUpgradeAmount, ExtractionPerSec(myIndex), ExtractionPerSecUpgrade(myIndex), 
        gameController.GetMinersCount(myIndex), MinersCountUpgrade(myIndex), 
        Math.Round(gameController.GetMinersWalkSpeedForNext(myIndex, 1), 2), Math.Round(gameController.GetMinersWalkSpeedUpgrade(myIndex, mineUpgradeAmount), 2), 
        Math.Round(gameController.GetMineCapacityForNext(myIndex, 1),2), Math.Round(gameController.GetMineCapacityUpgrade(myIndex, mineUpgradeAmount),2),
        MinerExtractionPerSec(myIndex), MinerExtractionPerSecUpgrade(myIndex),
        buyBtn.interactable, isMaxLevel, delegate(MineInfoPopup.Result result) 
        {
            switch(result)
            {
            case MineInfoPopup.Result.OkButton:
                showMinePopup = false;
            break;
            case MineInfoPopup.Result.UpgradeButton:
                buyBusiness();
                UpdateUpgradeButton();
                UpdateMineShaftPopup();
                break;
            }         
        });
    
        yield return new WaitForSeconds(0.1f); 
        UpdateMineShaftPopup();
	}

    
    /// <summary>
    /// Recomputes the quantity and cost by the same rule as OnShaftButtonClicked and pushes the
    /// full stat set into the open popup.
    /// </summary>
    private void UpdateMineShaftPopup()
    {
        double cost;
        int num;
        
        int amountMultiplyer = gameController.GetAmountMultiplier();

        if(amountMultiplyer != 0)
        {
            cost = gameController.getCostForNext(myIndex, amountMultiplyer);
            num = amountMultiplyer;
        }
        else
        {
            cost = GetMineUpgradeCost();
            num = GetMineUpgradeAmount();
        }
       
         Facade.I.Popups.UpdateMineInfoPopup(myIndex, fillerBarAmount, currentAmtLabel.text, 
        gameController.GetBonusCoinUpgrade(gameController.GetMineBaseAmount(myIndex), num), NumberUtils.GetNumberString(cost, false, true, 1000), buySuffixText.text,  
        num, ExtractionPerSec(myIndex), ExtractionPerSecUpgrade(myIndex), 
        gameController.GetMinersCount(myIndex), MinersCountUpgrade(myIndex), 
        Math.Round(gameController.GetMinersWalkSpeedForNext(myIndex, 1), 2), Math.Round(gameController.GetMinersWalkSpeedUpgrade(myIndex, num), 2), 
        Math.Round(gameController.GetMineCapacityForNext(myIndex, 1),2), Math.Round(gameController.GetMineCapacityUpgrade(myIndex, num),2),
        MinerExtractionPerSec(myIndex), MinerExtractionPerSecUpgrade(myIndex),
        buyBtn.interactable, isMaxLevel);
    }

    /// <summary>
    /// Stores the coin bonus for buying the pending quantity at the current level; buyBusiness pays
    /// this stored value.
    /// </summary>
    private void UpdateMineCoin()
    {
        _planetController.CurrentPlanet.businessConfig[myIndex].coin = gameController.GetBonusCoinUpgrade(gameController.GetMineBaseAmount(myIndex), GetMineUpgradeAmount());
    }

    private int MinersCountUpgrade(int id)
    {
        return gameController.GetMinersCountUpgrade(gameController.GetMineBaseAmount(myIndex), GetMineUpgradeAmount());
    }

    private double ExtractionPerSec(int id)
    {
        return Math.Round(gameController.GetBoostedExtractionPerSec(id, 1), 2);
    }

    /// <summary>
    /// Same quantity rule as totalCost: max mode takes numCanAfford, falling back to 1, and
    /// otherwise the fixed multiplier applies. Unlike totalCost, it ignores the level 800 cap.
    /// </summary>
    private double ExtractionPerSecUpgrade(int id)
    {
        int num = 1;
       
        if(gameController.gameState.amountMultiplier == 0)
        {
            int maxNum = _planetController.CurrentPlanet.businessConfig[id].numCanAfford;
            
            if(maxNum != 0)
            {
                num = maxNum;
            }
        }
        else
        {
            num = gameController.gameState.amountMultiplier;
        }

        return Math.Round(gameController.GetExtractionPerSecUpgrade(id, num), 2);
    }

    private string DrillBotCapacity(int id)
    {
        return _planetController.CurrentPlanet.businessConfig[id].capacity.ToString();
    }

    private double MinerExtractionPerSec(int id)
    {
       return Math.Round(gameController.GetExtractionPerSecOfMiner(id, 1), 2);
    }

    /// <summary>
    /// Uses the same quantity rule as ExtractionPerSecUpgrade, applied to the per-miner figure.
    /// </summary>
    private double MinerExtractionPerSecUpgrade(int id)
    {
        int num = 1;
       
        if(gameController.gameState.amountMultiplier == 0)
        {
            int maxNum = _planetController.CurrentPlanet.businessConfig[id].numCanAfford;
            
            if(maxNum != 0)
            {
                num = maxNum;
            }
        }
        else
        {
            num = gameController.gameState.amountMultiplier;
        }

        return Math.Round(gameController.GetExtractionPerSecOfMinerUpgrade(id, num), 2);
    }

    /// <summary>
    /// Ignored while the shaft is locked.
    /// </summary>
    private void OnShaftClick()
    {
        if(unlocked.activeInHierarchy)
        {
            StartCoroutine(OnShaftButtonClicked());
        }       
    }

    /// <summary>
    /// Starts a 120 second boost, written both to the field that Update counts down and to the
    /// config's boosterTime. Example: clicked at Unix time 1000, the boost ends at 1120. The test
    /// below is always true here, since the end time is in the future.
    /// </summary>
    private void OnActivateBossClicked()
    {
        activateTimer.gameObject.SetActive(true);
        activateBossButton.gameObject.SetActive(false);
        
        SendActivateBossEvent();
        
        activateBossTime = GameController.UnixTimeNow() + 120;
        _planetController.CurrentPlanet.businessConfig[myIndex].boosterTime = GameController.UnixTimeNow() + 120;

        bossGlow.SetActive(true);
        RefreshUI();

        bool shaftBoostActive = activateBossTime > 0;
        StartCoroutine(ActivateBoosterOnAllDrillBots(_planetController.CurrentPlanet.businessConfig[myIndex].booster, shaftBoostActive, m_WaitTimeForDrillBot));

        ChangeActivateBossButtonLayer(false);

        if(gameController.gameState.tutorialStep == GameController.TutorialStep.Get_Boss && myIndex == 0)
        {
            gameController.NextTutorial(false);
        }        
    }

    /// <summary>
    /// Sends an analytics event and opens the hire popup. Each buy choice starts BuyBot, which sets
    /// automatic before its first wait, so after an affordable hire the flag check at the end sees
    /// a boss. While the shaft still has no boss, as after a cancel or an unaffordable first hire,
    /// it sets shafManagerIsSet.
    /// </summary>
    public void OnGetBossClicked()
    {
        bossTutorial.SetActive(false);
        gameController.platformUtils.SendEvent("Show Boss Popup", "mine", myIndex+"");
               
        Facade.I.Popups.ShowHireManagerPopup(myIndex, _planetController.CurrentPlanet.businessConfig[myIndex].shaftManagerCost, BusinessIsAutomaticOrBoosted(), ManagerIsAffordToBuy(), _planetController.CurrentPlanet.businessConfig[myIndex].booster, delegate(HireManagerPopup.Result result) 
        {
            switch(result)
            {
            case HireManagerPopup.Result.Buy1:
                gameController.platformUtils.SendEvent("Boss 1", "mine", myIndex+"");
                StartCoroutine(BuyBot(1, m_WaitTimeForDrillBot));
                break;
            case HireManagerPopup.Result.Buy2:
                gameController.platformUtils.SendEvent("Boss 2", "mine", myIndex+"");
                StartCoroutine(BuyBot(2, m_WaitTimeForDrillBot));
                break;
            case HireManagerPopup.Result.Buy3:
                gameController.platformUtils.SendEvent("Boss 3", "mine", myIndex+"");
                StartCoroutine(BuyBot(3, m_WaitTimeForDrillBot));
                RefreshUI();
                break;
            case HireManagerPopup.Result.Cancel:
                if(gameController.gameState.tutorialStep == GameController.TutorialStep.Get_Boss && myIndex == 0)
                {
                    ShowBossTutorial(true);
                }
                break;
            }

    		if(!_planetController.CurrentPlanet.businessConfig[myIndex].automatic)
            {
    			 shafManagerIsSet = true;
           }
        });
    }



    /// <summary>
    /// Only a completed ad, reported as true, shortens the countdown.
    /// </summary>
    private void OnWatchVideoButtonClicked()
    {
        gameController.platformUtils.PlayVideoAd(delegate(bool result) {    
            if(result)
            {
                DecreaseUnlockTimeWith30Min();
            }
        }, 
        "Mine Speedup");
    }

    /// <summary>
    /// Short on coins shows the shortfall. Otherwise a second affordability check pays, zeroes the
    /// countdown and calls SetUnlockNotif with zero, and the running TimeLeftCounter hides the
    /// timer on its next tick. Any remaining case opens the shop.
    /// </summary>
    private void OnBuySpecialMineWithCoinButtonClicked()
    {
        if(gameController.gameState.totalCoin < GetCoinCountToBuySpecialMine())
        {
            string coinCount =  (GetCoinCountToBuySpecialMine() - gameController.gameState.totalCoin).ToString();
            Facade.I.Popups.ShowOKPopup(coinCount);
        }
        else if(CheckAffordToUnloCkMineWithCoins())
        {
            gameController.platformUtils.SendEvent("Buy Special Mine", "mine", myIndex+"");
            gameController.UpdateCoin(-GetCoinCountToBuySpecialMine(), true);
            _planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockTimeLeft = 0;
            gameController.platformUtils.SetUnlockNotif(0, true);
        }
        else
        {
            gameController.ShowShopStorePopup(false);
        }
    }

    /// <summary>
    /// Remaining time as a percent of this shaft's full unlock time. Example: 1800 s left of 7200
    /// gives 25.
    /// </summary>
    private double GetSpecialmineUnlockTimeLeftPercentage()
    {
        return (100 * _planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockTimeLeft) / DiggerJConstants.Constants.specialMinesUnlockTime[myIndex];
    }

    /// <summary>
    /// The coin price scales with remaining time; Convert.ToInt32 rounds to the nearest integer,
    /// with ties going to even. Example: 400 coins at 25 percent gives 100. Prices of 10 or less
    /// become 10; above 20000 the button is hidden and 0 is returned. This getter also shows or
    /// hides the button.
    /// </summary>
    private int GetCoinCountToBuySpecialMine()
    {
        int specialMineCoinCount = Convert.ToInt32((_planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockCoinCount * GetSpecialmineUnlockTimeLeftPercentage()) / 100);
        
        if(specialMineCoinCount <= 10)
        {
            return 10;
        }
        else if(specialMineCoinCount > 20000)
        {
            SetBuySpecialMineWithCoinButtonVisible(false);
            return 0;
        }
        
        SetBuySpecialMineWithCoinButtonVisible(true);
        return specialMineCoinCount;
    }

    private bool CheckAffordToUnloCkMineWithCoins()
    {
        if(GetCoinCountToBuySpecialMine() <= gameController.gameState.totalCoin)
        {
            return true;
        }
        return false;
    }

    
    private void SetBuySpecialMineWithCoinButtonVisible(bool visible)
    {
        buySpecialMineWithCoinButton.gameObject.SetActive(visible);
    }

    private void SetMineMaxLevelPanelEnable(bool enable)
    {
        mineUpgradePanel.SetActive(!enable);
        mineMaxLevelPanel.SetActive(enable);
    }

    /// <summary>
    /// 1800 seconds is 30 minutes; the notification moves to match, or to zero once the time is
    /// used up.
    /// </summary>
    private void DecreaseUnlockTimeWith30Min()
    {
        _planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockTimeLeft -= 1800;
        
        if(_planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockTimeLeft <= 0)
        {
            gameController.platformUtils.SetUnlockNotif(0, true);
        }
        else
        {
            gameController.platformUtils.SetUnlockNotif(_planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockTimeLeft, false);
        }
    }

    /// <summary>
    /// Runs once per second by starting a new copy of itself after each wait, refreshing the coin
    /// price and button look each time, and stops once the time left reaches zero, hiding the
    /// timer.
    /// </summary>
    private IEnumerator TimeLeftCounter()
    {
        if(_planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockTimeLeft <= 0)
        {
            timerContainer.SetActive(false);
            yield break;
        }

        buySpecialMineWithCoinText.text = GetCoinCountToBuySpecialMine().ToString();

        if(CheckAffordToUnloCkMineWithCoins())
        {
            // The pressed sprite marks an affordable price and the disabled sprite an unaffordable
            // one; the button's own interactable state is left as is.
            buySpecialMineWithCoinButton.image.sprite = buySpecialMineWithCoinButton.spriteState.pressedSprite;
        }
        else
        {
            buySpecialMineWithCoinButton.image.sprite = buySpecialMineWithCoinButton.spriteState.disabledSprite;
        }

        // Time left is lowered here before formatting, so the label shows the value after this
        // tick.
        // The stamp is the time at which it holds, which the catch-up in Reset counts from.
        _planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockTimeLeft --;
        _planetController.CurrentPlanet.businessConfig[myIndex].unlockStartTime = GameController.UnixTimeNow();

        // At a day or more the label uses the other TimeFormat layout.
        if (_planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockTimeLeft >= DiggerJConstants.Constants.dayInSeconds)
        {
            timeLeftToUnlockText.text = NumberUtils.TimeFormat(_planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockTimeLeft, true, false);
        }
        else
        {
            timeLeftToUnlockText.text = NumberUtils.TimeFormat(_planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlockTimeLeft, false, false);
        }
        yield return new WaitForSeconds(1);
        StartCoroutine(TimeLeftCounter());
    }

    /// <summary>
    /// Looks up the PlanetController only when none is set, then caches collaborators before the
    /// other methods need them; the bar multiplier is set for the first band.
    /// </summary>
    private void Awake()
    {
        if(_planetController == null)
        {
            _planetController = FindObjectOfType<PlanetController>();
        }
        
        Init();

        fillerBarMultiplyer = 10f;

        shaftButtons.ForEach(delegate(Button button) {
            button.onClick.AddListener(OnShaftClick);
        });
        
        watchAdButton.onClick.AddListener(OnWatchVideoButtonClicked); 
        getBossButton.onClick.AddListener(OnGetBossClicked);
        activateBossButton.onClick.AddListener(OnActivateBossClicked);
        buySpecialMineWithCoinButton.onClick.AddListener(OnBuySpecialMineWithCoinButtonClicked);
    }

    /// <summary>
    /// Single-buy mode skips recomputing the coin reward before buying.
    /// </summary>
    private void OnBuyButtonClicked()
    {
        if (gameController.GetAmountMultiplier() != 1)
        {
            UpdateMineCoin();
        }
        buyBusiness();
    }

    /// <summary>
    /// Registers the cash handler with the Odee and wires the buy buttons; a long press fires the
    /// same purchase through LongPress's pressedEvent.
    /// </summary>
    void Start() 
    {
    	CheckProfits(); 
    	CollectCash();
    	
        buyBtn.onClick.AddListener(() => {		
            OnBuyButtonClicked();
        });

        buyBtn.GetComponent<LongPress>().pressedEvent += OnBuyButtonClicked;

		buyBtn2.onClick.AddListener(() => {
            OnBuyButtonClicked();
        });

        // Starting a special mine stamps the start time and marks it unlocked. Reset, still
        // running each frame for this shaft, then takes its countdown branch, where the catch-up
        // subtracts almost nothing.
        specialMineButton.onClick.AddListener(() => {
            specialMine.SetActive(false);
            locked.SetActive(false);
            timerContainer.SetActive(true);
            _planetController.CurrentPlanet.businessConfig[myIndex].unlockStartTime = GameController.UnixTimeNow();
            _planetController.CurrentPlanet.businessConfig[myIndex].specialMineUnlocked = true;
        });
	

		RectTransform curRect = this.transform.GetComponent<RectTransform>();
		Vector3 pos = curRect.anchoredPosition;
		originalY = pos.y;
        // Cached once here and charged by BuyBot.
        shaftManagerCost = _planetController.CurrentPlanet.businessConfig[myIndex].shaftManagerCost;
        
        minersCount = gameController.GetMinersCount(myIndex);
	}
    
    /// <summary>
    /// CheckBusinessLocked runs before the loaded check, so bots follow the view even while
    /// loading; the rest waits for GameController to finish loading.
    /// </summary>
    void Update()
    {
        CheckBusinessLocked();

        if(gameController == null)
        {
            gameController = Singleton<GameController>.Instance;
        }

        if(!gameController.loaded)
        {
            return;
        }

        if(!wasReset)
		{
            Reset();
        }

		if(activateBossTime > 0.0)
        {
            // Remaining boost seconds; at zero or below, the boss resets and the activate button
            // returns.
            double t = activateBossTime - GameController.UnixTimeNow();
			activateTimer.text = NumberUtils.TimeFormat(t,false, true);
            if(t <= 0)
            {
                resetBossTimer();
            }
        }
    }

    /// <summary>
    /// Applies only to shaft 0 while the tutorial is at or before BuyMaxMine2 in the enum's order;
    /// true adds the tutorial canvas, and false removes a raycaster added earlier.
    /// </summary>
    private void ChangeActivateBossButtonLayer(bool setlayer)
    {
        if(myIndex == 0 && (gameController.gameState.tutorialStep <= GameController.TutorialStep.BuyMaxMine2))
        {
            if(setlayer)
            {
                StartCoroutine(SetLayer());
            }
            else if (graphicRaycaster != null)
            {       
                Destroy(graphicRaycaster);
                Destroy(graphicRaycaster.GetComponent<Canvas>());
            }               
        }
    }

    /// <summary>
    /// Ends the boost in both places it is stored, shows the activate button, and turns the boost
    /// off on every bot with no wait between them.
    /// </summary>
    private void resetBossTimer()
    {
        activateBossTime = 0;
        _planetController.CurrentPlanet.businessConfig[myIndex].boosterTime = 0;   
        bossButtonImage.SetActive(false);
        activateTimer.gameObject.SetActive(false);
        bossGlow.SetActive(false);
        activateBossButton.gameObject.SetActive(true);
        StartCoroutine(ActivateBoosterOnAllDrillBots(_planetController.CurrentPlanet.businessConfig[myIndex].booster, false, 0)); 
        RefreshUI();   
    }

    /// <summary>
    /// Raises ActivateBossEvent only at the Get_Boss tutorial step and only when something is
    /// subscribed.
    /// </summary>
    private void SendActivateBossEvent()
    {
        if(gameController.gameState.tutorialStep == GameController.TutorialStep.Get_Boss)
        {
            if (ActivateBossEvent != null)
            {   
                ActivateBossEvent();
            }
        }
    }

    /// <summary>
    /// Raycaster added by SetLayer, kept so ChangeActivateBossButtonLayer can destroy it.
    /// </summary>
    GraphicRaycaster graphicRaycaster;
    private bool wasRunning;
    Stopwatch stopwatch = new Stopwatch();
}
