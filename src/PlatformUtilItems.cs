using System;

/// <summary>
/// What PlatformUtils keeps on the device besides the game state: the ids of the scheduled
/// reminder notifications (id1..id6) and of the mine-unlock notification, and copies of a few
/// game flags.
/// </summary>
[Serializable]
public class PlatformUtilItems
{
    public string id1;
    public string id2;
    public string id3;
    public string id4;
    public string id5;
    public string id6;
    public string unlock;
    public double timeToUnlock;
    public double videoBonusTimeLeft420;
    public bool purchasedBefore;
    public bool showedPrivacy;
}
