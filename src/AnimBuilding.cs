using UnityEngine;

/// <summary>
/// The animated scenery buildings, one child per planet (child i for planet index i).
/// </summary>
public class AnimBuilding : MonoBehaviour
{
    /// <summary>
    /// Shows the buildings of the given planet and hides the others.
    /// </summary>
    public void SetAnim(int planetIndex)
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(i == planetIndex);
            i++;
        }
    }
}
