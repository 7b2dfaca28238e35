using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Save and load (savedGames.gd), welcome back after time away, and the full reset.
/// </summary>
public partial class GameController
{
    /// <summary>
    /// The save file: the game state (the planets go in its planetConfigJSON) and the current
    /// pad through LaunchPadData.Serialize.
    /// </summary>
    [Serializable]
    private class SaveData
    {
        public GameState gameState;
        public string launchPad;
    }

    /// <summary>
    /// One planet: its PlanetInfo without the businesses, each business through
    /// Business.Serialize, and the special-mine fields that string leaves out.
    /// </summary>
    [Serializable]
    private class SavedPlanet
    {
        public string info;
        public string[] businesses;
        public string[] specialMines;
    }

    [Serializable]
    private class SavedPlanets
    {
        public List<SavedPlanet> planets = new List<SavedPlanet>();
    }

    [SerializeField] private float saveInterval = 30f;

    private List<PlanetInfo> planets = new List<PlanetInfo>();
    private double pendingEarnings;
    private bool resetting;

    private static string SavePath
    {
        get { return Application.persistentDataPath + "/savedGames.gd"; }
    }

    /// <summary>
    /// Fills the planets from the five planet configurations and, when a save exists, puts the
    /// saved values over them. Without a save a new game starts at the Welcome step. Returns
    /// whether a save was read.
    /// </summary>
    private bool LoadGame()
    {
        List<PlanetConfigurator> configs = planetController.PlanetConfigs;
        planets.Clear();
        foreach (PlanetConfigurator config in configs)
        {
            planets.Add(config.PlanetInfo);
        }

        if (!File.Exists(SavePath))
        {
            NewGame();
            return false;
        }

        SaveData data = JsonUtility.FromJson<SaveData>(File.ReadAllText(SavePath));
        gameState = data.gameState;
        gameState.launchPadData.Deserialize(data.launchPad);

        SavedPlanets saved = JsonUtility.FromJson<SavedPlanets>(gameState.planetConfigJSON);
        for (int i = 0; i < saved.planets.Count && i < planets.Count; i++)
        {
            PlanetInfo planet = planets[i];
            Business[] businessConfig = planet.businessConfig;
            JsonUtility.FromJsonOverwrite(saved.planets[i].info, planet);
            planet.businessConfig = businessConfig;

            for (int j = 0; j < businessConfig.Length && j < saved.planets[i].businesses.Length; j++)
            {
                businessConfig[j].Deserialize(saved.planets[i].businesses[j]);
                string[] special = saved.planets[i].specialMines[j].Split(';');
                businessConfig[j].specialMineUnlocked = bool.Parse(special[0]);
                businessConfig[j].specialMineUnlockTimeLeft = double.Parse(special[1]);
                businessConfig[j].unlockStartTime = double.Parse(special[2]);
            }
        }

        // Boosters run down while the game is closed too.
        UpdateBoosters(UnixTimeNow() - planets[gameState.currentPlanetId].stopTime);
        return true;
    }

    private void NewGame()
    {
        gameState = new GameState();
        gameState.tutorialStep = TutorialStep.Welcome;
        gameState.gameFirstLaunchTime = UnixTimeNow();
        gameState.currentPlanetId = 0;
    }

    /// <summary>
    /// Writes savedGames.gd and hands the state to the server. The current planet's stop time is
    /// stamped, so a start after this save knows how long the game was away.
    /// </summary>
    public void SaveGame()
    {
        if (!loaded || resetting)
        {
            return;
        }

        CurrentPlanet.launchPadProfit = gameState.launchPadData.launchPadProfit;
        // While paused the stamp of the pause stays, so the time away counts from it.
        if (!paused)
        {
            CurrentPlanet.stopTime = UnixTimeNow();
        }

        SavedPlanets saved = new SavedPlanets();
        foreach (PlanetInfo planet in planets)
        {
            Business[] businessConfig = planet.businessConfig;
            SavedPlanet savedPlanet = new SavedPlanet();
            savedPlanet.businesses = new string[businessConfig.Length];
            savedPlanet.specialMines = new string[businessConfig.Length];
            for (int j = 0; j < businessConfig.Length; j++)
            {
                savedPlanet.businesses[j] = businessConfig[j].Serialize();
                savedPlanet.specialMines[j] = businessConfig[j].specialMineUnlocked + ";" + businessConfig[j].specialMineUnlockTimeLeft + ";" + businessConfig[j].unlockStartTime;
            }
            planet.businessConfig = null;
            savedPlanet.info = JsonUtility.ToJson(planet);
            planet.businessConfig = businessConfig;
            saved.planets.Add(savedPlanet);
        }
        gameState.planetConfigJSON = JsonUtility.ToJson(saved);

        SaveData data = new SaveData();
        data.gameState = gameState;
        data.launchPad = gameState.launchPadData.Serialize();
        File.WriteAllText(SavePath, JsonUtility.ToJson(data));

        platformUtils.SetUserDataPF();
    }

    private IEnumerator SaveEveryInterval()
    {
        while (true)
        {
            yield return new WaitForSeconds(saveInterval);
            SaveGame();
        }
    }

    private void OnApplicationQuit()
    {
        SaveGame();
    }

    /// <summary>
    /// Pausing saves; resuming shows what the idle rate earned while away, unless the app only
    /// went to the background for an ad or a purchase.
    /// </summary>
    private void OnPause(bool pause)
    {
        paused = pause;
        IsInBackground = pause;
        if (!loaded)
        {
            return;
        }

        if (pause)
        {
            CurrentPlanet.stopTime = UnixTimeNow();
            SaveGame();
            return;
        }

        double away = UnixTimeNow() - CurrentPlanet.stopTime;
        UpdateBoosters(away);
        // A paid special mine counts down in the background too, from the stamp of its last tick.
        foreach (Business business in CurrentPlanet.businessConfig)
        {
            if (business.specialMineUnlocked && business.specialMineUnlockTimeLeft > 0)
            {
                business.specialMineUnlockTimeLeft -= UnixTimeNow() - business.unlockStartTime;
                business.unlockStartTime = UnixTimeNow();
            }
        }
        if (!platformUtils.goingToBackgroundForAd && !IsIapAdsActiveted)
        {
            ShowWelcomeBack(away);
        }
        IsIapAdsActiveted = false;
        CurrentPlanet.stopTime = UnixTimeNow();
    }

    /// <summary>
    /// After more than two minutes away, offers the current planet's idle earnings: collect adds
    /// them, the double button adds twice as much after a finished ad.
    /// </summary>
    private void ShowWelcomeBack(double away)
    {
        if (away <= 120)
        {
            return;
        }

        earnedWhileAway(away * IdleCashPerSec());
        Facade.I.Popups.ShowWelcomeBackPopup(CurrentPlanet.name, away, pendingEarnings, (result) => {
            double amount = pendingEarnings;
            earnedWhileAway(0);
            if (result == WelcomeBackPopup.Result.CollectEarning)
            {
                UpdateCash(amount);
            }
            else
            {
                platformUtils.PlayVideoAd((success) => {
                    UpdateCash(success ? 2 * amount : amount);
                }, "Welcome Back Double");
            }
        });
    }

    /// <summary>
    /// Records the current planet's idle cash waiting to be collected; 0 drops it (the galaxy map
    /// restarts the planet's idle clock instead).
    /// </summary>
    public void earnedWhileAway(double amount)
    {
        pendingEarnings = amount;
        CurrentPlanet.readyToCollect = amount;
    }

    /// <summary>
    /// Wipes the save and the planets' progress and starts over from the loading scene.
    /// </summary>
    public void FullResetGame()
    {
        resetting = true;
        loaded = false;
        menuItemController.ResetGame();
        if (File.Exists(SavePath))
        {
            File.Delete(SavePath);
        }
        // The new scene's PlatformUtils must set itself up again.
        PlatformUtils.started = false;
        SceneManager.LoadSceneAsync(0);
    }
}
