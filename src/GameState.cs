/*
 * Serializable record of the player's saved progress and settings, kept as public fields with
 * defaults; TurnToDict builds a string-to-string map from it by reflection and logs each entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

[Serializable]
public class GameState
{
    public int amountMultiplier = 1;
    public int cashMultiplier = 1;
    public int idleCashMultiplier = 1;
    public bool audio = true;
    public int incomeMultiplier = 1;
    public string planetConfigJSON;
    public int currentPlanetId;
    public double lifetimeEarnings = 0;
    public double lifetimeGold = 0;
    public double lastWatched = 0;
    public int vidWatched = 0;
    public double videoBonusTime = 0;
    public double totalCash = 0;
    public int totalCoin = 0;
    public bool audioOn = true;
    public bool sfxOn = true;
    public bool isQuickRocket = true;
    public GameController.TutorialStep tutorialStep;
    public double profitMultiplier = 1;
    public int loyalty = 0;
    public double numResets = 0.0;
    public double videoBonusTimeLeft = 0;
    public double lastWatchedVideoTime;
    public double videoBonusTimeLeft420;
    public bool facebookBonus;
    public bool fbConnected;
    public int videoWatched = 0;

    public bool unlockTutorialShown;
    public bool upInSmokeTutorialShown;

    /// <summary>
    /// Starts at Done, so a fresh state has the arrow tutorial finished unless something sets
    /// another step.
    /// </summary>
    public TutorialController.Arrowtutorial arrowTutorial = TutorialController.Arrowtutorial.Done;

    public LaunchPadData launchPadData = new LaunchPadData();
    public List<PlanetInfo.PlanetBooster> boosterList = new List<PlanetInfo.PlanetBooster>();

    public double GOSUnlockTimeLeft;

    public bool trackFacebookOff;

    /// <summary>
    /// Fixed at 500 flags; an index above 499 throws.
    /// </summary>
    public bool[] upgrades = new bool[500];

    public int planetBoostMultiplier = 1;

    /// <summary>
    /// Default is three days in seconds: 3 × 24 × 60 × 60 = 259200.
    /// </summary>
    public double welcomeTime = 3 * 24 * 60 * 60;

    public bool purchasedBefore;

    public bool synchedPlayfab;

    public bool isWelcomPackBought;

    public double gameFirstLaunchTime;

    public Dictionary<string, string> TurnToDict()
    {

        Dictionary<string, string> data = new Dictionary<string, string>();
        // GetProperties returns public properties only; the public members declared above are
        // fields, not properties, and are not visited.
        PropertyInfo[] properties = GetType().GetProperties();
        foreach (PropertyInfo property in properties)
        {
            Debug.Log(property.Name);
            // Each value is stored through ToString, so a null property value would throw here.
            data.Add(property.Name, property.GetValue(this, null).ToString());
        }

        // This second pass only logs the collected pairs and does not change the result.
        foreach (string nameProperty in data.Keys)
        {
            Debug.Log("nameProperty " + nameProperty + " value: " + data[nameProperty]);
        }

        return data;
    }


}
