/// <summary>
/// Names for the store's timed boosters; each value is the key of its entry in
/// DiggerJConstants.Constants.storeItemWithTimes.
/// </summary>
public static class State
{
    public enum StoreItem
    {
        Boost2x1Hour = 1,
        VideoBoost = 2,
        Boost10x1Hour = 3,
        Boost50x1Hour = 4,
        Boost2x2Days = 5,
    }
}
