/*
 * Fills one row of per-mine earnings. The mine label is 1-based, so id 0 shows "Mine #1". The rate
 * is split into a number text and an optional suffix text, and "/s" is appended to whichever of
 * the two stays visible last.
 */
using UnityEngine;
using UnityEngine.UI;

public class MineStatItem : MonoBehaviour
{
    [SerializeField] private Text mineIndexText;
    [SerializeField] private Text mineEarnedAmounText;
    [SerializeField] private Text mineEarnedAmounSuffixText;

    public void Initialize(int id, double amount)
    {
        mineIndexText.text = "Mine #" + (id + 1);
        mineEarnedAmounText.text = NumberUtils.GetNumberString(amount, false, true, 1000);
        // The suffix text is hidden when formatting with the 1e6 threshold gives an empty string.
        // Otherwise it shows the suffix formatted at the 1000 threshold.
        if (NumberUtils.GetNumberString(amount, false, false, 1e6) == string.Empty)
        {
            mineEarnedAmounSuffixText.gameObject.SetActive(false);
        }
        else
        {
            mineEarnedAmounSuffixText.gameObject.SetActive(true);
            mineEarnedAmounSuffixText.text = NumberUtils.GetNumberString(amount, true, false, 1000);
        }

        // Also catches a suffix that came out empty on the other branch, so "/s" goes on the
        // number text instead.
        if (string.IsNullOrEmpty(mineEarnedAmounSuffixText.text))
        {
            mineEarnedAmounSuffixText.gameObject.SetActive(false);
            mineEarnedAmounText.text += "/s";
        }
        else
        {
            mineEarnedAmounSuffixText.text += "/s";
        }
    }
}
