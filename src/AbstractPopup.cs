/*
 * Popup base: AnimateIn and AnimateOut return null unless overridden; Hide passes this popup to
 * Facade.I.Popups.HidePopup.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbstractPopup : MonoBehaviour
{
    public virtual YieldInstruction AnimateIn()
    {
        return null;
    }

    public virtual YieldInstruction AnimateOut()
    {
        return null;
    }
    
    protected void Hide()
    {
        Facade.I.Popups.HidePopup(this);
    }
}
