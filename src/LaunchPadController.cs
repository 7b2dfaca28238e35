/*
 * Drives the launch pad part of the UI. SetLaunchPadButtonText receives the level, multiplier and
 * cost from outside, writes the labels, chooses which panel is visible and recomputes a progress
 * bar that fills in steps between bonus levels. UpdateFillerBar and SetBonusLevel share the band
 * fields previousIndex, currentUnlockIndex and counter: SetBonusLevel sets the band, and
 * UpdateFillerBar then measures the level against it. The popup and upgrade buttons are wired in
 * Awake and only raise the public events, leaving the rest to subscribers. Callers toggle the
 * tutorial overlays, and the rocket wait hint schedules a second hint after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LaunchPadController : MonoBehaviour
{
    [SerializeField] private GameObject launchPadUpgradePanel;
    [SerializeField] private GameObject launchPadMaxLevelPanel;
    [SerializeField] private GameObject launchPadAlert;
    [SerializeField] private GameObject launchUpgradeTutorial;
    [SerializeField] private GameObject waitTutorial2;
    [SerializeField] private GameObject waitForRocketTutorial;
    [SerializeField] private Text launchPadUpgradeCostText;
    [SerializeField] private Text launchPadUpgradeCostSuffixText;
    [SerializeField] private Button upgradeButton;
    [SerializeField] private Text amountMultiplierText;
    [SerializeField] private ProgressBar.ProgressBarBehaviour launchPadAmountBar;
    [SerializeField] private List<Button> showPopupButtons;
    [SerializeField] private Text launchPadButtonText;
    private ProgressBar.ProgressBarBehaviour amountBar;

    private double launchPadProfit;
    public double tempLaunchPadProfit = 0;

    private int launchPadBaseAmount;

    /// <summary>
    /// Fill percentage from the last SetLaunchPadButtonText call. ResetLaunchPadFillerAmount
    /// redraws the bar from this stored value instead of recomputing it.
    /// </summary>
    private float launchPadFillerBarAmount = 0;
    private float fillerBarAmount;

    /// <summary>
    /// Band state. previousIndex and currentUnlockIndex hold the lower and upper level of the
    /// current bonus band, and counter holds the levels gained inside it. Below level 10 the whole
    /// level is used as the count.
    /// </summary>
    private int counter = 0;
    private int previousIndex = 0;
    float launchPadFillerBarMultiplyer = 10f;

    int currentUnlockIndex = 10;
    Coroutine tutorial2;

    public delegate void LaunchPadDelegate();

    public event LaunchPadDelegate showLaunchPadPopupEvent;
    public event LaunchPadDelegate onUpgradeLaunchPadEvent;

    public void SetLaunchPadButtonText(int launchPadLevel, int amountMultiplier, double launchPadUpgradeCost, bool enableUpgradeButton)
    {
        InitLaunchPad(launchPadLevel);
        // The computed fill is kept here so that ResetLaunchPadFillerAmount can restore the bar
        // later.
        launchPadFillerBarAmount = UpdateFillerBar(launchPadLevel, launchPadAmountBar, launchPadFillerBarMultiplyer);
        launchPadButtonText.text = "Pad L" + launchPadLevel;
        // The cost is formatted twice with different flags into the number label and the suffix
        // label, both with a 1000 threshold.
        launchPadUpgradeCostText.text = NumberUtils.GetNumberString(launchPadUpgradeCost, false, true, 1000d);
        launchPadUpgradeCostSuffixText.text = NumberUtils.GetNumberString(launchPadUpgradeCost, true, false, 1000d);
        upgradeButton.interactable = enableUpgradeButton;
        // When upgrading is disabled, the multiplier label is hidden entirely instead of showing
        // an old value.
        if (enableUpgradeButton == false)
        {
            amountMultiplierText.gameObject.SetActive(false);
        }
        else
        {
            // Zero means no fixed multiplier was passed, so the label shows numCanAfford from the
            // launch pad data instead.
            if (amountMultiplier == 0)
            {
                amountMultiplier = GameController.Instance.gameState.launchPadData.numCanAfford;
            }
            amountMultiplierText.gameObject.SetActive(true);
            amountMultiplierText.text = "x" + amountMultiplier;
        }
        // For the upgrade panel, the assignment below overrides these branches. Only the max level
        // panel keeps the value set here.
        if (launchPadLevel >= DiggerJConstants.Constants.launchPadMaxLevel)
        {
            launchPadUpgradePanel.SetActive(false);
            launchPadMaxLevelPanel.SetActive(true);
        }
        else
        {
            launchPadUpgradePanel.SetActive(true);
            launchPadMaxLevelPanel.SetActive(false);
        }
        // Below max level, at level 1 before the BuyMaxMine2 tutorial step the panel stays hidden.
        launchPadUpgradePanel.SetActive(launchPadLevel < DiggerJConstants.Constants.launchPadMaxLevel && (launchPadLevel > 1 || GameController.Instance.gameState.tutorialStep >= GameController.TutorialStep.BuyMaxMine2));
    }

    public float LaunchPadFillerBarAmount
    {
        get { return launchPadFillerBarAmount; }
    }

    void InitLaunchPad(int baseAmount)
    {
        launchPadBaseAmount = baseAmount;
    }

    /// <summary>
    /// The multiplier argument is replaced by the value SetBonusLevel returns, and that call also
    /// updates the band fields. Below level 10 the fill is the level times 10, so level 4 gives 40
    /// percent. From level 10 on, the fill is the number of levels above the band's lower bound
    /// times that band's filler amount.
    /// </summary>
    float UpdateFillerBar(int amountHas, ProgressBar.ProgressBarBehaviour amountBar, float fillerBarMultiplyer)
    {
        fillerBarMultiplyer = SetBonusLevel(amountHas);
        counter = amountHas - previousIndex;
        if (currentUnlockIndex >= 0)
        {
            float fillerLevel;
            if (amountHas < 10)
            {
                fillerLevel = amountHas * fillerBarMultiplyer;
            }
            else
            {
                fillerLevel = counter * fillerBarMultiplyer;
            }
            fillerBarAmount = fillerLevel;
            amountBar.SetFillerSizeAsPercentage(fillerLevel);
            // At the max level or more the bar is pinned full regardless of the computed fill.
            if (amountHas >= DiggerJConstants.Constants.launchPadMaxLevel)
            {
                amountBar.SetFillerSizeAsPercentage(100);
                return fillerBarAmount;
            }
            else if (fillerLevel >= 100)
            {
                fillerBarAmount = 0;
                if (counter + previousIndex > currentUnlockIndex)
                {
                    fillerBarMultiplyer = SetBonusLevel(amountHas);
                    counter = amountHas - previousIndex;
                    fillerLevel = counter * fillerBarMultiplyer;
                    fillerBarAmount = fillerLevel;
                    amountBar.SetFillerSizeAsPercentage(fillerLevel);
                }
                else
                {
                    counter = 0;
                    amountBar.SetFillerSizeAsPercentage(0);
                }
                amountBar.OnComplete();
                // Called again so that the band fields match the level after counter was changed
                // above.
                SetBonusLevel(amountHas);
                return fillerBarAmount;
            }
        }
        // Reached whenever the fill is under 100 and below max level, so the band state returns to
        // its starting values after each ordinary update. The next call rebuilds it through
        // SetBonusLevel.
        counter = 0;
        currentUnlockIndex = 10;
        previousIndex = 0;

        return fillerBarAmount;
    }

    /// <summary>
    /// Showing the tutorial forces the upgrade panel visible, even at level 1 before the
    /// BuyMaxMine2 step. Hiding the tutorial leaves the panel as it is.
    /// </summary>
    public void ShowLaunchPadUpgradeTutorial(bool show)
    {
        launchUpgradeTutorial.SetActive(show);
        if (show)
        {
            launchPadUpgradePanel.SetActive(true);
        }
    }

    IEnumerator ShowTutorial2()
    {
        yield return new WaitForSeconds(2f);
        waitTutorial2.SetActive(true);

    }

    public void ShowLaunchPadAlert(bool show)
    {
        launchPadAlert.SetActive(show);
    }

    public bool ShowingLaunchPadUpgradeTutorial()
    {
        return launchUpgradeTutorial.activeSelf;
    }

    /// <summary>
    /// Any pending delayed hint is stopped first, so an older coroutine cannot reveal waitTutorial2
    /// after a quick hide and show. Showing starts a fresh two second delay.
    /// </summary>
    public void ShowWaitForRocketTutorial(bool show)
    {
        waitForRocketTutorial.SetActive(show);
        waitTutorial2.SetActive(false);
        if (tutorial2 != null)
        {
            StopCoroutine(tutorial2);
        }
        if (show)
        {
            tutorial2 = StartCoroutine(ShowTutorial2());
        }
    }

    public bool ShowingWaitForRocket()
    {
        return waitForRocketTutorial.activeSelf;
    }

    /// <summary>
    /// Returns the fill step per level. Below level 10 it is 10. Otherwise it is the filler amount
    /// of a band in launchPadBonusLevelAmounts whose lower bound is at most the level and whose
    /// upper bound is above it. If bands overlap, the last match wins. If none matches, the step
    /// stays 10 and the band fields keep their earlier values.
    /// </summary>
    float SetBonusLevel(int currentLevel)
    {
        float fillerAmount = 10f;
        if (currentLevel < 10)
        {
            currentUnlockIndex = 10;
            return fillerAmount;
        }
        
        foreach (var band in DiggerJConstants.Constants.launchPadBonusLevelAmounts)
        {
            if (currentLevel >= band.Value[0] && currentLevel < band.Value[1])
            {
                currentUnlockIndex = band.Value[1];
                previousIndex = band.Value[0];
                fillerAmount = DiggerJConstants.Constants.launchPadBonusLevelfillerAmounts[band.Key];
            }
        }
        return fillerAmount;
    }

    /// <summary>
    /// Only refreshes the band fields for the base level. The bar is redrawn from the stored fill,
    /// not recomputed.
    /// </summary>
    public void ResetLaunchPadFillerAmount()
    {
        SetBonusLevel(launchPadBaseAmount);
        launchPadAmountBar.SetFillerSizeAsPercentage(launchPadFillerBarAmount);
    }

    private void ShowLaunchPadPopup()
    {
        if (showLaunchPadPopupEvent != null)
        {
            showLaunchPadPopupEvent();
        }
        // The returned fill is discarded here, so LaunchPadFillerBarAmount keeps the value from
        // the last SetLaunchPadButtonText call.
        UpdateFillerBar(launchPadBaseAmount, launchPadAmountBar, launchPadFillerBarMultiplyer);
    }

    private void OnUpgradeButtonClicked()
    {
        if (onUpgradeLaunchPadEvent != null)
        {
            onUpgradeLaunchPadEvent();
        }
    }

    void Awake()
    {
        showPopupButtons.ForEach(button =>
        {
            button.onClick.AddListener(ShowLaunchPadPopup);
        });
        upgradeButton.onClick.AddListener(OnUpgradeButtonClicked);
        // Holding the button raises the same upgrade event through LongPress. GetComponent returns
        // null when no LongPress is attached, so the upgrade button needs that component.
        upgradeButton.GetComponent<LongPress>().pressedEvent += OnUpgradeButtonClicked;
    }

    void Start()
    {
        // If SetLaunchPadButtonText has not run yet, the base amount is 0, so the fill is 0 * 10
        // and the bar starts empty.
        UpdateFillerBar(launchPadBaseAmount, launchPadAmountBar, launchPadFillerBarMultiplyer);
    }
}
