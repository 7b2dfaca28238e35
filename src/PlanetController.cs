/*
 * Holds per-planet data, buttons and configs indexed in parallel by planet id, and returns
 * per-planet values as arrays of five. _planets starts empty in Awake and must be filled through
 * Planets before ConfiguratePlanetButtons or any getter runs. Several getters refresh cached
 * arrays that later calls read: GetTotalCashToCollectFromAllPlanets and ResetPlanetStopTimes use
 * the last results of GetPlanetStates, GetPlanetsTotalExtractions and GetPlanetStopTimes, and
 * GetIfPlanetBlowedUpMax returns whatever GetPlanetIndexMultiplierAfter last set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DiggerJConstants;
using DG.Tweening;

public class PlanetController : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Index i of planetButtons, m_PlanetConfigs and _planets must all describe the same planet.
    /// </summary>
    [SerializeField] private Button[] planetButtons;
    [SerializeField] private List<PlanetConfigurator> m_PlanetConfigs;
    [SerializeField] private PlanetConfigurator m_DefaultPlanet;
    private PlanetConfigurator _currentPlanetConfigs;

    #endregion

    #region Methods

    public PlanetConfigurator CurrentPlanetConfigs {
        get { return _currentPlanetConfigs; }
        set { _currentPlanetConfigs = value; }
    }
     
    public PlanetConfigurator DefaultPlanet {
        get { return m_DefaultPlanet; }
    }

    PlanetController.PlanetHandler handler;
    private List<Planet> _planetsList;
    private PlanetInfo _currentPlanet;
    private List<PlanetInfo> _planets;

    public PlanetInfo CurrentPlanet {
        get { return _currentPlanet; }
        set { _currentPlanet = value; }
    }

    public List<PlanetInfo> Planets {
        get { return _planets; }
        set { _planets = value; }
    }

    public List<PlanetConfigurator> PlanetConfigs {
        get { return m_PlanetConfigs; }
    }

    public List<Planet> PlanetsList {
        get { return _planetsList; }
    }

    public void ConfiguratePlanetButtons() {
        _planetsList = new List<Planet>();
        // Loops over planetButtons.Length, so _planets and m_PlanetConfigs need at least as many
        // entries.
        for (int i = 0; i < planetButtons.Length; i++) {
            Planet planet = planetButtons[i].gameObject.GetComponent<Planet>();
            _planetsList.Add(planet);

            // A button without a Planet component still adds null to _planetsList, keeping indices
            // aligned, but nothing is initialized for it.
            if (planet != null && _planets[i] != null) {
                planet.InitializePlanet(_planets[i], m_PlanetConfigs[i]);
            }
        }
    }

    public PlanetConfigurator GetCurrentPlanetConfig(int planetId) {
        return m_PlanetConfigs[planetId];
    }

    public string GetCurrentPlanetName(int planetId) {
        return m_PlanetConfigs[planetId].PlanetInfo.name;
    }

    public int GetCurrentPlanetBlowUpLevel(int planetId) {
        return m_PlanetConfigs[planetId].PlanetInfo.multipliedCount;
    }

    public void SetPlanetUnlocked(int planetId) {
        _planets[planetId].planetLocked = false;
    }

    public void LaunchPlanetFromGalaxyPopup(int planetId) {
        planetButtons[planetId].gameObject.GetComponent<Planet>().LaunchPlanet();
    }

    public void BlowUpPlanet(int planetId) {
        planetButtons[planetId].gameObject.GetComponent<Planet>().ResetPlanetConfig();
        planetButtons[planetId].gameObject.GetComponent<Planet>().LaunchPlanet();
    }

    /// <summary>
    /// Pays idle income only after more than 120 units of GameController.UnixTimeNow have passed
    /// since stopTime, and then for the whole span: idleCash 2 with 300 elapsed gives 600, while
    /// 100 elapsed gives 0.
    /// </summary>
    private double WaitedEnoughToCollectCash(double idleCash, double stopTime) {
        double elapsedTime = GameController.UnixTimeNow() - stopTime;
        if (elapsedTime > 120)
        {
            return elapsedTime * idleCash;
        }
        return 0;
    }

    /// <summary>
    /// Refreshes and returns the shared planetStates array itself, so a caller holding it sees
    /// later refreshes.
    /// </summary>
    public PlanetInfo.PlanetState[] GetPlanetStates() {

        for (int i = 0; i < planetStates.Length; i++) {
            if (!_planets[i].planetLocked) {
                planetStates[i] = PlanetInfo.PlanetState.Unlocked;
            } else if(_planets[i].planetLocked) {
                planetStates[i] = PlanetInfo.PlanetState.Locked;
            }
        }
        return planetStates;
    }

    /// <summary>
    /// Cached per-planet arrays fixed at five entries; loops over them index _planets, so at least
    /// five planets must be loaded.
    /// </summary>
    private PlanetInfo.PlanetState[] planetStates = new PlanetInfo.PlanetState[5];
    double[] planetTotalExtractions = new double[5];
    double[] planetStopTimes = new double[5];
    double[] planetBlowUpCosts = new double[5];
    bool[] blowedUpMaxLevel = new bool[5];

    public double[] GetPlanetsTotalExtractions() {
        for (int i = 0; i < planetTotalExtractions.Length; i++) {
            PlanetInfo planet = _planets[i];
            planetTotalExtractions[i] = planet.totalExtractionPerSec;
        }
        return planetTotalExtractions;
    }

    /// <summary>
    /// Sums idle cash for every unlocked planet other than currentPlanetId using the cached states,
    /// extractions and stop times, so those three getters must be called first.
    /// </summary>
    public double GetTotalCashToCollectFromAllPlanets(int currentPlanetId) {
        double totalCash = 0;

        for (int i = 0; i < planetStates.Length; i++) {
            if (i != currentPlanetId && planetStates[i] == PlanetInfo.PlanetState.Unlocked)
                totalCash += WaitedEnoughToCollectCash(planetTotalExtractions[i], planetStopTimes[i]);
        }
        return totalCash;
    }

    public double[] GetPlanetsReadyToCollectCash() {
        double[] planetReadyToCollectCash = new double[5];

        // Loops over _planets.Count into an array of five; with fewer planets the trailing entries
        // stay zero.
        for (int i = 0; i < _planets.Count; i++) {
            planetReadyToCollectCash[i] = _planets[i].readyToCollect;

        }
        return planetReadyToCollectCash;
    }

    public double[] GetPlanetCostTexts() {
        double[] planetUnlockCosts = new double[5];

        for (int i = 0; i < planetUnlockCosts.Length; i++) {
            PlanetInfo planet = _planets[i];
            planetUnlockCosts[i] = planet.planetUnlockCost;
        }
        return planetUnlockCosts;
    }

    public double[] GetPlanetEarnedSoFar() {
        double[] planetEarnedSoFar = new double[5];

        for (int i = 0; i < planetEarnedSoFar.Length; i++) {
            PlanetInfo planet = _planets[i];
            planetEarnedSoFar[i] = planet.planetEarnedSoFar;
        }
        return planetEarnedSoFar;
    }

    public double[] GetPlanetNeedToEarnTexts() {
        double[] planetNeedToEarn = new double[5];

        for (int i = 0; i < planetNeedToEarn.Length; i++) {
            PlanetInfo planet = _planets[i];
            planetNeedToEarn[i] = planet.planetNeedToEarn;
        }
        return planetNeedToEarn;
    }

    public double[] GetPlanetBlowUpCosts() {
        for (int i = 0; i < planetBlowUpCosts.Length; i++) {
            PlanetInfo planet = _planets[i];
            // A multipliedCount at or past the end of planetPrestigeCost means no further blow-up
            // and is stored as -1; for example, three costs with multipliedCount 3 gives -1.
            if (planet.multipliedCount >= planet.planetPrestigeCost.Length)
                planetBlowUpCosts[i] = -1;
            else
                planetBlowUpCosts[i] = planet.planetPrestigeCost[planet.multipliedCount];
        }

        return planetBlowUpCosts;
    }

    public bool[] GetIfPlanetBlowedUpMax() {
        return blowedUpMaxLevel;
    }

    /// <summary>
    /// Uses incomeMultipliers[multipliedCount] directly, so multipliedCount must be a valid index.
    /// </summary>
    public int[] GetPlanetIndexMultiplierBefore() {
        int[] planetIndexMultiplierBefore = new int[5];

        for (int i = 0; i < planetIndexMultiplierBefore.Length; i++) {
            PlanetInfo planet = _planets[i];
            planetIndexMultiplierBefore[i] = planet.incomeMultipliers[planet.multipliedCount];
        }
        return planetIndexMultiplierBefore;
    }

    public int[] GetPlanetIndexMultiplierAfter() {
        int[] planetIndexMultiplierAfter = new int[5];

        for (int i = 0; i < planetIndexMultiplierAfter.Length; i++) {
            PlanetInfo planet = _planets[i];
            // At the last multiplier the current value is repeated and the planet is flagged as
            // maxed, otherwise the next value is used: with multipliers {1,2,4}, count 2 gives 4
            // and true, while count 1 gives 4 and false.
            if (planet.multipliedCount == planet.incomeMultipliers.Length - 1) {
                planetIndexMultiplierAfter[i] = planet.incomeMultipliers[planet.multipliedCount];
                blowedUpMaxLevel[i] = true;
            } else {
                planetIndexMultiplierAfter[i] = planet.incomeMultipliers[planet.multipliedCount + 1];
                blowedUpMaxLevel[i] = false;
            }
        }
        return planetIndexMultiplierAfter;
    }

    public Sprite[] GetPlanetSprites() {
        Sprite[] planetSprites = new Sprite[5];
        for (int i = 0; i < planetSprites.Length; i++) {
            planetSprites[i] = planetButtons[i].GetComponent<Button>().image.sprite;
        }
        return planetSprites;
    }

    public string[] GetPlanetNames() {
        string[] planetNames = new string[5];

        for (int i = 0; i < planetNames.Length; i++) {
            planetNames[i] = m_PlanetConfigs[i].PlanetInfo.name;
        }

        return planetNames;
    }

    /// <summary>
    /// Refreshes planetBlowUpCosts first, then marks a planet affordable only when its cost is
    /// positive and totalCash is strictly greater: cost 1000 with cash 1000 is false, and the -1
    /// maxed marker is never affordable.
    /// </summary>
    public bool[] GetPlanetAffordToBlowUp(double totalCash) {
        GetPlanetBlowUpCosts();

        bool[] planetBlowUpAfordables = new bool[5];
        for (int i = 0; i < planetBlowUpAfordables.Length; i++) {
            if (planetBlowUpCosts[i] > 0 && totalCash > planetBlowUpCosts[i]) {
                planetBlowUpAfordables[i] = true;
            } else {
                planetBlowUpAfordables[i] = false;
            }
        }
        return planetBlowUpAfordables;
    }

    public double[] GetPlanetStopTimes() {
        for (int i = 0; i < planetStopTimes.Length; i++) {
            planetStopTimes[i] = _planets[i].stopTime;
        }

        return planetStopTimes;
    }

    /// <summary>
    /// Stamps the current time as the stop time on planets marked unlocked in the cached
    /// planetStates, so GetPlanetStates must have run first.
    /// </summary>
    public void ResetPlanetStopTimes() {
        for (int i = 0; i < 5; i++) {
            if (planetStates[i] == PlanetInfo.PlanetState.Unlocked) {
                _planets[i].stopTime = GameController.UnixTimeNow();
            }
        }
    }

    /// <summary>
    /// Shows every button and then hides the first, the same result as a click on button 0.
    /// </summary>
    public void ResetPlanets() {
        SetAllButtonsActive();
        planetButtons[0].gameObject.SetActive(false);
    }

    /// <summary>
    /// Only one handler is kept; a later call replaces the earlier one.
    /// </summary>
    public void SetHandler(PlanetController.PlanetHandler handler)
    {
        this.handler = handler;
    }

    public delegate void PlanetHandler(int result);

    private void SetResult(int result)
    {
        if (handler != null)
        {
            handler(result);
        }
    }

    private void SetAllButtonsActive() {
        foreach (var button in planetButtons) {
            button.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// After a click only the clicked button is hidden and all the others are shown.
    /// </summary>
    private void OnPlanetButtonClicked(Button button) {
        SetAllButtonsActive();
        button.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each lambda captures its own button, because a foreach variable is fresh on every iteration.
    /// </summary>
    private void Awake() {
        _planets = new List<PlanetInfo>();

        foreach (var button in planetButtons) {
            button.onClick.AddListener(() => {
                OnPlanetButtonClicked(button);
            });
        }
    }
    #endregion
}
