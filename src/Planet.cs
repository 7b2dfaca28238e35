/*
 * A clickable planet. InitializePlanet(PlanetInfo, PlanetConfigurator) stores its data, and a
 * later button click hands that data to GameController to load and initialize. ResetPlanetConfig
 * resets the planet's mine counts, flags and launch pad. It also grants coins, charges the
 * prestige cost at the current multiplier step and moves to the next income multiplier.
 * CreatePlanetBooster builds a booster from the store item table.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Planet : MonoBehaviour
{
    public delegate void BoosterChangedDelegate();
    public static event BoosterChangedDelegate BoosterChangedEvent;


    PlanetInfo _planet;
    PlanetConfigurator _configs;


    public void LaunchPlanet()
    {
        InitializePlanet();
    }

    public void ResetPlanetConfig()
    {
        for (int i = 0; i < _planet.businessConfig.Length; i++)
        {
            if (i == 0)
            {
                _planet.businessConfig[i].baseAmount = 1;
            }
            else
            {
                _planet.businessConfig[i].baseAmount = 0;
            }
            _planet.businessConfig[i].miners = 1;
            _planet.businessConfig[i].automatic = false;
            _planet.businessConfig[i].costForNext = 0;
            _planet.businessConfig[i].shaftProfit = 0;
            _planet.businessConfig[i].numCanAfford = 0;
            _planet.businessConfig[i].shaftManagerOn = false;
            _planet.businessConfig[i].booster = Business.ManagerType.None;
            _planet.businessConfig[i].bonusLevel = Business.BonusLevel.Ten;
            if (_planet.businessConfig[i].specialMine)
            {
                _planet.businessConfig[i].specialMineUnlocked = false;
                _planet.businessConfig[i].unlockStartTime = 0;
                // Only special mines get their unlock state and time restored, with the time taken
                // from the table at the mine's index.
                _planet.businessConfig[i].specialMineUnlockTimeLeft = DiggerJConstants.Constants.specialMinesUnlockTime[i];
            }
        }
        GameController.Instance.UpdateCoin(200, true);
        // The cost is taken at the current multipliedCount before the count is raised. The count
        // stops at incomeMultipliers.Length - 1. With three multipliers it goes 0, 1, 2 and stays
        // at 2, so later resets charge the last cost.
        GameController.Instance.UpdateCash(-_planet.planetPrestigeCost[_planet.multipliedCount], false);
        if (_planet.multipliedCount < _planet.incomeMultipliers.Length - 1)
        {
            _planet.multipliedCount++;
        }
        _planet.launchPadLevel = 1;
        _planet.launchPadProfit = 0;
        _planet.totalExtractionPerSec = 0;
        GameController.Instance.ResetOdeePosition();
    }

    public PlanetInfo.PlanetBooster CreatePlanetBooster(int id)
    {
        // The booster type comes from the last value of the store item's entry, and the second
        // argument from its element at index 1.
        return new PlanetInfo.PlanetBooster(CheckBoosterType(id), DiggerJConstants.Constants.storeItemWithTimes[(State.StoreItem)id][1]);

    }

    PlanetInfo.PlanetBoosterType CheckBoosterType(int id)
    {
        switch (DiggerJConstants.Constants.storeItemWithTimes[(State.StoreItem)id].Last())
        {
            case 2:
                return PlanetInfo.PlanetBoosterType.Two;
            case 10:
                return PlanetInfo.PlanetBoosterType.Ten;
            case 50:
                return PlanetInfo.PlanetBoosterType.Fifty;
            // Values other than 2, 10 and 50 fall back to the Two type.
            default:
                return PlanetInfo.PlanetBoosterType.Two;
        }
    }

    public void InitializePlanet(PlanetInfo planetInfo, PlanetConfigurator configs)
    {
        _planet = planetInfo;
        _configs = configs;
    }

    void InitializePlanet()
    {
        // Without a GameController instance the click does nothing.
        if(GameController.Instance == null)
        {
            return;
        }

        GameController.Instance.IsInBackground = false;
        GameController.Instance.LoadPlanet(_planet,_configs);
        GameController.Instance.Initialize();
    }

    void Awake ()
    {
        // Needs a Button on the same object. Each click calls LaunchPlanet.
        transform.GetComponent<Button>().onClick.AddListener(LaunchPlanet);
    }
}
