/*
 * Holds an array of Business entries as an asset that can be created from the editor menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BusinessConfig", menuName = "CustomAsset/BusinessConfig", order = 1)]
[System.Serializable]
public class BusinessScriptable : ScriptableObject {
    public Business[] business;
}
