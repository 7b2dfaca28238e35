using UnityEngine;

[CreateAssetMenu(fileName = "MineBaseAmontConfig", menuName = "CustomAsset/MineBaseAmontConfig", order = 2)]
[System.Serializable]
public class MineBaseAmontConfig : ScriptableObject {
    /// <summary>
    /// Drill bots a shaft has at each mine level, indexed by level 0..800 (801 entries).
    /// </summary>
    public int[] numMiners;
}
