/*
 * A serializable record of one planet's state and economy values: lock flag, launch-pad level and
 * profit, extraction rate, costs, timing, multipliers, earnings and its business array. Nested
 * enums name the planet states and booster tiers, and PlanetBooster pairs a tier with a duration
 * and maps each tier to a multiplier.
 */
using UnityEngine;

[System.Serializable]
public class PlanetInfo {

	public int planetId;
	public string name;
	public bool planetLocked;
	public int planetMineAnimationIndex = 0;
	public int launchPadLevel = 0;
	public double launchPadProfit = 0;
	public double totalExtractionPerSec;
	public double planetUnlockCost;
	public double[] planetPrestigeCost;
	public double stopTime;
	public double timePassed = 0;
	public int multipliedCount = 0;
	public int[] incomeMultipliers;
	public int planetBoostMultiplier = 1;
	public double planetNeedToEarn = 0;
	public double planetEarnedSoFar = 0;
	public double readyToCollect = 0;

	public Business[] businessConfig;


	public enum PlanetState
	{
		Locked,
		Unlocked
	}

	public enum PlanetBoosterType
	{
		Two,
		Ten,
		Fifty
	}

	[System.Serializable]
	public class PlanetBooster
	{
		public PlanetBoosterType type;
		public double boostDuration;

		public PlanetBooster(PlanetBoosterType type,double boostDuration)
		{
			this.type = type;
			this.boostDuration = boostDuration;
		}

		/// <summary>
		/// Reads the argument, not the instance's own type field. Two, Ten and Fifty map to 2, 10
		/// and 50, and any other value leaves the default of 1.
		/// </summary>
		public int GetMultiplierByType(PlanetBoosterType type)
		{
			int mul = 1;
			switch (type)
			{
				case PlanetBoosterType.Two:
					mul = 2;
					break;
				case PlanetBoosterType.Ten:
					mul =10 ;
					break;
				case PlanetBoosterType.Fifty:
					mul =  50;
					break;

			}
			return mul;
		}

		public PlanetBooster Clone()
		{
			return new PlanetBooster(type, boostDuration);
		}
	}
}
