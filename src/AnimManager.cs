using UnityEngine;

/// <summary>
/// Holds the clip sets of the scenery, drill bots, collector, rockets and bosses. instance is set
/// in Awake, so it exists before any Start that builds an AnimController. The first clip of each
/// set is what a controller plays before it is given one.
/// </summary>
public class AnimManager : MonoBehaviour
{
    public static AnimManager instance;

    #region Clip sets

    public AnimClipSet barracks = new AnimClipSet("barracks",
        new string[] { "still1" },
        new int[] { 24 });

    public AnimClipSet hanger = new AnimClipSet("hanger",
        new string[] { "still" },
        new int[] { 30 });

    public AnimClipSet rust = new AnimClipSet("rust",
        new string[] { "still" },
        new int[] { 20 });

    public AnimClipSet power = new AnimClipSet("power",
        new string[] { "still", "stillBackBuildings" },
        new int[] { 24, 30 });

    public AnimClipSet wideWall = new AnimClipSet("wideWall",
        new string[] { "still1" },
        new int[] { 16 });

    public AnimClipSet bolt = new AnimClipSet("bolt",
        new string[] { "still" },
        new int[] { 12 });

    public AnimClipSet drillbutt = new AnimClipSet("drillbutt",
        new string[] { "still1", "still2", "still3", "scared", "stun" },
        new int[] { 20, 24, 18, 16, 12 });

    public AnimClipSet odee = new AnimClipSet("odee",
        new string[] { "still", "run" },
        new int[] { 20, 12 });

    public AnimClipSet rockets = new AnimClipSet("rockets",
        new string[] { "still1", "still2", "still3", "appear1", "appear2", "appear3" },
        new int[] { 10, 10, 10, 15, 15, 15 });

    public AnimClipSet watu = new AnimClipSet("watu",
        new string[] { "still1", "still2", "stun" },
        new int[] { 24, 30, 14 });

    public AnimClipSet itce = new AnimClipSet("itce",
        new string[] { "still1", "still2", "stun" },
        new int[] { 24, 20, 14 });

    public AnimClipSet madichin = new AnimClipSet("madichin",
        new string[] { "still1", "still2", "still3", "stun" },
        new int[] { 24, 28, 20, 16 });

    #endregion

    void Awake()
    {
        instance = this;
    }
}
