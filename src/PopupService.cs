/*
 * Manages one popup slot. Most Show methods instantiate a prefab, initialize it and pass it to
 * ShowPopup, and the Update methods re-initialize the popup already on screen when it has the
 * matching type. A request made while a popup is current is parked in pendingPopup; the current
 * popup is then animated out and destroyed, and the parked one is shown. Showing and hiding run as
 * coroutines started on the scene's RootView and switch popupState between Showing and Hiding. The
 * GameController mask goes on when a popup is shown and off on every hide or destroy.
 */
using System.Collections;
using UnityEngine;

public class PopupService : AbstractService {

    public enum PopupState {
        Regular,
        Showing,
        Hiding
    }

    public delegate void PopupShowDelegate();
    public delegate void PopupHideDelegate();

    public event PopupShowDelegate PopupShowEvent;
    public event PopupHideDelegate PopupHideEvent;

    /// <summary>
    /// This field is static, so every PopupService instance shares it, while currentPopup and
    /// pendingPopup belong to each instance. It starts as Hiding, which ShowPopup reads as "a hide
    /// is already under way" whenever a popup is current.
    /// </summary>
    private static PopupState popupState = PopupState.Hiding;

    public static PopupState PopupCurrentState {
        get { return popupState; }
    }

    private RootView rootView;
    /// <summary>
    /// Holds the popup on screen or animating in or out, and is null when nothing is shown. Only
    /// ShowPopup sets it and only HideCurrentAsync clears it.
    /// </summary>
    private AbstractPopup currentPopup;
    /// <summary>
    /// Holds at most one queued popup; another request while one is queued overwrites this
    /// reference.
    /// </summary>
    private AbstractPopup pendingPopup;

    private RectTransform PopupContainer {
        get { return View.PopupContainer; }
    }

    /// <summary>
    /// Finds the RootView lazily and searches again whenever the cached reference equals null,
    /// which for Unity objects includes a destroyed view. If the scene has no RootView this returns
    /// null, and any show or hide that touches the container or starts a coroutine throws.
    /// </summary>
    private RootView View {
        get {
            if (rootView == null) {
                rootView = Object.FindObjectOfType<RootView>();
            }
            return rootView;
        }
    }
    
     public void ShowAlertPopup(string text, AlertPopup.AlertPopupHandler handler = null, string okayText = "OK", string okayText2 = null, int trumpLevel = 0) {
         // The instance is created right away, before ShowPopup decides whether to show it now or
         // queue it behind the current popup.
         var popup =
             Facade.I.Resources.InstantiatePrefab<AlertPopup>("Gui/Popups/AlertPopup", null, true);
         popup.Initialize(text, handler, okayText, okayText2, trumpLevel);
         ShowPopup(popup);
     }
    
     public void UpdateAlertPopup(string text, string okayText = "OK", string okayText2 = null, int trumpLevel = 0) {
         // Re-initializes the alert already on screen without a new animation. It does nothing
         // when no popup is current, when the current popup is another type, or when the alert is
         // only queued.
         if (currentPopup != null && currentPopup is AlertPopup) {
             AlertPopup popup = currentPopup as AlertPopup;
             popup.Initialize(text, null, okayText, okayText2, trumpLevel);
         }
     }

    /// <summary>
    /// Uses the same AlertPopup prefab as ShowAlertPopup, with the second button text null and the
    /// last argument 0.
    /// </summary>
    public void ShowOKPopup(string text, AlertPopup.AlertPopupHandler handler = null, string okayText = "OK")
    {
        
        var popup =
            Facade.I.Resources.InstantiatePrefab<AlertPopup>("Gui/Popups/AlertPopup", null, true);
        popup.Initialize(text, handler, okayText, null, 0);
        ShowPopup(popup);
       
    }

    public void ShowMineInfoPopup(int shaftIndex, float fillerBarAmount, string mineCurrentleveltext, int mineBonusCoin, string upgradeCostText, string upgradeCostSuffixText, int upgradeAmount, double extractionPerSec, double extractionPerSecUpgrade, int minersCount, int minersCountUpgrade, double minerWalkSpeed, double minerWalkSpeedUpgrade, double drillBotCapacity, double drillBotCapacityUpgrade, double minerExtractionPerSec, double minerExtractionPerSecUpgrade, bool affordToupgrade, bool isMaxLevel, MineInfoPopup.MineInfoHandler mineInfoHandler) {
        var popup = Facade.I.Resources.InstantiatePrefab<MineInfoPopup>("Gui/Popups/MineInfoPopup", null, true);
        popup.Initilize(shaftIndex, fillerBarAmount, mineCurrentleveltext, mineBonusCoin, upgradeCostText, upgradeCostSuffixText, upgradeAmount, extractionPerSec, extractionPerSecUpgrade, minersCount, minersCountUpgrade, minerWalkSpeed, minerWalkSpeedUpgrade, drillBotCapacity, drillBotCapacityUpgrade, minerExtractionPerSec, minerExtractionPerSecUpgrade, affordToupgrade, isMaxLevel, mineInfoHandler);
        ShowPopup(popup);
    }
    
    public void UpdateMineInfoPopup(int shaftIndex, float fillerBarAmount, string mineCurrentleveltext, int mineBonusCoin, string upgradeCostText, string upgradeCostSuffixText, int upgradeAmount, double extractionPerSec, double extractionPerSecUpgrade, int minersCount, int minersCountUpgrade, double minerWalkSpeed, double minerWalkSpeedUpgrade, double drillBotCapacity, double drillBotCapacityUpgrade, double minerExtractionPerSec, double minerExtractionPerSecUpgrade, bool affordToupgrade, bool isMaxLevel) {
        // This is a no-op unless a MineInfoPopup is current; a queued one is not updated.
        if (currentPopup != null && currentPopup is MineInfoPopup) {
            MineInfoPopup popup = currentPopup as MineInfoPopup;
            popup.Initilize(shaftIndex, fillerBarAmount, mineCurrentleveltext, mineBonusCoin, upgradeCostText, upgradeCostSuffixText, upgradeAmount, extractionPerSec, extractionPerSecUpgrade, minersCount, minersCountUpgrade, minerWalkSpeed, minerWalkSpeedUpgrade, drillBotCapacity, drillBotCapacityUpgrade, minerExtractionPerSec, minerExtractionPerSecUpgrade, affordToupgrade, isMaxLevel, null);
        }
    }
    
    public void ShowHireManagerPopup(int shaftIndex, double managerCost, bool managerHired, bool affordToBuy, Business.ManagerType type, HireManagerPopup.Managerhandler managerhandler) {
        var popup = Facade.I.Resources.InstantiatePrefab<HireManagerPopup>("Gui/Popups/HireManagerPopup", null, true);
        popup.Initialize(shaftIndex, managerCost, managerHired, affordToBuy, type, managerhandler);
        ShowPopup(popup); 
    }
    
    public void UpdateHireManagerPopup(int shaftIndex, double managerCost, bool managerHired, bool affordToBuy, Business.ManagerType type, HireManagerPopup.Managerhandler managerhandler) {
        // Like the other Update methods, this only touches a HireManagerPopup that is already
        // current.
        if (currentPopup != null && currentPopup is HireManagerPopup) {
            HireManagerPopup popup = currentPopup as HireManagerPopup;
            popup.Initialize(shaftIndex, managerCost, managerHired, affordToBuy, type, null);
        }
    }
    
    public void ShowLaunchPadInfoPopup(double levelCost, float fillerBarAmount, int mineBonusCoin, int baseAmount, int upgradeAmount,  double rocketCapacity, double rocketCapacityUpgrade, double totalTransport, double totalTransportUpgrade, double rocketLoadPerSec, double rocketLoadPerSecUpgrade, double rocketSpeed, double rocketSpeedUpgrade, bool affordToupgrade, bool isMaxLevel, LaunchPadInfoPopup.LaunchPadInfoHandler launchPadHandler) {
        var popup = Facade.I.Resources.InstantiatePrefab<LaunchPadInfoPopup>("Gui/Popups/LaunchPadInfoPopup", null, true);
        popup.InitilizeLaunchPad(levelCost,fillerBarAmount, mineBonusCoin, baseAmount, upgradeAmount, rocketCapacity, rocketCapacityUpgrade, totalTransport, totalTransportUpgrade, rocketLoadPerSec, rocketLoadPerSecUpgrade, rocketSpeed, rocketSpeedUpgrade, affordToupgrade, isMaxLevel, launchPadHandler);
        ShowPopup(popup);  
    }
    
    public void UpdateLaunchPadInfoPopup(double levelCost, float fillerBarAmount, int mineBonusCoin, int baseAmount, int upgradeAmount,  double rocketCapacity, double rocketCapacityUpgrade, double totalTransport, double totalTransportUpgrade, double rocketLoadPerSec, double rocketLoadPerSecUpgrade, double rocketSpeed, double rocketSpeedUpgrade, bool affordToUpgrade, bool isMaxLevel) {
        if (currentPopup != null && currentPopup is LaunchPadInfoPopup) {
            LaunchPadInfoPopup popup = currentPopup as LaunchPadInfoPopup;
            popup.InitilizeLaunchPad(levelCost,fillerBarAmount, mineBonusCoin, baseAmount, upgradeAmount, rocketCapacity, rocketCapacityUpgrade, totalTransport, totalTransportUpgrade, rocketLoadPerSec, rocketLoadPerSecUpgrade, rocketSpeed, rocketSpeedUpgrade, affordToUpgrade, isMaxLevel, null);
        }
    }
    
    public void ShowWelcomeBackPopup(string planetName, double timePassed, double earningWhileOffline, WelcomeBackPopup.WelcomeBackHandler welcomeBackHandler) {
        var popup =
            Facade.I.Resources.InstantiatePrefab<WelcomeBackPopup>("Gui/Popups/WelcomeBackPopup", null, true);
        popup.Initialize(planetName, timePassed, earningWhileOffline, welcomeBackHandler);
        ShowPopup(popup);
    }
    
    public void ShowToolboxMenuPopup(bool audioIsOn, bool sfxIsOn, ToolBoxMenuPopup.ToolBoxMenuHandler handler) {
        var popup =
            Facade.I.Resources.InstantiatePrefab<ToolBoxMenuPopup>("Gui/Popups/Menu/ToolBoxMenuPopup", null, true);
        popup.Initialize(audioIsOn, sfxIsOn, handler);
        ShowPopup(popup);
    }
    
    /// <summary>
    /// Menu popups load from the Gui/Popups/Menu folder and queue behind any current popup just as
    /// the other popups do.
    /// </summary>
    public void ShowHelpPopup(string version, string pfid, HelpPopup.HelpMenuHandler handler) {
        var popup =
            Facade.I.Resources.InstantiatePrefab<HelpPopup>("Gui/Popups/Menu/HelpPopup", null, true);
        popup.Initialize(version, pfid, handler);
        ShowPopup(popup);
    }
    
     public void ShowTestPopup(double minesIdleCash, double launchPadIdleCash,TestPopup.TestPopupHandler testPopupHandler) {
         var popup =
             Facade.I.Resources.InstantiatePrefab<TestPopup>("Gui/Popups/Menu/TestPopup", null, true);
         popup.Initialize(minesIdleCash ,launchPadIdleCash, testPopupHandler);
         ShowPopup(popup);
     }
     
    /// <summary>
    /// With boosts set, the Store tab is selected about half a second after the show animation
    /// ends.
    /// </summary>
    public void ShowShopStorePopup(int idleCashMultiplier,int liveCashMultiplier, bool boosts,ShopStorePopup.ShopStoreHandler shopStoreHandler) {
        var popup =Facade.I.Resources.InstantiatePrefab<ShopStorePopup>("Gui/Popups/Menu/ShopStorePopup", null, true);
        popup.InitilizeShop(idleCashMultiplier,liveCashMultiplier, shopStoreHandler);
        // Subscribed before ShowPopup, since a popup without an animation fires the show event
        // within ShowPopup. The event fires once, when a popup finishes animating in, and then all
        // its handlers are cleared.
        if (boosts)
        {
            PopupShowEvent += ShowBoosters;
        }
        ShowPopup(popup);
    }

     /// <summary>
     /// Runs as a one-shot PopupShowEvent handler. The delay needs a coroutine, and this service is
     /// not a MonoBehaviour, so RootView hosts it.
     /// </summary>
     private void ShowBoosters()
     {
         View.StartCoroutine(ShowBoostsAsync());
     }

    private IEnumerator ShowBoostsAsync()
    {
        yield return new WaitForSeconds(0.5f);
        Debug.Log("Show Boosts");
        // After the 0.5-second wait, this type check skips the tab switch if the shop popup was
        // hidden or replaced meanwhile, or if the show event came from another popup finishing its
        // animation.
        if (currentPopup != null && currentPopup is ShopStorePopup)
        {
            ShopStorePopup popup = currentPopup as ShopStorePopup;
            popup.SelectTab(ShopStorePopup.GameTab.Store);
        }
    }
    
     public void ShowSpecialDealPopup(SpecialDealPopup.SpecialDealHandler handler) {
         var popup = Facade.I.Resources.InstantiatePrefab<SpecialDealPopup>("Gui/Popups/Menu/SpecialDealPopup", null, true);
         popup.Initilize(handler);
         ShowPopup(popup);
     }
     
     /// <summary>
     /// Fills the store tab of a shop popup that is already current. Unlike the Show methods it
     /// creates nothing, and it does nothing when the shop popup is absent or only queued.
     /// </summary>
     public void ShowStoreInShopStorePopup(int coinCount,double idleCash, StoreTabController.StoreTabHandler storeTabHandler) {
         if (currentPopup != null && currentPopup is ShopStorePopup) {
             ShopStorePopup popup = currentPopup as ShopStorePopup;
             popup.InitilizeStore(coinCount, idleCash,storeTabHandler);
         }
     }
     
     // Trump'ın Mayını patlatma
     public void ShowBlowUpPopup(PlanetInfo.PlanetState[] planetStates, Sprite[] planetISprites, string[] planetNames, double[] idleCashAmounts, double[] blowUpCosts,
         int[] incomeMultipliersBefore, int[] incomeMultipliersAfter, bool[] affordToBlowUps, bool[] blowedUpMax, BlowUpPopup.BlowUpHandler handler) {
         // The arrays go to BlowUpPopup.Initialize as given; this method neither checks nor copies
         // them.
         var popup = Facade.I.Resources.InstantiatePrefab<BlowUpPopup>("Gui/Popups/Menu/BlowUpPopup", null, true);
         popup.Initialize(planetStates, planetISprites, planetNames, idleCashAmounts, blowUpCosts, incomeMultipliersBefore, incomeMultipliersAfter, affordToBlowUps, blowedUpMax, handler);
         ShowPopup(popup);
     }
     
     //butona tıklanıldığı zaman açılan stats popup
     public void ShowStatsPopup(System.Collections.Generic.Dictionary<int, double> unlockedMinesProfits, double totalExtraction, double totalShipping, string planetName, int blowUplevel, StatsPopup.StateHandler stateHandler) {
         var popup = Facade.I.Resources.InstantiatePrefab<StatsPopup>("Gui/Popups/Menu/StatsPopup", null, true);
         popup.Initialize(unlockedMinesProfits, totalExtraction, totalShipping, planetName,blowUplevel, stateHandler);
         ShowPopup(popup);
     }
     
     //Update the StatsPopup Class
     public void UpdateStatsPopup( System.Collections.Generic.Dictionary<int, double> unlockedMinesProfits) {
         if (currentPopup != null && currentPopup is StatsPopup) {
             StatsPopup popup = currentPopup as StatsPopup;
             popup.UpdateMineStateItemList(unlockedMinesProfits);
         }
     }
     
     public void ShowGalaxyMapPopup(int currentPlanetId, PlanetInfo.PlanetState[] planetStates, double[] planetTotalExtractions, double[] planetStopTimes, double[] planetCosts, double[] earnedSoFar, double[] needToEarn, double[] planetReadyToCollect, string[] planetNames,GalaxyMapPopup.GalaxyMapHandler galaxyMapHandler) {
         var popup = Facade.I.Resources.InstantiatePrefab<GalaxyMapPopup>("Gui/Popups/Menu/GalaxyMapPopup", null, true);
         popup.Initialize(currentPlanetId,planetStates, planetTotalExtractions, planetStopTimes, planetCosts, earnedSoFar, needToEarn, planetReadyToCollect, planetNames, galaxyMapHandler);
         ShowPopup(popup);
     }
     
     public void ShowMenuAlertPopup(string title, string context) {
         var popup = Facade.I.Resources.InstantiatePrefab<MenuAlertPopup>("Gui/Popups/Menu/MenuAlertPopup", null, true);
         popup.Initialize(title, context);
         ShowPopup(popup);
     }
     
      public void ShowConfirmPrivacyPopup(ConfirmPrivacyPopup.ConfirmPrivacyHandler confirmPrivacyHandler) {
          var popup = Facade.I.Resources.InstantiatePrefab<ConfirmPrivacyPopup>("Gui/Popups/Menu/ConfirmPrivacyPopup", null, true);
          popup.Initialize(confirmPrivacyHandler);
          ShowPopup(popup);
      }
      
      /// <summary>
      /// A call with a single string binds to this overload, not the three-parameter ShowOKPopup,
      /// because C# prefers the candidate that needs no default arguments. This overload uses a
      /// different prefab and popup type.
      /// </summary>
      public void ShowOKPopup(string title) {
          
          var popup =
              Facade.I.Resources.InstantiatePrefab<uiDiggerJTramp.OKPopup>("Gui/Popups/OKPopupCoins", null, true);
          popup.Init(title);
          ShowPopup(popup);
         
      }
      
    /// <summary>
    /// With a popup current, the new one becomes pending. If the state is not Hiding, a hide starts
    /// now; if it is Hiding, the running hide coroutine shows the pending popup when it ends.
    /// Example: A is on screen and B is requested, then C is requested before A has finished
    /// hiding. C replaces B in pendingPopup, so only C is shown after A is destroyed.
    /// </summary>
    private void ShowPopup(AbstractPopup popup) {
        if (currentPopup != null) {
            pendingPopup = popup;
            if (popupState != PopupState.Hiding) {
                HidePopup();
            }
        } else {
            currentPopup = popup;
            ShowCurrentPopup();
        }
    }

    /// <summary>
    /// The mask goes off at once, before any hide animation runs, even when no popup is current.
    /// </summary>
    public void HidePopup() {
        Singleton<GameController>.Instance.gui.mask.SetActive(false);
        if (currentPopup != null) {
            HidePopup(currentPopup);
        }
    }

    /// <summary>
    /// Ignores a popup that is not the current one, such as a queued popup, though the mask is
    /// still switched off.
    /// </summary>
    public void HidePopup(AbstractPopup popup) {
        Singleton<GameController>.Instance.gui.mask.SetActive(false);
        if (popup == currentPopup) {
            HideCurrentPopup();
        }
    }

    /// <summary>
    /// Destroys the popup's whole GameObject; Unity completes the destroy at the end of the frame.
    /// </summary>
    private void DestroyPopup(AbstractPopup popup) {
        Singleton<GameController>.Instance.gui.mask.SetActive(false);
        if (popup != null) {
            Object.Destroy(popup.gameObject);
        }
    }

    /// <summary>
    /// Re-activates the container if the last hide turned it off. SetParent with worldPositionStays
    /// false keeps the prefab's local layout values under the container instead of its world
    /// position.
    /// </summary>
    private void ShowCurrentPopup() {
        Singleton<GameController>.Instance.gui.mask.SetActive(true);
        
        if (!PopupContainer.gameObject.activeSelf) {
            PopupContainer.gameObject.SetActive(true);
        }

        currentPopup.transform.SetParent(PopupContainer, false);
        popupState = PopupState.Showing;
        View.StartCoroutine(ShowCurrentPopupAsync());
    }

    /// <summary>
    /// Hiding is set before the coroutine starts, so a ShowPopup call during the out-animation
    /// queues its popup without starting a second hide.
    /// </summary>
    private void HideCurrentPopup() {
        popupState = PopupState.Hiding;
        View.StartCoroutine(HideCurrentAsync());
    }

    /// <summary>
    /// A popup whose AnimateIn returns null completes in the same frame, because StartCoroutine
    /// runs the body up to its first yield at once.
    /// </summary>
    private IEnumerator ShowCurrentPopupAsync() {
        YieldInstruction coroutine = currentPopup.AnimateIn();
        if (coroutine != null) {
            yield return coroutine;
        }
        
        // A hide asked for during the animation keeps its Hiding state.
        if (popupState != PopupState.Hiding) {
            popupState = PopupState.Showing;
        }
        if (PopupShowEvent != null) {
            PopupShowEvent();
            PopupShowEvent = null;
        }
    }

    /// <summary>
    /// The order matters here. The popup is destroyed and currentPopup is cleared before the hide
    /// event fires and before the pending popup is shown. That way handlers and ShowPopup see an
    /// empty slot, and the pending popup goes straight to ShowCurrentPopup instead of being queued
    /// again. The container is turned off only when nothing is waiting.
    /// </summary>
    private IEnumerator HideCurrentAsync() {
        YieldInstruction coroutine = currentPopup.AnimateOut();
        if (coroutine != null) {
            yield return coroutine;
        }

        DestroyPopup(currentPopup);
        popupState = PopupState.Hiding;
        currentPopup = null;

        // All handlers are removed after this single call, so a handler must subscribe again to
        // hear the next hide.
        if (PopupHideEvent != null) {
            PopupHideEvent();
            PopupHideEvent = null;
        }

        if (pendingPopup != null) {
            AbstractPopup pending = pendingPopup;
            pendingPopup = null;
            ShowPopup(pending);
        } else {
            PopupContainer.gameObject.SetActive(false);
        }
    }
}
