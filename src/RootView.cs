/*
 * Holds two RectTransforms set in the inspector, a popup container and a view container, and
 * exposes them read-only.
 */
using UnityEngine;

public class RootView : MonoBehaviour
{
    #region Fields

    [SerializeField] private RectTransform popupContainer;
    [SerializeField] private RectTransform viewContainer;

    #endregion

    #region Methods

    public RectTransform PopupContainer
    {
        get { return popupContainer; }
    }

    public RectTransform ViewContainer
    {
        get { return viewContainer; }
    }

    #endregion
}
