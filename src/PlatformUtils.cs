/*
 * Connects the game to its outside services: PlayFab for device login, statistics, cloud save,
 * virtual currency and coupons; rewarded video ads from AppLovin or an AdsController; local
 * notifications through the VoxelBusters native plugin; and Unity Analytics events. Ad requests
 * store one result handler, which AwardVideoBonus or AdFailed invoke and then clear, whichever ad
 * source replies. Cloud sync reports its progress only through the syncComplete and syncError
 * flags on the GameController, which other code polls, as SignGooglePlay does. A server-side Reset
 * statistic starts a chain of callbacks that zero it, clear several user data keys and finally
 * reset the local game. PlatformUtilItems (ppi) holds notification ids and a few persisted flags,
 * and LoadPPI must run before the notification methods use it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using monetization;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;


using UnityEngine.Advertisements;
using UnityEngine.Analytics;


using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

using Utility = VoxelBusters.Utility.Utility;
// Here ^ to remove conflict issues

public class PlatformUtils : MonoBehaviour
{
    /// <summary>
    /// Static, so it persists across scene loads and instances: only the first Awake in the app's
    /// lifetime looks up the AdsController.
    /// </summary>
    public static bool started = false;

    /// <summary>
    /// Filled from the same GameObject by Init if it was not assigned in the inspector.
    /// </summary>
    public GameController gameController;
    private PlanetController _planetController;
    private AdsController _adsController;

    /// <summary>
    /// Callback for one rewarded ad: true when the reward was earned, false when the ad was
    /// skipped, failed or hidden early.
    /// </summary>
    public delegate void AdsResultHandler(bool success);

    /// <summary>
    /// Rotated by ShowVideoAd through 0, 1, 2; starting from -1 the first call moves it to 2 and
    /// then wraps it to 0.
    /// </summary>
    private int adProvider = -1;
    private string source = "Ironsource";
    /// <summary>
    /// Held only while one ad is pending; AwardVideoBonus and AdFailed call it at most once and
    /// then set it back to null.
    /// </summary>
    private AdsResultHandler adsResultHandler;

    /// <summary>
    /// Set by the login callback and passed to GetUserDataRequest, so it stays null until login
    /// succeeds.
    /// </summary>
    public string PlayFabId;

    public string pfEventGameState = String.Empty;
    public string pfGOSGameState = String.Empty;
    public PlatformUtilItems ppi;
    /// <summary>
    /// Guards LoadExtraItemsAndSetupNotifications so registration and scheduling run once per
    /// instance.
    /// </summary>
    private bool setupNotifications;
    private bool failed;
    /// <summary>
    /// True from the moment an ad is requested until a result arrives; ShowVideoAd refuses to start
    /// a second ad while it is set.
    /// </summary>
    public bool showingAdNow;
    public bool goingToBackgroundForAd = false;
    /// <summary>
    /// Highest DataVersion statistic seen on the server; the statistic callbacks only ever raise
    /// it.
    /// </summary>
    private int dataVersion = 0;
    /// <summary>
    /// Starts true, so SetUserDataPF skips uploading until ResetGame clears it at the end of the
    /// server reset chain; the reset chain in SetStatsPF also checks it before each step.
    /// </summary>
    public bool fullReset = true;
    /// <summary>
    /// Set by a successful coupon redemption so the next inventory fetch turns the server's extra
    /// coins into a reward popup.
    /// </summary>
    private bool gotCoupon = false;

    public enum CurrencyTypes
    {
        GEM,
    };

    void Awake()
    {
        // Later instances return here and never look up the AdsController.
        if (started)
            return;
        started = true;

        _adsController = FindObjectOfType<AdsController>();
    }

    private void InitCallback()
    {
    }

    /// <summary>
    /// Stops game time while the game is hidden and restores normal speed when it is shown again.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Fills in missing controller references, then starts the PlayFab login and the AppLovin SDK
    /// and preloads a rewarded ad so one may be ready by the first request.
    /// </summary>
    public void Init()
    {
        if (gameController == null)
        {
            gameController = GetComponent<GameController>();
        }

        if (_planetController == null)
        {
            _planetController = FindObjectOfType<PlanetController>();
        }

        Debug.Log("Playfab Login");

        // Login runs asynchronously; PlayFabId is only set once its callback fires, so later
        // PlayFab calls depend on it completing.
        PlayfabLogin("YOUR_PLAYFAB_TITLE_ID");
        AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
        AppLovin.InitializeSdk();
        AppLovin.SetUnityAdListener("System");
        AppLovin.LoadRewardedInterstitial();
    }

    static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {}

    /// <summary>
    /// Loads the persisted items, then once per instance registers for alerts and replaces every
    /// scheduled reminder with a fresh set, so each launch pushes the reminders forward from now.
    /// </summary>
    public void LoadExtraItemsAndSetupNotifications()
    {
        LoadPPI(true);

        if (ppi == null)
        {
            ppi = new PlatformUtilItems();
        }

        if (!setupNotifications)
        {
            setupNotifications = true;
            // Alert, badge and sound flags combined into one mask for registration.
            NotificationType notificationTypes = NotificationType.Alert | NotificationType.Badge | NotificationType.Sound;
            RegisterNotificationTypes(notificationTypes);

            RegisterForRemoteNotifications();
            if (ppi != null)
            {
                // Cancels the six reminders scheduled on an earlier launch using the ids saved in
                // ppi.
                NPBinding.NotificationService.CancelLocalNotification(ppi.id1);
                NPBinding.NotificationService.CancelLocalNotification(ppi.id2);
                NPBinding.NotificationService.CancelLocalNotification(ppi.id3);
                NPBinding.NotificationService.CancelLocalNotification(ppi.id4);
                NPBinding.NotificationService.CancelLocalNotification(ppi.id5);
                NPBinding.NotificationService.CancelLocalNotification(ppi.id6);
            }

            // Also clears any scheduled or shown notification that has no saved id.
            NPBinding.NotificationService.CancelAllLocalNotification();
            NPBinding.NotificationService.ClearNotifications();
            // Each reminder fires once after a fixed delay in seconds: 14400 is four hours, and
            // the later ones follow at one day, 3, 7, 14 and 25 days; the returned ids go back
            // into ppi so the next launch can cancel them.
            ppi.id6 = ScheduleLocalNotification(CreateNotification("We're just getting started!", 14400, eNotificationRepeatInterval.NONE));
            ppi.id1 = ScheduleLocalNotification(
                CreateNotification("So much CASH!!! So much winning!", DiggerJConstants.Constants.dayInSeconds, eNotificationRepeatInterval.NONE));
            ppi.id2 = ScheduleLocalNotification(
                CreateNotification("So much money it's ridiculous.", 259200, eNotificationRepeatInterval.NONE));
            ppi.id3 = ScheduleLocalNotification(
                CreateNotification("Unbelievable amount of money here!", 604800, eNotificationRepeatInterval.NONE));
            ppi.id4 = ScheduleLocalNotification(
                CreateNotification("Nobody cares more about your money than me!", 1209600, eNotificationRepeatInterval.NONE));
            ppi.id5 = ScheduleLocalNotification(
                CreateNotification("I'd have great respect for you if you collected your cash.", 2160000, eNotificationRepeatInterval.NONE));
        }
    }

    /// <summary>
    /// Keeps one "mine ready" notification in ppi.unlock. A new time replaces it unless a positive
    /// timeToUnlock is stored and the new time is later; with timeToUnlock 600, time 900 returns
    /// unchanged while time 300 replaces it. With cancel set, the old notification is removed and
    /// none is scheduled; ppi must already be loaded.
    /// </summary>
    public void SetUnlockNotif(double time, bool cancel = false)
    {
        if (!cancel && ppi.timeToUnlock > 0)
        {
            if (time > ppi.timeToUnlock)
            {
                return;
            }
        }

        // An empty or null id means nothing was scheduled before, so there is nothing to cancel.
        if (ppi.unlock != null && ppi.unlock != String.Empty)
        {
            NPBinding.NotificationService.CancelLocalNotification(ppi.unlock);
        }

        if (cancel)
        {
            return;
        }

        Debug.Log("Set Notif After " + time);
        // The double delay is truncated to whole seconds by the cast to long.
        ppi.unlock = ScheduleLocalNotification(
            CreateNotification("Your mine is ready!", (long)time, eNotificationRepeatInterval.NONE));
    }

    /// <summary>
    /// Reads the saved items and copies their bonus, purchase and privacy flags into the live game
    /// state; when nothing is saved it starts from a fresh PlatformUtilItems, so ppi is never null
    /// afterwards.
    /// </summary>
    public void LoadPPI(bool carefulcheck = false)
    {
        ppi = PersistancePays.LoadPlatformUtils();
        if (ppi != null)
        {
            gameController.gameState.videoBonusTimeLeft420 = ppi.videoBonusTimeLeft420;
            gameController.gameState.purchasedBefore = ppi.purchasedBefore;
            gameController.gui.showedPrivacy = ppi.showedPrivacy;
        }
        else
        {
            Debug.Log("PPI is null");
            ppi = new PlatformUtilItems();
        }
    }

    /// <summary>
    /// Reverse of LoadPPI: copies the live flags back into ppi before writing it, so saved values
    /// always reflect the current game state.
    /// </summary>
    public void SavePPI()
    {
        if (ppi != null)
        {
            ppi.videoBonusTimeLeft420 = gameController.gameState.videoBonusTimeLeft420;
            ppi.purchasedBefore = gameController.gameState.purchasedBefore;
            ppi.showedPrivacy = gameController.gui.showedPrivacy;
            PersistancePays.SavePlatformUtils(ppi);
        }
        else
        {
            Debug.Log("PPI Null");
        }
    }

    /// <summary>
    /// Subscribes to ad results and notification events while enabled; OnDisable removes the same
    /// handlers so a disabled object receives no callbacks.
    /// </summary>
    protected void OnEnable()
    {
        // Depends on Awake having found an AdsController, because _adsController is dereferenced
        // here.
        _adsController.AdsManager.OnAdHandleResult += AdsHandler;
        NotificationService.DidFinishRegisterForRemoteNotificationEvent +=
            DidFinishRegisterForRemoteNotificationEvent;
        NotificationService.DidLaunchWithLocalNotificationEvent += DidLaunchWithLocalNotificationEvent;
        NotificationService.DidLaunchWithRemoteNotificationEvent += DidLaunchWithRemoteNotificationEvent;
        NotificationService.DidReceiveLocalNotificationEvent += DidReceiveLocalNotificationEvent;
        NotificationService.DidReceiveRemoteNotificationEvent += DidReceiveRemoteNotificationEvent;
    }

    void Update()
    {
    }

    void OnDisable()
    {
        _adsController.AdsManager.OnAdHandleResult -= AdsHandler;
        NotificationService.DidFinishRegisterForRemoteNotificationEvent -=
            DidFinishRegisterForRemoteNotificationEvent;
        NotificationService.DidLaunchWithLocalNotificationEvent -= DidLaunchWithLocalNotificationEvent;
        NotificationService.DidLaunchWithRemoteNotificationEvent -= DidLaunchWithRemoteNotificationEvent;
        NotificationService.DidReceiveLocalNotificationEvent -= DidReceiveLocalNotificationEvent;
        NotificationService.DidReceiveRemoteNotificationEvent -= DidReceiveRemoteNotificationEvent;
    }

    public void ShowVideoAd()
    {
        ShowVideoAd(false);
    }

    /// <summary>
    /// Starts one rewarded ad. onfail keeps the failed flag when the call is a retry, and an ad
    /// already on screen blocks a second one. The watch count and time are recorded before the ad
    /// shows, so they rise even when the ad later fails.
    /// </summary>
    public void ShowVideoAd(bool onfail = false)
    {
        if (!onfail)
        {
            failed = false;
        }

        if (showingAdNow)
        {
            Debug.Log("Showing Ad Already");
            return;
        }

        gameController.gameState.videoWatched++;
        gameController.gameState.lastWatchedVideoTime = GameController.UnixTimeNow();
        ShowingAd();

        // Trace: from -1 it becomes 2, the increment makes 3 and the wrap gives 0; later calls
        // give 1, 2, 0 and so on.
        if (adProvider == -1)
        {
            adProvider = 2;
        }

        adProvider++;
        if (adProvider >= 3)
        {
            adProvider = 0;
        }
    }

    /// <summary>
    /// Prefers an AppLovin rewarded ad when one is loaded and otherwise asks the AdsController;
    /// either way game sound is muted and the in-progress flags are set so the result handlers can
    /// tell that an ad is running.
    /// </summary>
    void ShowingAd()
    {
        if (AppLovin.IsIncentInterstitialReady())
        {
            AppLovin.ShowRewardedInterstitial();
            gameController.gui.SwitchSoundForAds(false);
            goingToBackgroundForAd = true;
            showingAdNow = true;
        }
        else
        {
            gameController.gui.SwitchSoundForAds(false);
            goingToBackgroundForAd = true;
            showingAdNow = true;
            _adsController.ShowAd();
        }
    }

    /// <summary>
    /// Sorts AppLovin events by substring: an approved reward pays out, a load failure ends the
    /// request as failed, and a hidden ad restores sound and preloads the next ad.
    /// </summary>
    void onAppLovinEventReceived(string ev)
    {
        // A reward approval reaches here before the hidden event and clears showingAdNow, so the
        // hidden branch below then does not report a failure.
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            // user earned reward
            AwardVideoBonus();
        }
        else if (ev.Contains("LOADEDREWARDED"))
        {
            Debug.Log("Loaded Inter Applovin");
            // rewarded ad has loaded
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
            Debug.Log("Failed Reward Video Load Applovin" + ev);
            // rewarded ad failed to load 
            AdFailed();
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            Debug.Log("Hidden Reward Video  Applovin");
            // Hidden before the reward was approved: the ad ends as skipped, without the reward.
            if (showingAdNow)
            {
                AdFailed();
            }

            // Runs after AdFailed, which always unmutes, so the player's audio setting has the
            // final word.
            if (gameController.gameState.audioOn)
            {
                gameController.gui.SwitchSoundForAds(true);
            }
            else
            {
                gameController.gui.SwitchSoundForAds(false);
            }

            // Preloads the next rewarded ad so a later request can use AppLovin again.
            AppLovin.LoadRewardedInterstitial();
        }
    }

    /// <summary>
    /// Ends the current ad as unrewarded: clears the in-progress flags, unmutes and reports false
    /// to the stored handler, if any, exactly once.
    /// </summary>
    void AdFailed()
    {
        showingAdNow = false;
        goingToBackgroundForAd = false;
        gameController.gui.SwitchSoundForAds(true);
        if (adsResultHandler != null)
        {
            adsResultHandler(false);
            adsResultHandler = null;
        }
    }

    /// <summary>
    /// Ends the current ad as rewarded and reports true to the stored handler once; sound is
    /// restored by the caller.
    /// </summary>
    void AwardVideoBonus()
    {
        showingAdNow = false;
        goingToBackgroundForAd = false;
        if (adsResultHandler != null)
        {
            adsResultHandler(true);
            adsResultHandler = null;
        }
    }

    /// <summary>
    /// Entry point for a rewarded video: logs an analytics event named with the reason, stores the
    /// handler that will receive the result and starts the ad.
    /// </summary>
    public void PlayVideoAd(AdsResultHandler adHandler, string adevent)
    {
        Singleton<GameController>.Instance.platformUtils.SendEvent("Watch Video " + adevent);
        adsResultHandler = adHandler;
        ShowVideoAd();
    }

    /// <summary>
    /// Maps the AdsController result onto the same reward or failure path used for AppLovin events.
    /// </summary>
    private void AdsHandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed - PlatformUtils " + adsResultHandler);
                AwardVideoBonus();
                if (gameController.gameState.audioOn)
                {
                    gameController.gui.SwitchSoundForAds(true);
                }
                else
                {
                    gameController.gui.SwitchSoundForAds(false);
                }

                break;
            case ShowResult.Skipped:
                Debug.Log("Video was skipped - Do NOT reward the player");
                AdFailed();
                break;
            case ShowResult.Failed:
                Debug.Log("Video failed to show");
                AdFailed();
                break;
        }
        // Clears the handler even for results not covered above, so a stale handler is never
        // called for a later ad.
        adsResultHandler = null;
    }

    public void GameServicesSignOn()
    {
        StartCoroutine(SignGooglePlay());
    }

    /// <summary>
    /// Polls every ten seconds, starting a new coroutine each time, until the cloud sync reports
    /// completion, and only then authenticates.
    /// </summary>
    IEnumerator SignGooglePlay()
    {
        yield return new WaitForSeconds(10f);
        if (gameController.syncComplete)
        {
            AuthenticateUser();
        }
        else
        {
            StartCoroutine(SignGooglePlay());
        }

    }

    public void ShowLeaderboard(int type)
    {

    }

    public void ShowAchievement()
    {

    }

    public void ReportScore(GameController.LeaderBoardType type)
    {

    }

    /// <summary>
    /// Packs a large number into a long: the decimal digit count followed by the first three
    /// digits. 12345678 has 8 digits, its first three are "123", so it returns 8123. Values up to
    /// one million, and values at double.MaxValue, return 0.
    /// </summary>
    private long specialDecFormat(double num)
    {
        if (num >= double.MaxValue)
            return 0;

        if (num > 1000000)
        {
            // Digit count of the integer part: log10(12345678) is about 7.09, plus one gives 8.09,
            // floored to 8.
            double dLeft = System.Math.Floor(System.Math.Log10(System.Math.Floor(num)) + 1);
            string digits = System.Math.Round(num, 0).ToString("F0");

            string sRight = digits.Substring(0,
                3);
            string encoded = dLeft + sRight;

            Debug.Log("pre: " + dLeft + " post: " + sRight + " .. " + encoded);
            return Convert.ToInt64(encoded);
        }
        else
        {
            return 0;
        }
    }

    private bool IsAuthenticated()
    {
       return false;
    }

    public void AuthenticateUser()
    {

    }

    void SignOut()
    {

    }

    void LoadFriends()
    {

    }

    void LoadUsers(string[] _userIDList)
    {
    }

    public void StartAnalytics()
    {
    }

    public void SendInstallEvent()
    {
    }

    /// <summary>
    /// Sends a Unity Analytics custom event that always carries the seconds since the level loaded,
    /// plus one optional parameter; passing "time_elapsed" as param makes Dictionary.Add throw
    /// because that key is already present.
    /// </summary>
    public void SendEvent(string name, string param = null, string val = null)
    {
        var parameters = new Dictionary<string, object>(){{"time_elapsed", Time.timeSinceLevelLoad}};
        if (param != null)
        {
            parameters.Add(param, val);
        }

        AnalyticsEvent.Custom(name, parameters);
    }

    public void SendAchievementEvent(string name, int points)
    {

    }

    public void SendTutorialEvent(string name, int num)
    {

    }

    public void SendSessionStartEvent()
    {

    }

    public void SendSessionEndEvent(string reason)
    {

    }

    public void SendCurrencyEvent(string type, int amount, string source,
        string subSource, string name, bool curOut, bool prefixtag = false)
    {

    }

    public void SendPurchaseEvent(string currency, float amount, string transactionid, int gemAmt, string currencyType)
    {


    }

    /// <summary>
    /// Logs in with the Android device identifier and creates the account on first use, so the same
    /// device keeps the same PlayFab player.
    /// </summary>
    private void PlayfabLogin(string titleId)
    {

        var request = new LoginWithAndroidDeviceIDRequest
        {
            TitleId = titleId,
            CreateAccount = true,
            AndroidDeviceId = SystemInfo.deviceUniqueIdentifier
        };

        PlayFabClientAPI.LoginWithAndroidDeviceID(request, (result) =>
         {
             PlayFabId = result.PlayFabId;

             Debug.Log("Got PlayFabID: " + PlayFabId);

             if (result.NewlyCreated)
             {
                 Debug.Log("(new account)");
             }
             else
             {
                 Debug.Log("(existing account)");
             }
         },
   (error) =>
   {
       Debug.Log("Error logging in player with custom ID:");
       Debug.Log(error.ErrorMessage);
   });
    }


    /// <summary>
    /// Writes a PlayFab player event whose body carries a price and a bundle name.
    /// </summary>
    private void WriteEvent(string eventname, float price, string gembundle)
    {
        var eventData = new Dictionary<string, object>(){{"price", price},
            {"bundle", gembundle},};


        var request = new WriteClientPlayerEventRequest()
        {
            EventName = eventname,
            Body = eventData,
        };

        PlayFabClientAPI.WritePlayerEvent(request, (result) =>
        {
            Debug.Log("Successfully updated user data");
        },
        (error) =>
        {
            Debug.Log("Got error setting user data Ancestor to Arthur");
            Debug.Log(error.ErrorDetails);
        });
    }

    /// <summary>
    /// Reads the server statistics. A positive Reset value starts the reset chain and leaves the
    /// callback early; otherwise the local dataVersion is raised to the server's DataVersion when
    /// that is higher.
    /// </summary>
    public void GetDataVersionPF()
    {
        var request = new GetPlayerStatisticsRequest { };
        PlayFabClientAPI.GetPlayerStatistics(request, (result) =>
        {
            int serverDataVersion = 0;
            foreach (var eachStat in result.Statistics)
            {
                if (eachStat.StatisticName == "DataVersion")
                    serverDataVersion = eachStat.Value;
                if (eachStat.StatisticName == "Reset")
                {
                    if (eachStat.Value > 0)
                    {
                        fullReset = true;
                        Debug.Log("Got Reset Bit 1");
                        // RESET
                        SetStatsPF(0, false, true);
                        return;
                    }
                }
            }

            if (serverDataVersion > dataVersion)
                dataVersion = serverDataVersion;

        },
        (error) =>
        {
            Debug.Log("Got error setting stats");
            Debug.Log(error.ErrorDetails);
        });
    }

    /// <summary>
    /// Uploads the game state as JSON under "Maingame" after checking the statistics. A pending
    /// reset starts the reset chain, a newer server DataVersion is adopted without uploading, and a
    /// DataVersion of 0 is first set to 1. The sync flags are set by the upload result; a failure
    /// to read the statistics leaves them untouched.
    /// </summary>
    public void SetUserDataPF()
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            Debug.Log("Not Online / Not Logged In");
            return;
        }

        // While fullReset is still set, the upload is skipped and the sync is reported as complete
        // without error.
        if (fullReset)
        {
            gameController.syncError = false;
            gameController.syncComplete = true;
            return;
        }

        var request = new GetPlayerStatisticsRequest { };
        PlayFabClientAPI.GetPlayerStatistics(request, (result) =>
        {
            int serverDataVersion = 0;
            foreach (var eachStat in result.Statistics)
            { if (eachStat.StatisticName == "Reset")
                {
                    if (eachStat.Value > 0)
                    {
                        fullReset = true;
                        Debug.Log("Got Reset Bit 1");
                        // RESET
                        SetStatsPF(0, false, true);
                        return;
                    }
                }
                if (eachStat.StatisticName == "DataVersion")
                    serverDataVersion = eachStat.Value;
            }
            Debug.Log("Here Once");
            // With a local dataVersion of 0 and a server value of 3, the version becomes 3 and
            // nothing is uploaded.
            if (serverDataVersion > dataVersion)
            {
                Debug.Log("New Version DATA" + serverDataVersion);
                dataVersion = serverDataVersion;
                // WE ALREADY KNOW GAME STATE SO WE ARE NOT GOING TO LOAD IT FROM TABLE
                return;
            }

            if (serverDataVersion == 0)
            {
                Debug.Log("Got Version " + serverDataVersion);
                // Runs asynchronously; the upload below does not wait for the version to be
                // written.
                SetStatsPF(0, true, false);
            }

            Debug.Log("Set user data - paused " + gameController.paused);

            // JsonUtility serializes only the fields of gameState that Unity can serialize.
            string msgJSON = JsonUtility.ToJson(gameController.gameState);
            string key = "Maingame";
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add(key, msgJSON);

            Debug.Log("Forced local save PF UpdateUserDataR");

            var request2 = new UpdateUserDataRequest()
            {
                Data = data,
            };

            PlayFabClientAPI.UpdateUserData(request2, (result2) =>
            {
                Debug.Log("Successfully updated user data - paused " + gameController.paused);
                gameController.syncError = false;
                gameController.syncComplete = true;
            },
            (error) =>
            {
                Debug.Log("Got error setting user" + error.Error + " .. " + error.ErrorDetails);
                gameController.syncError = true;
                gameController.syncComplete = true;
            });
        },
        (error) =>
        {
            Debug.Log("Got error setting stats");
            Debug.Log(error.ErrorDetails);
        });
    }

    public void LinkSteamPF()
    {
    }

    /// <summary>
    /// Last step of the server-requested reset: clears the cached state strings and fullReset, so
    /// the reset chain cannot repeat, then resets all local player data.
    /// </summary>
    private void ResetGame()
    {
        Debug.Log("FULL RESET requested from server.");
        pfEventGameState = String.Empty;
        pfGOSGameState = String.Empty;
        fullReset = false;

        // RESET ALL PLAYER DATA
        gameController.FullResetGame();
    }

    /// <summary>
    /// Attaches the given custom id to the logged-in PlayFab account; success is ignored and
    /// failures are only logged.
    /// </summary>
    public void LinkCustomPF(string cognito)
    {
        var request = new LinkCustomIDRequest()
        {
            CustomId = cognito,
        };

        PlayFabClientAPI.LinkCustomID(request, (lsresult) =>
        {
        },
        (error) =>
        {
            Debug.Log("Error linking player with custom ID:");
            Debug.Log(error.ErrorMessage);
        });
    }

    /// <summary>
    /// Sends at most one statistic. Each later flag replaces the choice of the one before it, so
    /// updateReset beats setVersion, which beats spending. For spending, 2.5 becomes 250 cents and
    /// is added to the server's TotalSpent; with 1000 stored the new value is 1250. When the update
    /// succeeds and fullReset is set, the chain below clears the user data keys and then calls
    /// ResetGame.
    /// </summary>
    public void SetStatsPF(float totalSpentAmt, bool setVersion, bool updateReset = false)
    {
        // A zero or negative amount records no spending.
        bool hasSpent = totalSpentAmt > 0;
        int totalSpentCents = (int)(totalSpentAmt * 100);

        var request = new GetPlayerStatisticsRequest { };
        PlayFabClientAPI.GetPlayerStatistics(request, (result) =>
        {
            foreach (var eachStat in result.Statistics)
            {
                if (eachStat.StatisticName == "TotalSpent")
                {
                    totalSpentCents += eachStat.Value;
                }
            }
            StatisticUpdate stat = null;
            if (hasSpent)
            {
                stat = new StatisticUpdate
                {
                    StatisticName = "TotalSpent", Value = totalSpentCents
                };
            }

            if (setVersion)
            {
                stat = new StatisticUpdate
                {
                    StatisticName = "DataVersion", Value = 1
                };
            }

            if (updateReset)
            {
                stat = new StatisticUpdate
                {
                    StatisticName = "Reset", Value = 0
                };
            }

            if (stat != null)
            {
                UpdatePlayerStatisticsRequest statrequest = new UpdatePlayerStatisticsRequest();
                statrequest.Statistics = new List<StatisticUpdate>();
                statrequest.Statistics.Add(stat);
                PlayFabClientAPI.UpdatePlayerStatistics(statrequest, (result2) =>
                {
                    Debug.Log("Successfully updated user stats");
                    // Each step of the chain is started only from the previous step's success
                    // callback, so the keys are cleared in order: "Love", then "GOS", then "420";
                    // an error stops the chain before ResetGame.
                    if (fullReset)
                    {
                        Dictionary<string, string> dataLove = new Dictionary<string, string>();
                        // A null value in UpdateUserData asks PlayFab to remove that key.
                        dataLove.Add("Love", null);
                        var requestLove = new UpdateUserDataRequest()
                        {
                            Data = dataLove,
                        };
                        if (fullReset)
                        {
                            PlayFabClientAPI.UpdateUserData(requestLove, (result4) =>
                            {
                                Debug.Log("Successfully reset user data summer love");
                                Dictionary<string, string> dataGos = new Dictionary<string, string>();
                                dataGos.Add("GOS", null);
                                var requestGos = new UpdateUserDataRequest()
                                {
                                    Data = dataGos,
                                };
                                if (fullReset)
                                {
                                    PlayFabClientAPI.UpdateUserData(requestGos, (result5) =>
                                    {
                                        Debug.Log("Successfully reset user data GOS");
                                        Dictionary<string, string> data420 = new Dictionary<string, string>();
                                        data420.Add("420", null);
                                        var request420 = new UpdateUserDataRequest()
                                        {
                                            Data = data420,
                                        };
                                        if (fullReset)
                                        {
                                            PlayFabClientAPI.UpdateUserData(request420, (result6) =>
                                            {
                                                Debug.Log("Successfully reset user data 420");
                                                ResetGame();
                                            },
                                            (error) =>
                                            {
                                                Debug.Log("Got error UpdateUserData reset " + error.Error + " .. " + error.ErrorDetails);
                                            });
                                        }
                                    }, (error) =>
                                        {
                                            Debug.Log("Got error UpdateUserData reset " + error.Error + " .. " + error.ErrorDetails);
                                        });
                                }
                            }, (error) =>
                                {
                                    Debug.Log("Got error UpdateUserData reset " + error.Error + " .. " + error.ErrorDetails);
                                });
                        }
                    }
                },
                (error) =>
                {
                    Debug.Log("Got error setting stats");
                    Debug.Log(error.ErrorDetails + " ..  " + error.ErrorMessage + " ...  " + error.Error);
                });
            }
        },
      (error) =>
      {
          Debug.Log("Got error setting stats");
          Debug.Log(error.ErrorDetails);
      });
    }

    /// <summary>
    /// Fetches all user data keys (Keys is null) and reports through the sync flags. The statistics
    /// check in GetDataVersionPF runs in parallel, with no order between the two replies. Both
    /// flags are cleared before the request so pollers wait for the reply.
    /// </summary>
    public void GetUserDataPF()
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            Debug.Log("Not Online / Not Logged In");
            gameController.syncError = true;
            gameController.syncComplete = true;
            return;
        }

        GetDataVersionPF();

        var request = new GetUserDataRequest()
        {
            PlayFabId = PlayFabId,
            Keys = null
        };
        // Signals loading before the request so the wait is visible until a callback sets
        // syncComplete.
        gameController.BeginLoading();
        gameController.syncComplete = false;
        gameController.syncError = false;
        PlayFabClientAPI.GetUserData(request, (result) =>
        {
            Debug.Log("Got user data:");
            if ((result.Data == null) || (result.Data.Count == 0))
            {
                Debug.Log("No user data available");
                gameController.gameState.synchedPlayfab = true;
                // In a special event, syncComplete stays false, so anything polling it, such as
                // SignGooglePlay, keeps waiting.
                if (GameController.SPECIAL_EVENT)
                {
                    Debug.LogError("Trying to save user data but in wrong spot");
                    return;
                }
                else
                {
                    gameController.syncError = false;
                    gameController.syncComplete = true;
                }
            }
            else
            {
                foreach (var eachData in result.Data)
                {
                    Debug.Log("    " + eachData.Key + " == " + eachData.Value.Value);
                    if (eachData.Key == "Maingame")
                    {
                        try
                        {
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                gameController.syncError = false;
                gameController.syncComplete = true;
            }
        },
   (error) =>
   {
       Debug.Log("Got error retrieving user data:");
       Debug.Log(error.ErrorMessage);
       gameController.syncError = true;
       gameController.syncComplete = true;
   });
    }

    /// <summary>
    /// Compares the server "TC" currency with the local coin total. A higher server value becomes a
    /// coin reward only right after a coupon; local 100 and server 150 award 50. The gotCoupon flag
    /// is cleared once used so the reward is paid once.
    /// </summary>
    public void GetUserInventoryPF()
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            Debug.Log("Not Online / Not Logged In");
            gameController.syncError = true;
            gameController.syncComplete = true;
            return;
        }

        var request = new GetUserInventoryRequest();
        PlayFabClientAPI.GetUserInventory(request, (result) =>
        {
            Debug.Log("Got user inventory:");
            if ((result.VirtualCurrency == null) ||
                (result.VirtualCurrency.Count == 0))
            {
                Debug.Log("No user virtual currency available");
            }
            else
            {
                foreach (var eachData in result.VirtualCurrency)
                {
                    Debug.Log("    " + eachData.Key + " == " + eachData.Value + " ... " + gameController.gameState.totalCoin);
                    if (eachData.Key == "TC")
                    {
                        if (gameController.gameState.totalCoin < eachData.Value)
                        {
                            if (gotCoupon)
                            {
                                gotCoupon = false;
                                var diff = eachData.Value - gameController.gameState.totalCoin;
                                gameController.gui.ShowAlertPopup("VERY NICE! Here are " + diff + " Coins for your effort!");
                                gameController.UpdateCoin(diff, false);
                            }
                        }
                    }
                }
            }
        },
            (error) =>
            {
                Debug.Log("Got error retrieving inventory:");
                Debug.Log(error.ErrorMessage);
            });
    }

    /// <summary>
    /// Mirrors a local coin change on the server "TC" currency: negative amounts subtract, all
    /// others add, including zero. The cast truncates, so -12.7 subtracts 12 and 12.7 adds 12.
    /// </summary>
    public void UpdateCurrencyPF(double amount)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            return;
        }

        Debug.Log("Deal with currency TC " + amount);
        if (amount < 0)
        {
            var request = new SubtractUserVirtualCurrencyRequest
            {
                VirtualCurrency = "TC", Amount = (int)System.Math.Abs(amount)
            };
            try
            {
                PlayFabClientAPI.SubtractUserVirtualCurrency(request, (subresult) =>
                    {
                    },
                    (error) =>
                    {
                        Debug.Log("Got error updating currency:");
                        Debug.Log(error.ErrorMessage);
                    });
            }
            catch (SystemException e)
            {
                Debug.Log("Update Currency Exeption : " + e);
            }
        }
        else
        {
            var request = new AddUserVirtualCurrencyRequest
            {
                VirtualCurrency = "TC", Amount = (int)amount
            };
            PlayFabClientAPI.AddUserVirtualCurrency(request, (result) =>
                {
                },
                (error) =>
                {
                    Debug.Log("Got error updating currency:");
                    Debug.Log(error.ErrorMessage);
                });
        }
    }

    /// <summary>
    /// Logs every title data key and value from the server; nothing is stored.
    /// </summary>
    public void ClientGetTitleDataPF()
    {
        var request = new GetTitleDataRequest();
        PlayFabClientAPI.GetTitleData(request, (result) =>
        {
            Debug.Log("Got the following titleData:");
            foreach (var eachKeyValue in result.Data)
            {
                Debug.Log(eachKeyValue.Key + ": " + eachKeyValue.Value);
            }
        }, (error) =>
                {
                    Debug.Log("Got error getting titleData:");
                    Debug.Log(error.ErrorMessage);
                });
    }

    /// <summary>
    /// Redeems a coupon and, on success, sets gotCoupon and reloads the inventory, where the
    /// currency the coupon added is shown and credited locally. A rejected code shows the server's
    /// error message in a popup.
    /// </summary>
    public void UseCoupon(string couponCode)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            return;
        }

        var request =
            new RedeemCouponRequest() { CouponCode = couponCode }
                ;

        PlayFabClientAPI.RedeemCoupon(request, (result) =>
        {
            Debug.Log("Got the following coupon:" + result.GrantedItems);
            gotCoupon = true;
            GetUserInventoryPF();

        }, (error) =>
                {
                    Debug.Log("Got error getting coupon:");
                    Debug.Log(error.ErrorMessage);
                    gameController.gui.ShowAlertPopup("Coupon FAKE!! (" + error.ErrorMessage + ") Sad!");
                });
    }

    private void DidLaunchWithLocalNotificationEvent(CrossPlatformNotification _notification)
    {
        Debug.Log("Application did launch with local notification.");
    }

    private void DidLaunchWithRemoteNotificationEvent(CrossPlatformNotification _notification)
    {
        Debug.Log("Application did launch with remote notification.");
    }

    private void DidReceiveLocalNotificationEvent(CrossPlatformNotification _notification)
    {
        Debug.Log("Application received local notification.");
    }

    private void DidReceiveRemoteNotificationEvent(CrossPlatformNotification _notification)
    {
        Debug.Log("Application received remote notification.");
    }

    /// <summary>
    /// Logs the result of the remote notification registration; the device token is only printed.
    /// </summary>
    private void DidFinishRegisterForRemoteNotificationEvent(string _deviceToken, string _error)
    {
        Debug.Log(string.Format("Request to register for remote notification finished. Error = {0}.",
            _error.GetPrintableString()));
        Debug.Log("DeviceToken = " + _deviceToken);
    }

    private void RegisterNotificationTypes(NotificationType _notificationTypes)
    {
        NPBinding.NotificationService.RegisterNotificationTypes(_notificationTypes);
    }

    private NotificationType EnabledNotificationTypes()
    {
        return NPBinding.NotificationService.EnabledNotificationTypes();
    }

    private void RegisterForRemoteNotifications()
    {
        NPBinding.NotificationService.RegisterForRemoteNotifications();
    }

    private void UnregisterForRemoteNotifications()
    {
        NPBinding.NotificationService.UnregisterForRemoteNotifications();
    }

    private void CancelLocalNotification(string _notificationID)
    {
        NPBinding.NotificationService.CancelLocalNotification(_notificationID);
    }

    private void CancelAllLocalNotifications()
    {
        NPBinding.NotificationService.CancelAllLocalNotification();
    }

    private void ClearNotifications()
    {
        NPBinding.NotificationService.ClearNotifications();
    }

    /// <summary>
    /// Builds a one-off notification that fires the given number of seconds after the current local
    /// time; text and delay vary, while the title, sound, icon and user info are the same for every
    /// notification.
    /// </summary>
    private CrossPlatformNotification CreateNotification(string text, long _fireAfterSec,
        eNotificationRepeatInterval _repeatInterval)
    {
        // Add user info
        IDictionary _userInfo = new Dictionary<string, string>();
        _userInfo["data"] = "custom data";

        // iOS specific properties
        CrossPlatformNotification.iOSSpecificProperties _iosProperties = new CrossPlatformNotification.iOSSpecificProperties();
        _iosProperties.HasAction = true;
        _iosProperties.AlertAction = "alert action";

        // Android specific properties
        CrossPlatformNotification.AndroidSpecificProperties _androidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
        _androidProperties.ContentTitle = "Get Your Money!";
        _androidProperties.LargeIcon = "NativePlugins.png";

        // Create new instance
        return new CrossPlatformNotification()
        {
            AlertBody = text,
            FireDate = DateTime.Now.AddSeconds(_fireAfterSec), RepeatInterval = _repeatInterval,
            SoundName =
                "tremendous.mp3",
            UserInfo = _userInfo, iOSProperties = _iosProperties, AndroidProperties = _androidProperties
        };
    }

    /// <summary>
    /// Returns the plugin's id for the notification; callers keep it in ppi so it can be cancelled
    /// later.
    /// </summary>
    string ScheduleLocalNotification(CrossPlatformNotification _notification)
    {
        Debug.Log("Schedule Local");
        return NPBinding.NotificationService.ScheduleLocalNotification(_notification);
    }

    /// <summary>
    /// Shows the review prompt only when RateMyApp is enabled in the plugin settings.
    /// </summary>
    public void AskForReviewNow()
    {
        if (NPSettings.Utility.RateMyApp.IsEnabled)
        {
            NPBinding.Utility.RateMyApp.AskForReviewNow();
        }
    }
}
