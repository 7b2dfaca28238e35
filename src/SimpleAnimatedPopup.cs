/*
 * Popup that scales in from zero and out to zero with DOTween, using the configured eases and
 * durations.
 */
using DG.Tweening;
using UnityEngine;

public class SimpleAnimatedPopup : AbstractPopup
{
    [SerializeField]
    private Ease inEase = Ease.Linear;
    [SerializeField]
    private Ease outEase = Ease.Linear;
    [SerializeField]
    private float inDuration = 0.2f;
    [SerializeField]
    private float outDuration = 0.1f;

    public override YieldInstruction AnimateIn()
    {
        transform.localScale = Vector3.zero;
        // The returned instruction lets a caller's coroutine wait until the tween finishes.
        return transform.DOScale(Vector3.one, inDuration).SetEase(inEase).WaitForCompletion();
    }

    public override YieldInstruction AnimateOut()
    {
        return transform.DOScale(Vector3.zero, outDuration).SetEase(outEase).WaitForCompletion();
    }
}
