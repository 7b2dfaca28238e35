/*
 * Holds the saved state of one mine (Business) and of the launch pad (LaunchPadData) as public
 * fields, and turns each into a single semicolon-joined string and back. Serialize writes a fixed
 * list of fields in a fixed order, and Deserialize splits the string and reads the parts back by a
 * running index. The two lists must therefore keep the same order and length. A field missing from
 * Serialize is not restored by Deserialize and keeps whatever the object already holds.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

[System.Serializable]
public class Business {
    /// <summary>
    /// The members carry the explicit numbers shown, not 0 to 7. Serialize writes the member name,
    /// and Enum.Parse also accepts a bare number, so a value with no member name still round-trips.
    /// The default 0 of bonusLevel is such a value.
    /// </summary>
    public enum BonusLevel {
        Ten = 10,
        TwentyFive = 25,
        Fifty = 50,
        Hundred = 100,
        TwoHundred = 200,
        FourHundred = 400,
        EightHundred = 799,
        Maximum = 800,
    }

    public enum ManagerType {
        None = 0,
        DrillingSpeedBoost = 1,
        MovementSpeedBoost = 2,
        UpgradeCostBoost = 3,
    }

    public string id;
    public string name;
    public bool specialMine;
    public bool specialMineUnlocked = false;
    public double specialMineUnlockTimeLeft = 0;
    public double specialMineUnlockCoinCount = 0;
    public double specialMineUnlockCost = 0;
    public double unlockStartTime = 0;
    public int baseAmount;
    public int upgradeAmount;
    public double profitPerCycle;
    public double costPerCycle;
    public bool automatic;
    public bool discount;
    public double cooldownTime;
    public double currentTime;
    public double coeffecient;
    public int lastBonusAmount;
    public int nextBonusIndex = -1;
    public int numCanAfford;
    public double costForNext;
    public int coin;
    public int miners;
    public double walkSpeed;
    public double mineSpeedPerSec;
    public double capacity;
    public double shaftProfit;
    public bool shaftManagerOn;
    public double shaftManagerCost;
    public DateTime boostEndTime;
    public ManagerType booster;
    public double boosterTime;
    public BonusLevel bonusLevel;

    /// <summary>
    /// Joins 27 fields with ';' and does no escaping, so a semicolon inside id or name would shift
    /// every later field when read back. Numbers, bools and the DateTime are written in the current
    /// culture's default text form, which the Parse calls read back under the same culture.
    /// DateTime's default form keeps whole seconds only. specialMine, the specialMineUnlock fields
    /// and unlockStartTime are not written.
    /// </summary>
    public string Serialize() {
        return
            id + ";" + name + ";" + baseAmount + ";" + upgradeAmount + ";" + profitPerCycle + ";" +
            costPerCycle + ";" + automatic + ";" + discount + ";" + cooldownTime + ";" +
            currentTime + ";" + coeffecient + ";" + lastBonusAmount + ";" + nextBonusIndex + ";" + numCanAfford + ";" +
            costForNext + ";" + coin + ";" + miners + ";" + walkSpeed + ";" + mineSpeedPerSec + ";" + capacity + ";" + shaftProfit + ";" +
            shaftManagerOn + ";" + shaftManagerCost + ";" + boostEndTime + ";" + booster + ";" + boosterTime + ";" + bonusLevel;
    }
    /// <summary>
    /// Reads the parts in exactly the order Serialize writes them, and offs moves forward once per
    /// field. A string with fewer than 27 parts throws IndexOutOfRangeException. A malformed value
    /// makes its Parse call throw, and the fields read before it stay overwritten. Parts after the
    /// 27th are ignored.
    /// </summary>
    public void Deserialize(string s) {
        string[] splitString = s.Split(';');
        int offs = 0;
        id = splitString[offs++];
        name = splitString[offs++];
        baseAmount = int.Parse(splitString[offs++]);
        upgradeAmount = int.Parse(splitString[offs++]);
        profitPerCycle = double.Parse(splitString[offs++]);
        costPerCycle = double.Parse(splitString[offs++]);
        // bool.ToString produces "True" or "False", and bool.Parse accepts both.
        automatic = bool.Parse(splitString[offs++]);
        discount = bool.Parse(splitString[offs++]);
        cooldownTime = double.Parse(splitString[offs++]);
        currentTime = double.Parse(splitString[offs++]);
        coeffecient = double.Parse(splitString[offs++]);
        lastBonusAmount = int.Parse(splitString[offs++]);
        nextBonusIndex = int.Parse(splitString[offs++]);
        numCanAfford = int.Parse(splitString[offs++]);
        costForNext = double.Parse(splitString[offs++]);
        coin = int.Parse(splitString[offs++]);
        miners = int.Parse(splitString[offs++]);
        walkSpeed = double.Parse(splitString[offs++]);
        mineSpeedPerSec = double.Parse(splitString[offs++]);
        capacity = double.Parse(splitString[offs++]);
        shaftProfit = double.Parse(splitString[offs++]);
        shaftManagerOn = bool.Parse(splitString[offs++]);
        shaftManagerCost = double.Parse(splitString[offs++]);
        boostEndTime = DateTime.Parse(splitString[offs++]);
        booster = (ManagerType)System.Enum.Parse(typeof(ManagerType), splitString[offs++]);
        boosterTime = double.Parse(splitString[offs++]);
        bonusLevel = (BonusLevel)System.Enum.Parse(typeof(BonusLevel), splitString[offs++]);
    }
}

[System.Serializable]
public class LaunchPadData {
    public int baseAmount = 1;
    public int numCanAfford;
    public double coefficient = 1.1;
    public double launchPadProfit;
    public double rocketProfit;
    public double launchPadCost = 480;
    public double rocketLoadPerSec = 151;
    public double rocketCapacity = 606;
    public double rocketCapacityCoefficient = 1.4;
    public int rocketCount = 1;
    public double rocketSpeed;
    public int coin;
    public double fetchBotCurrentLoad = 0;

    /// <summary>
    /// Joins 12 fields in the order Deserialize reads them. fetchBotCurrentLoad is left out, so a
    /// round trip leaves it at the value the object already holds, which is 0 on a new instance.
    /// </summary>
    public string Serialize() {
        return
            baseAmount + ";" + numCanAfford + ";" + coefficient + ";" + launchPadProfit + ";" +
            rocketProfit + ";" + launchPadCost + ";" + rocketLoadPerSec + ";" + rocketCapacity + ";" + rocketCapacityCoefficient + ";" +
            rocketCount + ";" + rocketSpeed + ";" + coin;
    }
    /// <summary>
    /// Uses the same positional scheme as Business.Deserialize. Fewer than 12 parts, or a malformed
    /// number, throws partway through and leaves the earlier fields already set.
    /// </summary>
    public void Deserialize(string s) {
        string[] splitString = s.Split(';');
        int offs = 0;
        baseAmount = int.Parse(splitString[offs++]);
        numCanAfford = int.Parse(splitString[offs++]);
        coefficient = double.Parse(splitString[offs++]);
        launchPadProfit = double.Parse(splitString[offs++]);
        rocketProfit = double.Parse(splitString[offs++]);
        launchPadCost = double.Parse(splitString[offs++]);
        rocketLoadPerSec = double.Parse(splitString[offs++]);
        rocketCapacity = double.Parse(splitString[offs++]);
        rocketCapacityCoefficient = double.Parse(splitString[offs++]);
        rocketCount = int.Parse(splitString[offs++]);
        rocketSpeed = double.Parse(splitString[offs++]);
        coin = int.Parse(splitString[offs++]);
    }
}
