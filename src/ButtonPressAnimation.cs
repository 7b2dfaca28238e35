using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Shrinks to 0.9 on press and returns to 1 on release over 0.15 s; needs a Button on the same
/// object.
/// </summary>
public class ButtonPressAnimation : EventTrigger
{
    // Start is called before the first frame update
    void Start()
    {

    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        // A disabled button gets no feedback.
        if (gameObject.GetComponent<Button>().interactable)
        {
            transform.DOScale(0.9f, 0.15f);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        // Scales back even if the button turned non-interactable while held.
        transform.DOScale(1f, 0.15f);
    }
}
