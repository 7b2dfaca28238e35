/*
 * Wipes progress. ResetGame clears PlayerPrefs, restores each planet's config objects to their
 * starting values, then deletes the save file under persistentDataPath if one exists. Mine values
 * are copied from the constant tables by mine index, and every planet except the one with id 0 is
 * locked.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MenuItemController : MonoBehaviour
{
    public List<PlanetConfigurator> planetConfigs;


    public void ResetGame()
    {
        var gameDataFileName = Application.persistentDataPath + "/savedGames.gd";
        // Data is reset before the file check, so the configs and PlayerPrefs are cleared even
        // when no save file exists.
        ResetData();
        if (!File.Exists(gameDataFileName))
        {
            Debug.Log("path is empty");
            return;
        }
        File.Delete(gameDataFileName);
    }

    public void ResetData()
    {
        // Removes every PlayerPrefs key, not only the planet values.
        PlayerPrefs.DeleteAll();
        foreach (var planetConfig in planetConfigs)
        {
            ResetPlanetMines(planetConfig.businessConfig);
            ResetPlanet(planetConfig);
        }
    }

    private void ResetPlanet(PlanetConfigurator planetConfig)
    {
        planetConfig.PlanetInfo.planetLocked = true;

        planetConfig.PlanetInfo.launchPadLevel = 1;
        planetConfig.PlanetInfo.launchPadProfit = 0;
        planetConfig.PlanetInfo.totalExtractionPerSec = 0;
        planetConfig.PlanetInfo.planetEarnedSoFar = 0;
        planetConfig.PlanetInfo.stopTime = 0;
        planetConfig.PlanetInfo.timePassed =  0;
        planetConfig.PlanetInfo.multipliedCount = 0;
        planetConfig.PlanetInfo.planetBoostMultiplier = 0;

        // Planet 0 stays unlocked so that a reset game has a starting planet.
        if (planetConfig.PlanetInfo.planetId == 0)
        {
            planetConfig.PlanetInfo.planetLocked = false;
        }
    }

    private void ResetPlanetMines(BusinessScriptable business)
    {
        int specialMinesIndex = 0;
        for (int i = 0; i < business.business.Length; i++)
        {
            // Only the first mine starts with one unit. The others start at 0.
            if (i == 0)
            {
                business.business[i].baseAmount = 1;
            }
            else
            {
                business.business[i].baseAmount = 0;
            }
            // The constant tables are indexed by mine position, so each one needs at least
            // business.Length entries.
            business.business[i].costPerCycle = DiggerJConstants.Constants.mineUnlockCosts[i];
            business.business[i].capacity = DiggerJConstants.Constants.mineCapacity[i];
            business.business[i].mineSpeedPerSec = DiggerJConstants.Constants.mineMiningSpeed[i];
            business.business[i].miners = 1;
            business.business[i].automatic = false;
            business.business[i].costForNext = 0;
            business.business[i].shaftProfit = 0;
            business.business[i].numCanAfford = 0;
            business.business[i].shaftManagerOn = false;
            business.business[i].booster = Business.ManagerType.None;
            business.business[i].boosterTime = 0;
            business.business[i].bonusLevel = Business.BonusLevel.Ten;
            // specialMineIndexes is walked in step with i, so it is expected in ascending order.
            // The cost comes from the special mine counter, while the unlock time comes from the
            // mine index.
            if (i == DiggerJConstants.Constants.specialMineIndexes[specialMinesIndex])
            {
                business.business[i].specialMine = true;
                business.business[i].specialMineUnlocked = false;
                business.business[i].unlockStartTime = 0;
                business.business[i].specialMineUnlockCost = DiggerJConstants.Constants.specialMineCosts[specialMinesIndex];
                business.business[i].specialMineUnlockTimeLeft = DiggerJConstants.Constants.specialMinesUnlockTime[i];

                specialMinesIndex++;
            }
        }
    }
}
