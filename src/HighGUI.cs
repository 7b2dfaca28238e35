/*
 * Drives the main heads-up display and routes the player's menu choices. Each frame, once
 * gameController.loaded is true, Update refreshes the cash, coin, idle-rate and boost texts from
 * gameController.gameState, and a DOTween tween eases the shown cash upward. Button clicks and
 * toolbox menu results open popups through Facade.I.Popups. Each popup's handler calls back into
 * GameController or PlanetController to spend cash, unlock or blow up planets, or change settings.
 * Init must run before the stats, blow-up and galaxy popups, because it finds the PlanetController
 * they use, and OpenTutorial with its coroutines steps the player through the tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PlayFab;

public class HighGUI : MonoBehaviour {
    public delegate void ConfirmDelegate();
    private string EVENT_NAME = "SUMMER OF LOVE";

    public GameController gameController;
    public MenuItemController menuItemController;
    /// <summary>
    /// Init fills this with every AudioSource in the scene at that moment.
    /// </summary>
    private AudioSource[] audioSource;

    public Text totalText;
    public Text totalTextSuffix;

    [SerializeField]
    private Text totalExtractionPerSecText;
    [SerializeField]
    private Text totalCashMultiplier;
    [SerializeField]
    private Text idleCashMultiplier;

    public Text diamondText;

    public GameObject mask;
    private GameObject popupOpen;
    public GameObject topUI;

    [SerializeField]
    private GameObject menuButton;

    [SerializeField]
    private GameObject menuButtonOpen;

    [SerializeField]
    private Button totalCashButton;
    [SerializeField]
    private Button idleCashButton;
    [SerializeField]
    private Button shopButton;
    [SerializeField]
    private Button boostButton;
    [SerializeField]
    private Button galaxyButton;
    [SerializeField]
    private GameObject underground;
    [SerializeField]
    private GameObject ground;
    [SerializeField]
    private GameObject sky;

    private PlanetController planetController;

    [SerializeField]
    private GameObject nextMineTutorial;
    [SerializeField]
    private GameObject nextMineIndicator;
    [SerializeField]
    private GameObject blowUpTutorial;

    [SerializeField]
    private GameObject toonSmoke;

    public bool showedPrivacy = false;
    public bool showingModalShop = false;
    public GameObject showingModalConfirm;

    private bool notificationClosedEarly = false;

    private bool tutorialUp = false;

    private IEnumerator tuteAnimation;

    private Vector3 tutorialPos = new Vector3(0, 0, 0);

    /// <summary>
    /// Starts true. ShowStatsPopup sets it false, and the popup's OK result sets it back to true,
    /// which ends the UpdateStatsPopup loop.
    /// </summary>
    private bool closeStatsPopup = true;
    private GameController.TutorialStep openStepAfterClose = GameController.TutorialStep.Done;
    private int boosterMultiplier = 1;
    /// <summary>
    /// The cash figure actually displayed. UpdateText moves it toward gameState.totalCash, so
    /// increases animate instead of jumping.
    /// </summary>
    private double tempCash;

    private static AlertPopup.AlertPopupHandler lp;
    private static AlertPopup.AlertPopupHandler lq;
    private static AlertPopup.AlertPopupHandler lr;

    /// <summary>
    /// The idle rate shown is the smaller of boosted idle extraction and launch pad transport. For
    /// example, with extraction at 120/s and transport at 80/s, it shows 80, because only what the
    /// pad can move counts. When the two are equal, the extraction value is used. The same value is
    /// passed on to GameController for the current planet. UpdateText calls this every frame.
    /// </summary>
    public void UpdateTotalExtractionPerSec() {
        double minTotalAllCash = 0;

        if (gameController.GetBoostedTotalIdleExtractionPerSec() > gameController.GetLaunchIdlePadTotalTransport())
            minTotalAllCash = gameController.GetLaunchIdlePadTotalTransport();
        else
            minTotalAllCash = gameController.GetBoostedTotalIdleExtractionPerSec();

        // Formats the value twice, with the same opposite flag pairs UpdateText uses for totalText
        // and totalTextSuffix, and joins the two parts.
        totalExtractionPerSecText.text = NumberUtils.GetNumberString(minTotalAllCash, false, true) + " "
            + NumberUtils.GetNumberString(minTotalAllCash, true, false) + " / Sec Idle";

        gameController.UpdateCurrentPlanetTotalExtracionPerSecond(minTotalAllCash);
    }

    /// <summary>
    /// Each of the three objects needs a SpriteRenderer, or GetComponent returns null and the
    /// assignment throws. this.sky is required because the parameter sky hides the field.
    /// </summary>
    public void ChangeUndergroundSprite(Sprite undergroundSprite, Sprite groundSprite, Sprite sky) {
        this.underground.GetComponent<SpriteRenderer>().sprite = undergroundSprite;
        this.ground.GetComponent<SpriteRenderer>().sprite = groundSprite;
        this.sky.GetComponent<SpriteRenderer>().sprite = sky;
    }

    public void DisableMenuButtonOpen() {
        menuButtonOpen.gameObject.SetActive(false);
    }

    /// <summary>
    /// menuButtonOpen stays active while the menu is up. Any navigation choice and Close set close,
    /// which turns menuButtonOpen off. The audio and sfx toggles leave it on, because the menu
    /// stays open for them. Blow Up, Buy Coins and Store send an analytics event before their popup
    /// opens.
    /// </summary>
    private void ShowToolboxMenu() {
        ShowBlowUpIndicator(false);
        menuButtonOpen.SetActive(true);

        Facade.I.Popups.ShowToolboxMenuPopup(gameController.gameState.audioOn, gameController.gameState.sfxOn,
            new ToolBoxMenuPopup.ToolBoxMenuHandler((result) => {
                bool close = false;
                switch (result) {
                    case ToolBoxMenuPopup.Result.YourStates: {
                            close = true;
                            OpenStats();
                            break;
                        }
                    case ToolBoxMenuPopup.Result.BlowUp: {
                            gameController.platformUtils.SendEvent("Blow Up Opened", null, null);
                            close = true;
                            ShowBlowUpPopup();
                            break;
                        }
                    case ToolBoxMenuPopup.Result.Help: {
                            close = true;
                            ShowHelp();
                            break;
                        }

                    case ToolBoxMenuPopup.Result.GalaxyMap: {
                            close = true;
                            ShowGalaxyMapPopup();
                            break;
                        }
                    case ToolBoxMenuPopup.Result.TestPopup: {
                            close = true;
                            ShowTestPopup();
                            break;
                        }
                    case ToolBoxMenuPopup.Result.BuyCoins: {
                            gameController.platformUtils.SendEvent("Buy Coins Opened", null, null);
                            close = true;
                            ShowShopPopup();
                            break;
                        }
                    case ToolBoxMenuPopup.Result.Store: {
                            gameController.platformUtils.SendEvent("Boost Opened", null, null);
                            close = true;
                            // The boosts flag selects the boosts part of the shop. Buy Coins opens
                            // the shop with the default false.
                            ShowShopPopup(true);
                            break;
                        }


                    case ToolBoxMenuPopup.Result.Close: {
                            close = true;
                            break;
                        }
                    case ToolBoxMenuPopup.Result.AudioToggledOn: {
                            ToggleAudio(true);
                            break;
                        }
                    case ToolBoxMenuPopup.Result.AudioToggledOff: {
                            ToggleAudio(false);
                            break;
                        }
                    case ToolBoxMenuPopup.Result.sfxToggledOn: {
                            ToggleSFX(true);
                            break;
                        }
                    case ToolBoxMenuPopup.Result.sfxToggledOff: {
                            ToggleSFX(false);
                            break;
                        }
                }

                if (close) {
                    menuButtonOpen.SetActive(false);
                }
            }));
    }

    private void ShowHelp() {
        ShowBlowUpIndicator(false);
        // Substitutes "Not Connected" when platformUtils has no PlayFab id yet.
        string playfabID = gameController.platformUtils.PlayFabId;
        if (playfabID == null)
            playfabID = "Not Connected";
        Facade.I.Popups.ShowHelpPopup(GameController.VERSION, playfabID,
            new HelpPopup.HelpMenuHandler((result, couponTxt) => {
                switch (result) {

                    case HelpPopup.Result.Rate: {
                            gameController.platformUtils.AskForReviewNow();
                            break;
                        }
                    case HelpPopup.Result.Support: {
                            Application.OpenURL("http://support.studio.example/");
                            break;
                        }
                    // couponTxt is the text the player typed in the help popup, passed unchanged
                    // to UseCoupon.
                    case HelpPopup.Result.Coupon: {
                            Debug.Log("couponTxt" + couponTxt);
                            gameController.platformUtils.UseCoupon(couponTxt);
                            break;
                        }
                }
            }));
    }

    public void OpenStats() {
        StartCoroutine(ShowStatsPopup());
    }

    public void OpenLaunchPadPopup() {
        gameController.ShowLaunchPadPopupCo();
    }

    /// <summary>
    /// Only a true ad result grants the VideoBoost store item and shows the thank-you alert. A
    /// failed or skipped ad does nothing.
    /// </summary>
    public void BoostMine() {
        gameController.platformUtils.PlayVideoAd(new PlatformUtils.AdsResultHandler((result) => {
            if (result) {
                Debug.Log("Worked!");
                gameController.BuyBooster((int)State.StoreItem.VideoBoost);
                Facade.I.Popups.ShowAlertPopup("Easy money for geniuses like us.", new AlertPopup.AlertPopupHandler((result3) => { }), "WAY TO GO!", null, 2);
            }
        }), "Boost Mine Main");
    }

    /// <summary>
    /// The smoke appears 5 seconds after the blow-up, together with the explosion sound.
    /// HideBlowUpSmoke then removes it 5 seconds later, so it is visible from 5 to 10 seconds after
    /// the blow-up.
    /// </summary>
    IEnumerator ShowBlowUpSmoke() {
        yield return new WaitForSeconds(5f);
        toonSmoke.SetActive(true);
        AudioManager.instance.PlaySound("Exp_Droid_01");
        StartCoroutine(HideBlowUpSmoke());
    }

    IEnumerator HideBlowUpSmoke() {
        yield return new WaitForSeconds(5f);
        toonSmoke.SetActive(false);
    }
    
    /// <summary>
    /// The popup first gets a snapshot of the mine extractions, the total rates, the planet name
    /// and the blow-up level. One second later UpdateStatsPopup starts refreshing only the mine
    /// extractions.
    /// </summary>
    IEnumerator ShowStatsPopup() {
        closeStatsPopup = false;
        Facade.I.Popups.ShowStatsPopup(gameController.GetUnlockedMinesExtractions(), gameController.GetTotalExtractionPerSec(),
            gameController.GetLaunchPadTotalTransport(), planetController.GetCurrentPlanetName(gameController.CurrentPlanetId), 
            planetController.GetCurrentPlanetBlowUpLevel(gameController.CurrentPlanetId), new StatsPopup.StateHandler((result) => {
                switch (result) {
                    case StatsPopup.Result.OkButton: {
                            closeStatsPopup = true;
                            break;
                        }
                }
            }));
        yield return new WaitForSeconds(1f);
        StartCoroutine(UpdateStatsPopup());
    }

    IEnumerator UpdateStatsPopup() {
        // The flag is checked before each one-second wait, so one more update can still arrive
        // after OK was pressed during that wait.
        while (!closeStatsPopup) {
            yield return new WaitForSeconds(1f);
            Facade.I.Popups.UpdateStatsPopup(gameController.GetUnlockedMinesExtractions());
        }
    }

    /// <summary>
    /// Each array holds one entry per planet at the same index. canAfford is worked out against
    /// totalCash at the moment the popup opens. The handler reads a result of 0 or more as the
    /// index of the planet to blow up, and a negative result as a request for the galaxy map.
    /// </summary>
    private void ShowBlowUpPopup() {
        PlanetInfo.PlanetState[] planetStates = planetController.GetPlanetStates();
        Sprite[] planetSprites = planetController.GetPlanetSprites();
        string[] planetNames = planetController.GetPlanetNames();
        double[] planetTotalExtractions = planetController.GetPlanetsTotalExtractions();
        double[] planetBlowUpCosts = planetController.GetPlanetBlowUpCosts();
        int[] multiplierIndexBefore = planetController.GetPlanetIndexMultiplierBefore();
        int[] multiplierIndexAfter = planetController.GetPlanetIndexMultiplierAfter();
        bool[] blownUpAtMax = planetController.GetIfPlanetBlowedUpMax();
        bool[] canAfford = planetController.GetPlanetAffordToBlowUp(gameController.gameState.totalCash);
        Facade.I.Popups.ShowBlowUpPopup(planetStates, planetSprites, planetNames, planetTotalExtractions, planetBlowUpCosts, multiplierIndexBefore, multiplierIndexAfter, canAfford, blownUpAtMax,
            new BlowUpPopup.BlowUpHandler((result) => {
                if (result >= 0) {
                    gameController.platformUtils.SendEvent("Blow Up Success", "planet", "" + result);
                    planetController.BlowUpPlanet(result);
                    StartCoroutine(ShowBlowUpSmoke());
                }
                else {
                    ShowGalaxyMapPopup();
                }
            }));
    }

    public void ShowGalaxyMapPopup() {
        // Before the map opens, the current planet's stop time is set to now and its
        // ready-to-collect amount is cleared, so its idle earnings count from this moment.
        planetController.CurrentPlanet.stopTime = GameController.UnixTimeNow();
        planetController.CurrentPlanet.readyToCollect = 0;
        gameController.earnedWhileAway(0);

        PlanetInfo.PlanetState[] planetStates = planetController.GetPlanetStates();
        double[] planetTotalExtractions = planetController.GetPlanetsTotalExtractions();
        double[] planetStopTimes = planetController.GetPlanetStopTimes();
        double[] planetCostTexts = planetController.GetPlanetCostTexts();
        double[] planetEarnedSoFar = planetController.GetPlanetEarnedSoFar();
        double[] planetNeedToEarnTexts = planetController.GetPlanetNeedToEarnTexts();
        double[] readyToCollectCash = planetController.GetPlanetsReadyToCollectCash();
        string[] planetNames = planetController.GetPlanetNames();

        Facade.I.Popups.ShowGalaxyMapPopup(gameController.gameState.currentPlanetId, planetStates, planetTotalExtractions, planetStopTimes, planetCostTexts, planetEarnedSoFar, 
            planetNeedToEarnTexts, readyToCollectCash, planetNames, new GalaxyMapPopup.GalaxyMapHandler((result) => {
            // The planetStates snapshot taken when the map opened decides whether to charge. A
            // planet that is not Unlocked is unlocked, and its planetCostTexts entry is subtracted
            // from cash. It is then launched in every case.
            if (result >= 0) {
                if(planetStates[result] != PlanetInfo.PlanetState.Unlocked) {
                    gameController.platformUtils.SendEvent("Unlock Success", "planet", "" + result);
                    planetController.SetPlanetUnlocked(result);
                    gameController.UpdateCash(-planetCostTexts[result]);
                }
                    planetController.LaunchPlanetFromGalaxyPopup(result);
            }
            else {
                // A negative result pays out twice the cash waiting on all planets, for example
                // 5,000 waiting gives 10,000. Stop times are then reset so the same earnings are
                // not collected again.
                gameController.UpdateCash(2.0 * planetController.GetTotalCashToCollectFromAllPlanets(gameController.gameState.currentPlanetId));
                planetController.ResetPlanetStopTimes();
            }
        }));
    }

    private void ShowTestPopup() {
        double totalExtractionPerSec = gameController.GetBoostedTotalIdleExtractionPerSec();
        double totalTransport = gameController.GetLaunchIdlePadTotalTransport();
        // Opened only from the toolbox menu. ResetGame resets the menu items before calling
        // FullResetGame.
        Facade.I.Popups.ShowTestPopup(totalExtractionPerSec, totalTransport, new TestPopup.TestPopupHandler((result) => {
            switch (result) {
                case TestPopup.Result.AddCash: {
                        gameController.UpdateCashFromToolBoxMenu();
                        break;
                    }
                case TestPopup.Result.AddCoin: {
                        gameController.UpdateCoinFromToolBoxMenu();
                        break;
                    }
                case TestPopup.Result.ResetGame: {
                        menuItemController.ResetGame();
                        gameController.FullResetGame();
                        break;
                    }
            }
        }));
    }

    private void ShowShopPopup(bool boosts = false) {
        gameController.ShowShopStorePopup(boosts);
    }

    /// <summary>
    /// Only stores the flag in gameState; this method changes no audio itself.
    /// </summary>
    private void ToggleAudio(bool isOn) {
        gameController.gameState.audioOn = isOn;
    }

    private void ToggleSFX(bool isOn) {
        gameController.gameState.sfxOn = isOn;
    }

    void Awake() {
    }

    // Use this for initialization
    void Start() {
        // Listeners are added in Start, so each button gets them once for this component. Both
        // cash displays open the stats popup.
        shopButton.onClick.AddListener(() => {
            ShowShopPopup();
        });

        totalCashButton.onClick.AddListener(OpenStats);
        idleCashButton.onClick.AddListener(OpenStats);

        boostButton.onClick.AddListener(BoostMine);
    }

    public void Init() {
        // The fallback runs first, since UpdateTotalExtractionPerSec uses gameController.
        if (gameController == null)
            gameController = GetComponent<GameController>();

        // Searches the scene for a PlanetController. The stats, blow-up and galaxy popups all
        // depend on this reference.
        planetController = FindObjectOfType<PlanetController>();
        // Fills the idle-rate text right away, before Update first runs.
        UpdateTotalExtractionPerSec();

        audioSource = FindObjectsOfType<AudioSource>();
    }

    public void ShowPrivacyPopup() {

        // Terms and Privacy open their pages and take no other action. Only Agree records consent,
        // through AgreedPrivacy.
        Facade.I.Popups.ShowConfirmPrivacyPopup(new ConfirmPrivacyPopup.ConfirmPrivacyHandler((result) => 
        {
            switch (result)
            {
                case ConfirmPrivacyPopup.Result.Terms: {
                        OpenTerms();
                        break;
                    }

                case ConfirmPrivacyPopup.Result.Privacy: {
                        OpenPrivacy();
                        break;
                    }

                case ConfirmPrivacyPopup.Result.Agree: {
                        AgreedPrivacy();
                        break;
                    }
            }
        }));
    }

    /// <summary>
    /// Always reports false.
    /// </summary>
    public bool ShowingFullPopup() {
        return false;
    }

    public void ShowConfirmSmall(string title, string msg, ConfirmDelegate confirmYes, bool yesno) {
        // Returns at once while a confirm is held, so only one can be held at a time.
        if (showingModalConfirm != null)
            return;

        showingModalConfirm = popupOpen;
    }

    /// <summary>
    /// Sets the flag before asking platformUtils to save it.
    /// </summary>
    public void AgreedPrivacy() {
        showedPrivacy = true;
        gameController.platformUtils.SavePPI();
    }

    /// <summary>
    /// Toggles only the menu and boost buttons. The shop and galaxy buttons are left as they are.
    /// </summary>
    public void ShowAllButtons(bool show) {
        menuButton.SetActive(show);
        boostButton.gameObject.SetActive(show);
    }

    public void ShowGalaxyButton(bool show) {
        this.galaxyButton.gameObject.SetActive(show);
    }

    public bool CheckTutorial() {
        // if we are in the last step this game is done.
        return (gameController.gameState.tutorialStep == GameController.TutorialStep.Done);
    }

    /// <summary>
    /// Hides every tutorial overlay the tutorial steps can turn on. It reaches Businesses[0]
    /// directly, so at least one business must exist.
    /// </summary>
    public void ClearTutorials() {
        gameController.Businesses[0].ShowDrillerTutorial(false, 0);
        gameController.ShowWaitForRocketTutorial(false);
        gameController.Businesses[0].ShowBossTutorial(false);
        ShowNextMineTutorial(false);
        gameController.ShowLaunchPadUpgradeTutorial(false);
        gameController.ShowLaunchPadAlert(false);
    }

    public void ShowAlertPopup(string alert) {
        Facade.I.Popups.ShowAlertPopup(alert, new AlertPopup.AlertPopupHandler((result) => { })); 
    }

    public void ShowOKPopup(string alert) {
        Facade.I.Popups.ShowOKPopup(alert, new AlertPopup.AlertPopupHandler((result) => { }));
    }

    public void OpenTutorial() {
        // turn the main menu buttons off during the beginning of the tutorial
        Debug.Log("Open Tutorial " + gameController.gameState.tutorialStep);
        // This relies on the enum order of TutorialStep: every step declared before Next_Mine
        // hides the buttons.
        if (gameController.gameState.tutorialStep < GameController.TutorialStep.Next_Mine) {
            ShowAllButtons(false);
        }
        else {
            ShowAllButtons(true);
        }

        switch (gameController.gameState.tutorialStep) {
            case GameController.TutorialStep.Welcome: {
                    gameController.platformUtils.SendEvent("Tutorial 1 Welcome", null, null);
                    // The step advances only after the player dismisses this alert.
                    Facade.I.Popups.ShowAlertPopup("Let's get DIGGING and make our Galaxy GREAT!", new AlertPopup.AlertPopupHandler((result) => {
                        gameController.NextTutorial();
                    }));
                    break;
                }
            case GameController.TutorialStep.Digger_Bot: {
                    gameController.platformUtils.SendEvent("Tutorial 2 Driller", null, null);
                    // The second argument picks the driller tutorial phase: 0 here and 1 for
                    // Digger_Bot2.
                    gameController.Businesses[0].ShowDrillerTutorial(true, 0);
                    break;
                }
            case GameController.TutorialStep.Digger_Bot2: {
                    gameController.platformUtils.SendEvent("Tutorial 3 Driller", null, null);
                    gameController.Businesses[0].ShowDrillerTutorial(true, 1);
                    break;
                }
            case GameController.TutorialStep.Wait_For_Rocket: {
                    StartCoroutine(WaitForRocket());
                    break;
                }
            // No action here. For this stage, UpgradeMine turns the mine tutorial on right after
            // it calls NextTutorial.
            case GameController.TutorialStep.Upgrade_Mine: {
                    break;
                }
            case GameController.TutorialStep.Get_Boss: {
                    gameController.platformUtils.SendEvent("Tutorial 6 Boss", null, null);
                    gameController.Businesses[0].ShowMineTutorial(false);
                    gameController.Businesses[0].ShowBossTutorial(true);
                    break;
                }
            case GameController.TutorialStep.Next_Mine: {
                    gameController.platformUtils.SendEvent("Tutorial 7 Next Mine", null, null);

                    // start the new mine countdown
                    gameController.UpdateMineLocation();

                    StartCoroutine(PauseThenShowNextMine());

                    break;
                }
            case GameController.TutorialStep.Upgrade_Launchpad: {
                    gameController.platformUtils.SendEvent("Tutorial 8 Launchpad Upgrade", null, null);
                    ShowNextMineTutorial(false);
                    break;
                }
            case GameController.TutorialStep.Done: {
                    this.gameController.ShowLaunchPadUpgradeTutorial(false);
                    break;
                }
        }
    }

    /// <summary>
    /// Waits 0.1 seconds, then re-checks the step, so the arrow is set only if the tutorial is
    /// still on Next_Mine.
    /// </summary>
    IEnumerator PauseThenShowNextMine() {
        yield return new WaitForSeconds(0.1f);

        if (gameController.gameState.tutorialStep == GameController.TutorialStep.Next_Mine)
            gameController.gameState.arrowTutorial = TutorialController.Arrowtutorial.AnimateNextButton;
    }

    /// <summary>
    /// Shows the rocket hint for 15 seconds, hides it, and then starts UpgradeMine.
    /// </summary>
    IEnumerator WaitForRocket() {
        gameController.platformUtils.SendEvent("Tutorial 4 Rocket", null, null);

        gameController.ShowWaitForRocketTutorial(true);
        yield return new WaitForSeconds(15);
        gameController.ShowWaitForRocketTutorial(false);
        StartCoroutine(UpgradeMine());
    }

    /// <summary>
    /// Advances the step and reports it before the mine tutorial is shown.
    /// </summary>
    IEnumerator UpgradeMine() {
        gameController.NextTutorial();
        gameController.platformUtils.SendEvent("Tutorial 5 Upgrade", null, null);

        gameController.Businesses[0].ShowMineTutorial(true);
        yield return new WaitForSeconds(5);
    }

    public void ShowNextMineTutorial(bool show) {
        nextMineTutorial.SetActive(show);
    }

    /// <summary>
    /// A request to show when the indicator is already active returns without calling SetActive. A
    /// request to hide always goes through.
    /// </summary>
    public void ShowBlowUpIndicator(bool show) {
        if (show && blowUpTutorial.activeSelf)
            return;

        blowUpTutorial.SetActive(show);
    }

    public void ShowNextMineIndicator(bool show) {
        if (show && nextMineIndicator.activeSelf)
            return;

        nextMineIndicator.SetActive(show);
    }

    public void CloseTutorial() {
    }

    public void OpenMenu() {
        ShowToolboxMenu();
    }

    /// <summary>
    /// Application.Quit has no effect in the Unity editor, so there only the log appears.
    /// </summary>
    public void ExitGameBtn() {
        Application.Quit();
        Debug.Log("Exit");
    }

    void DoNothing() {

    }



    public void TrackFacebookToggle() {
        // Inverts the stored flag on each call, then refreshes its checkbox.
        gameController.gameState.trackFacebookOff = !gameController.gameState.trackFacebookOff;
        UpdateTrackFacebookCheck();
    }

    public void UpdateTrackFacebookCheck() {
    }

    public void StatsFacebook() {
        // goingToBackgroundForAd is set before OpenURL sends the app to an external page, and the
        // same pattern repeats in each link method below.
        gameController.platformUtils.goingToBackgroundForAd = true;

        Application.OpenURL("https://www.facebook.com/ExampleStudioGame");
    }

    public void SyncFacebook() {
    }

    public void StatsInstagram() {
        gameController.platformUtils.goingToBackgroundForAd = true;
        Application.OpenURL("https://www.instagram.com/examplestudio/");
    }

    public void StatsTwitter() {
        gameController.platformUtils.goingToBackgroundForAd = true;
        Application.OpenURL("https://twitter.com/examplestudio/");
    }

    public void OpenTerms() {
        gameController.platformUtils.goingToBackgroundForAd = true;
        Application.OpenURL("http://www.studio.example/terms/");
    }

    public void OpenPrivacy() {
        gameController.platformUtils.goingToBackgroundForAd = true;
        Application.OpenURL("http://www.studio.example/privacy/");
    }

    public void ShareFacebook() {
    }

    public void ShowOfflineMsg() {
        // Goes through ShowConfirmSmall with TryPFAgain as the confirm action, and TryPFAgain only
        // logs.
        ShowConfirmSmall("Offline!", "You must be online to play this game. Try again?", new ConfirmDelegate(TryPFAgain), false);
    }

    void TryPFAgain() {
        Debug.Log("Try Playfab Login");
    }

    void Update() {
        // Nothing is drawn until GameController reports loaded, because every text reads
        // gameState.
        if (gameController.loaded == false) return;

        UpdateText();
    }

    public void NotConnected() {
        ShowConfirmSmall("Problem Connecting!", "Try again with a better data connection.", new ConfirmDelegate(DoNothing), false);
    }

    public void Banned() {
        ShowConfirmSmall("Uh Oh!", "This account has been banned.", new ConfirmDelegate(DoNothing), false);
    }

    public void ShowVideoBonus() {
        // Passes true to both mixer parameters before the bonus message appears.
        SwitchSoundForAds(true);
        Facade.I.Popups.ShowMenuAlertPopup("Thanks for tuning in!", "Enjoy your bonus!\nWatch ads any time to reset the timer.");
    }

    public void SwitchSoundForAds(bool on) {
        AudioManager.instance.SetMuteMixerVolume("musicVolume", on);
        AudioManager.instance.SetMuteMixerVolume("sfxVolume", on);
    }

    /// <summary>
    /// Also runs from BoosterChangedEvent. The label shows "Nx" only when the planet multiplier is
    /// above 1. The time shown is the shortest boostDuration in boosterList: for durations 3600 and
    /// 900 it shows 900. An empty list leaves it at 0.
    /// </summary>
    void UpdateMultiplierTexts() {
        boosterMultiplier = gameController.PlanetBoostMultiplier;
        string text = boosterMultiplier > 1 ? boosterMultiplier + "x" : "";

        double time = 0;

        for (int i = 0; i < gameController.gameState.boosterList.Count; i++) {
            PlanetInfo.PlanetBooster booster = gameController.gameState.boosterList[i];

            if (i == 0)
                time = booster.boostDuration;
            else if (booster.boostDuration < time) {
                time = booster.boostDuration;
            }
        }

        SetMultiplierTexts(text, time);
    }

    void SetMultiplierTexts(string text, double time) {
        // A time of 0 means no active boosters, which shows "No Boosts" even when the multiplier
        // is above 1. The idle label still gets the multiplier text.
        if (time == 0) {
            totalCashMultiplier.text = "No Boosts";
        }
        else {
            // Switches the format to days once the time reaches
            // DiggerJConstants.Constants.dayInSeconds.
            bool doDays = time >= DiggerJConstants.Constants.dayInSeconds;
            totalCashMultiplier.text = "Boost " + text + " " + NumberUtils.TimeFormat(time, doDays, false);
        }

        idleCashMultiplier.text = text;
    }

    void UpdateText() {
        UpdateMultiplierTexts();
        UpdateTotalExtractionPerSec();

        // A rise in cash starts a 0.5 second tween from the shown value, and OnComplete snaps to
        // the latest total. A drop, or an equal value, is shown at once.
        if (tempCash < gameController.gameState.totalCash) {
            DOTween.To(() => tempCash, x => tempCash = x, gameController.gameState.totalCash, 0.5f).OnComplete(() => {
                tempCash = gameController.gameState.totalCash;
            });
        }
        else
            tempCash = gameController.gameState.totalCash;

        totalText.text = NumberUtils.GetNumberString(tempCash, false, true);

        string cashSuffix = NumberUtils.GetNumberString(tempCash, true, false);
        // "n0" adds group separators and no decimals, for example 12345 shows as 12,345 under a
        // culture that uses commas.
        diamondText.text = gameController.gameState.totalCoin.ToString("n0");

        // The suffix is cut to its first 10 characters.
        if (cashSuffix.Length>10) {
            cashSuffix = cashSuffix.Substring(0, 10);
        }

        totalTextSuffix.text = cashSuffix;
    }

    void OnEnable() {
        // The subscription is removed again in OnDisable, so a disabled HUD is not kept on the
        // static event and stops receiving updates.
        GameController.BoosterChangedEvent += UpdateMultiplierTexts;
    }

    void OnDisable() {
        GameController.BoosterChangedEvent -= UpdateMultiplierTexts;
    }
}
