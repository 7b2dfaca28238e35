/*
 * Shows one mine's level, its upgrade cost, and each stat next to the gain the next upgrade would
 * add, then reports Upgrade or OK clicks to a handler the caller supplies. The caller fills every
 * label through Initilize. That call also decides which of the upgrade panel and the max-level
 * panel shows and whether the upgrade button can be pressed. Awake wires both buttons, so each
 * click passes through OnUpgradeButtonClicked or OnOKButtonClicked, then SetResult, and on to the
 * stored handler. Only OK or Escape hides the popup; Upgrade leaves it open so the caller can
 * refill it.
 */
using UnityEngine.UI;
using UnityEngine;
using ProgressBar;

public class MineInfoPopup : SimpleAnimatedPopup
{
    #region SERIALIZED_FIELDS
    [SerializeField]
    private GameObject mineUpgradePanel;

    [SerializeField]
    private GameObject mineMaxLevelPanel;

    [SerializeField]
    private Text mineIndexText;

    [SerializeField]
    private ProgressBarBehaviour progressBarAmount;

    [SerializeField]
    private Text mineLeveText;

    [SerializeField]
    private Text mineCoinUpgradeText;

    [SerializeField]
    private Text mineLevelUpgradeCostText;

    [SerializeField]
    private Text mineLevelUpgradeCostSuffixText;

    [SerializeField]
    private Button upgradeButton;

    [SerializeField]
    private Text mineUpgradeAmountText;

    [SerializeField]
    private Text extractPerSecText;

    [SerializeField]
    private Text extractPerSecUpgradeText;

    [SerializeField]
    private Text drillbotCountText;

    [SerializeField]
    private Text drillbotCountUpgradeText;

    [SerializeField]
    private Text drillbotFlySpeedText;

    [SerializeField]
    private Text drillbotFlySpeedUpgradeText;

    [SerializeField]
    private Text drillbotCapacityText;

    [SerializeField]
    private Text drillbotCapacityUpgradeText;

    [SerializeField]
    private Text drillbotExtractPerSecText;

    [SerializeField]
    private Text drillbotExtractPerSecUpgradeText;

    [SerializeField]
    private Button okButton;
    #endregion

    /// <summary>
    /// Signature of the callback passed to Initilize; it receives which button was pressed.
    /// </summary>
    public delegate void MineInfoHandler(Result result);

    public enum Result
    {
        UpgradeButton,
        OkButton
    }

    #region PRIVATE_MEMBERS
    /// <summary>
    /// Stays null until Initilize receives a non-null handler, so clicks before that reach no one.
    /// </summary>
    private MineInfoHandler mineInfoHandler;
    #endregion

    #region PUBLIC_METHODS

    /// <summary>
    /// Forwards the result only when a handler is set; with none, a click has only its local
    /// effect, such as the hide after OK.
    /// </summary>
    private void SetResult(Result result)
    {
        if (mineInfoHandler != null)
        {
            mineInfoHandler.Invoke(result);
        }
    }

    /// <summary>
    /// Each "+" label shows the after-upgrade value minus the current one. For example,
    /// extractPerSec 10 and extractionPerSecUpgrade 15 give "+ " followed by the formatted 5.
    /// </summary>
    public void Initilize(
        int shaftIndex,
        float fillerBarAmount,
        string mineCurrentLevelText,
        int mineBonusCoin,
        string upgradeCostText,
        string upgradeCostSuffixText,
        int upgradeAmount,
        double extractPerSec,
        double extractionPerSecUpgrade,
        int minersCount,
        int minersCountUpgrade,
        double minerWalkSpeed,
        double minerWalkSpeedUpgrade,
        double drillBotCapacity,
        double drillBotCapacityUpgrade,
        double minerExtractionPerSec,
        double minerExtractionPerSecUpgrade,
        bool affordToUpgrade,
        bool isMaxLevel,
        MineInfoHandler mineInfoHandler)
    {
        // shaftIndex is zero-based: index 0 is shown as "Mine #1".
        mineIndexText.text = "Mine #" + (shaftIndex + 1);

        progressBarAmount.SetFillerSizeAsPercentage(fillerBarAmount, false);

        mineLeveText.text = mineCurrentLevelText;

        // A bonus of 0 is displayed as "+ 2" instead of "+ 0".
        if (mineBonusCoin == 0)
        {
            mineBonusCoin = 2;
        }

        mineCoinUpgradeText.text = "+ " + mineBonusCoin;

        mineLevelUpgradeCostText.text = upgradeCostText;

        mineUpgradeAmountText.text = "x" + upgradeAmount;

        // All stat labels go through NumberUtils.GetNumberString with the same arguments, so they
        // format alike.
        extractPerSecText.text = NumberUtils.GetNumberString(extractPerSec, false, false, 1e+6);

        extractPerSecUpgradeText.text = "+ " + NumberUtils.GetNumberString(extractionPerSecUpgrade - extractPerSec, false, false, 1e+6);

        drillbotCountText.text = minersCount.ToString();

        drillbotCountUpgradeText.text = "+ " + NumberUtils.GetNumberString(minersCountUpgrade - minersCount, false, false, 1e+6);

        drillbotFlySpeedText.text = NumberUtils.GetNumberString(minerWalkSpeed, false, false, 1e+6);

        drillbotFlySpeedUpgradeText.text = "+ " + NumberUtils.GetNumberString(minerWalkSpeedUpgrade - minerWalkSpeed, false, false, 1e+6);

        drillbotCapacityText.text = NumberUtils.GetNumberString(drillBotCapacity, false, false, 1e+6);

        drillbotCapacityUpgradeText.text = "+ " + NumberUtils.GetNumberString(drillBotCapacityUpgrade - drillBotCapacity, false, false, 1e+6);

        drillbotExtractPerSecText.text = NumberUtils.GetNumberString(minerExtractionPerSec, false, false, 1e+6);

        drillbotExtractPerSecUpgradeText.text = "+ " + NumberUtils.GetNumberString(minerExtractionPerSecUpgrade - minerExtractionPerSec, false, false, 1e+6);

        // An empty suffix hides its label and any other string is shown. A null suffix is not
        // equal to string.Empty, so it takes the else branch.
        if (upgradeCostSuffixText == string.Empty)
        {
            mineLevelUpgradeCostSuffixText.gameObject.SetActive(false);
        }
        else
        {
            mineLevelUpgradeCostSuffixText.text = upgradeCostSuffixText;
            mineLevelUpgradeCostSuffixText.gameObject.SetActive(true);
        }

        // At max level the max-level panel replaces the upgrade panel and all six "+" gain labels
        // are hidden.
        if (isMaxLevel == true)
        {
            SetMineMaxLevelPanelEnable(true);
            mineCoinUpgradeText.gameObject.SetActive(false);
            extractPerSecUpgradeText.gameObject.SetActive(false);
            drillbotCountUpgradeText.gameObject.SetActive(false);
            drillbotFlySpeedUpgradeText.gameObject.SetActive(false);
            drillbotCapacityUpgradeText.gameObject.SetActive(false);
            drillbotExtractPerSecUpgradeText.gameObject.SetActive(false);
        }

        // When the caller reports the upgrade as unaffordable, the button stays visible but cannot
        // be pressed.
        SetUpgradeButtonInteractable(affordToUpgrade);

        // A null handler keeps whatever handler an earlier call stored.
        if (mineInfoHandler != null)
        {
            this.mineInfoHandler = mineInfoHandler;
        }
    }
    #endregion

    #region PRIVATE_METHODS
    /// <summary>
    /// Shows exactly one of the two panels: true shows the max-level panel and hides the upgrade
    /// panel.
    /// </summary>
    private void SetMineMaxLevelPanelEnable(bool enable)
    {
        mineUpgradePanel.SetActive(!enable);
        mineMaxLevelPanel.SetActive(enable);
    }

    private void SetUpgradeButtonInteractable(bool enable)
    {
        upgradeButton.interactable = enable;
    }

    private void OnUpgradeButtonClicked()
    {
        SetResult(Result.UpgradeButton);
    }

    /// <summary>
    /// Reports first and then hides, so the handler runs while the popup is still showing.
    /// </summary>
    private void OnOKButtonClicked()
    {
        SetResult(Result.OkButton);

        Hide();
    }

    /// <summary>
    /// Escape, which Unity also raises for the Android back key, acts like the OK button.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnOKButtonClicked();
        }
    }
    #endregion

    #region UNITY_FUNCTIONS
    private void Awake()
    {
        // Sets the bar to 24 percent until Initilize sets the real amount.
        progressBarAmount.SetFillerSizeAsPercentage(24, false);

        upgradeButton.onClick.AddListener(OnUpgradeButtonClicked);

        okButton.onClick.AddListener(OnOKButtonClicked);
    }
    #endregion
}
