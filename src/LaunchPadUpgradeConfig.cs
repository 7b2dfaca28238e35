using UnityEngine;

[CreateAssetMenu(fileName = "LaunchPadUpgradeConfig", menuName = "CustomAsset/LaunchPadUpgradeConfig", order = 3)]
[System.Serializable]
public class LaunchPadUpgradeConfig : ScriptableObject {
    /// <summary>
    /// At pad level L: cost = baseCost * costGrowth^(L-1), rocket capacity = baseCapacity *
    /// capacityGrowth^(L-1), load rate (cash per second) = baseLoadRate * loadRateGrowth^(L-1),
    /// rocket speed = min(maxSpeed, baseSpeed + speedPerLevel * (L-1)).
    /// </summary>
    public double baseCost, costGrowth, baseCapacity, capacityGrowth, baseLoadRate, loadRateGrowth;
    public float baseSpeed, speedPerLevel, maxSpeed;
}
