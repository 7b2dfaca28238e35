/*
 * Maps a level number to a bonus tier, then maps each tier to two integers: a tier index from 1 to
 * 8 and a coin amount from 2 to 16. SetBonusLevel's result is what the other two methods take as
 * input, and the class keeps no state between calls.
 */
using static Business;
using UnityEngine;

public class BonusLevelController : MonoBehaviour 
{
	public BonusLevel SetBonusLevel(int currentLevel)
    {
        // Tiers are tested as half-open ranges in rising order, so any value below 10 gives Ten,
        // negatives included, and anything from 800 up gives Maximum; for example, 150 fails the
        // first four tests and returns TwoHundred.
        if (currentLevel < 10)
        {
            return BonusLevel.Ten;
        }
        else if (currentLevel >= 10 && currentLevel < 25)
        {
            return BonusLevel.TwentyFive;
        }
        else if (currentLevel >= 25 && currentLevel < 50)
        {
            return BonusLevel.Fifty;
        }
        else if (currentLevel >= 50 && currentLevel < 100)
        {
            return BonusLevel.Hundred;
        }
        else if (currentLevel >= 100 && currentLevel < 200)
        {
            return BonusLevel.TwoHundred;
        }
        else if (currentLevel >= 200 && currentLevel < 400)
        {
            return BonusLevel.FourHundred;
        }
        else if (currentLevel >= 400 && currentLevel < 800)
        {
            return BonusLevel.EightHundred;
        }
        else
        {
            return BonusLevel.Maximum;
        }
    }

    public int UpdateBonusLevel(BonusLevel bonusLevel)
    {
        // Each tier in rising order gets the next index, so TwoHundred gives 5; values outside the
        // named cases fall to default and count as the top index.
        switch (bonusLevel)
        {
            case BonusLevel.Ten:
                return 1;
            case BonusLevel.TwentyFive:
                return 2;
            case BonusLevel.Fifty:
                return 3;
            case BonusLevel.Hundred:
                return 4;

            case BonusLevel.TwoHundred:
                return 5;
            case BonusLevel.FourHundred:
                return 6;
            case BonusLevel.EightHundred:
                return 7;
            case BonusLevel.Maximum:
                return 8;
            default:
                return 8;
        }
    }

    public int updateBonusCoin(BonusLevel bonusLevel)
    {
        // The coin amount is twice the index UpdateBonusLevel gives for the same tier, so level
        // 150 gives TwoHundred, index 5 and 10 coins.
        switch (bonusLevel)
        {
            case BonusLevel.Ten:
                return 2;
            case BonusLevel.TwentyFive:
                return 4;
            case BonusLevel.Fifty:
                return 6;
            case BonusLevel.Hundred:
                return 8;

            case BonusLevel.TwoHundred:
                return 10;
            case BonusLevel.FourHundred:
                return 12;
            case BonusLevel.EightHundred:
                return 14;
            case BonusLevel.Maximum:
                return 16;
            default:
                return 16;
        }
    }
}
