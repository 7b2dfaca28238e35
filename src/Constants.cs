using System.Collections.Generic;

namespace DiggerJConstants
{
    /// <summary>
    /// Fixed game tables. The mine tables are indexed by shaft position and have one entry for each
    /// of the 20 shafts a planet holds.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Seconds between rockets. It must stay above twice the launch pad's top rocket speed and
        /// above the collector's round trip, and a quarter of it is the quick-rocket wait.
        /// </summary>
        public const float rocketWaitTime = 30f;

        public const int dayInSeconds = 86400;

        public const int launchPadMaxLevel = 2400;

        /// <summary>
        /// Launch pad bonus bands: Value[0] is the first level of the band, Value[1] the first level
        /// past it.
        /// </summary>
        public static readonly Dictionary<int, int[]> launchPadBonusLevelAmounts = new Dictionary<int, int[]>
        {
            { 0, new int[] { 10, 25 } },
            { 1, new int[] { 25, 50 } },
            { 2, new int[] { 50, 100 } },
            { 3, new int[] { 100, 200 } },
            { 4, new int[] { 200, 400 } },
            { 5, new int[] { 400, 800 } },
            { 6, new int[] { 800, 1600 } },
            { 7, new int[] { 1600, 2400 } },
        };

        /// <summary>
        /// Percent of the bar filled per level in each band of launchPadBonusLevelAmounts (same keys),
        /// 100 divided by the band's width, so the bar fills once per band.
        /// </summary>
        public static readonly Dictionary<int, float> launchPadBonusLevelfillerAmounts = new Dictionary<int, float>
        {
            { 0, 100f / 15f },
            { 1, 4f },
            { 2, 2f },
            { 3, 1f },
            { 4, 0.5f },
            { 5, 0.25f },
            { 6, 0.125f },
            { 7, 0.125f },
        };

        /// <summary>
        /// Cash to unlock each shaft; shaft 0 starts unlocked, so its entry is its first upgrade cost.
        /// </summary>
        public static readonly double[] mineUnlockCosts =
        {
            10, 600, 4800, 38000, 3.1e5, 2.5e6, 2e7, 1.6e8, 1.3e9, 1e10,
            8.1e10, 6.4e11, 5.2e12, 4.1e13, 3.3e14, 2.6e15, 2.1e16, 1.7e17, 1.4e18, 1.1e19
        };

        /// <summary>
        /// Cash a drill bot brings up per drill cycle at level 1.
        /// </summary>
        public static readonly double[] mineCapacity =
        {
            5, 30, 180, 1100, 6500, 39000, 2.3e5, 1.4e6, 8.4e6, 5e7,
            3e8, 1.8e9, 1.1e10, 6.5e10, 3.9e11, 2.4e12, 1.4e13, 8.5e13, 5.1e14, 3e15
        };

        /// <summary>
        /// Cash mined per second at level 1.
        /// </summary>
        public static readonly double[] mineMiningSpeed =
        {
            1.25, 7.5, 45, 280, 1600, 9800, 58000, 3.5e5, 2.1e6, 1.2e7,
            7.5e7, 4.5e8, 2.8e9, 1.6e10, 9.8e10, 6e11, 3.5e12, 2.1e13, 1.3e14, 7.5e14
        };

        /// <summary>
        /// Shaft indexes of the special mines, ascending, followed by one entry past every shaft
        /// that no shaft index ever matches.
        /// </summary>
        public static readonly int[] specialMineIndexes = { 4, 9, 14, 19, 1000 };

        /// <summary>
        /// Cash to start a special mine's unlock timer, by special-mine counter (the order in
        /// specialMineIndexes).
        /// </summary>
        public static readonly double[] specialMineCosts = { 3.1e5, 1e10, 3.3e14, 1.1e19 };

        /// <summary>
        /// Unlock time in seconds, by shaft index; non-zero exactly at the special mines (2, 4, 8
        /// and 12 hours).
        /// </summary>
        public static readonly double[] specialMinesUnlockTime =
        {
            0, 0, 0, 0, 7200, 0, 0, 0, 0, 14400,
            0, 0, 0, 0, 28800, 0, 0, 0, 0, 43200
        };

        /// <summary>
        /// Local x of each shaft, where the collector stops; the launch pad is at -3400.
        /// </summary>
        public static readonly float[] mineXPositions =
        {
            -2300f, -1200f, -100f, 1000f, 2100f, 3200f, 4300f, 5400f, 6500f, 7600f,
            8700f, 9800f, 10900f, 12000f, 13100f, 14200f, 15300f, 16400f, 17500f, 18600f
        };

        /// <summary>
        /// Timed boosters sold for coins: price in coins, duration in seconds, duration as shown
        /// (hours, or days when longer than a day) and income multiplier (2, 10 or 50).
        /// VideoBoost is also what a watched boost video grants.
        /// </summary>
        public static readonly Dictionary<State.StoreItem, int[]> storeItemWithTimes = new Dictionary<State.StoreItem, int[]>
        {
            { State.StoreItem.Boost2x1Hour, new int[] { 70, 3600, 1, 2 } },
            { State.StoreItem.VideoBoost, new int[] { 120, 14400, 4, 2 } },
            { State.StoreItem.Boost10x1Hour, new int[] { 250, 3600, 1, 10 } },
            { State.StoreItem.Boost50x1Hour, new int[] { 900, 3600, 1, 50 } },
            { State.StoreItem.Boost2x2Days, new int[] { 500, 172800, 2, 2 } },
        };

        /// <summary>
        /// Coins-for-cash offers: price in coins and the seconds of idle income paid. The keys
        /// differ from every storeItemWithTimes key.
        /// </summary>
        public static readonly Dictionary<int, int[]> storeItemPrices = new Dictionary<int, int[]>
        {
            { 100, new int[] { 100, dayInSeconds } },
        };

        public static readonly string[] tutorialTexts =
        {
            "Upgrade your mine to dig more cash!",
            "Spend your gold on a boost for all mines!"
        };
    }
}
