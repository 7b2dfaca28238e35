/*
 * Wires an Upgrade button and an OK button to report their clicks to a handler given through
 * Initilize; OK also hides the popup. Unlike the mine popup, Initilize here only stores the
 * handler.
 */
using UnityEngine.UI;
using UnityEngine;
using ProgressBar;

public class OdeeInfoPopup : SimpleAnimatedPopup
{
    #region SERIALIZED_FIELDS
    [SerializeField]
    private Text odeeIndexText;

    [SerializeField]
    private Text odeeLeveText;

    [SerializeField]
    private Text odeeCoinUpgradeText;

    [SerializeField]
    private Text odeeLevelUpgradeCostText;

    [SerializeField]
    private Text odeeLevelUpgradeCostSuffixText;

    [SerializeField]
    private Button upgradeButton;

    [SerializeField]
    private Text loadMaxText;

    [SerializeField]
    private Text loadMaxUpgradeText;

    [SerializeField]
    private Text loadingSpeedText;

    [SerializeField]
    private Text loadingSpeedUpgradeText;

    [SerializeField]
    private Text odeeSpeedText;

    [SerializeField]
    private Text odeeSpeedUpgradeText;

    [SerializeField]
    private Button okButton;
    #endregion

    public delegate void OdeeInfoHandler(Result result);

    public enum Result
    {
        UpgradeButton,
        OkButton
    }

    #region PRIVATE_MEMBERS
    private OdeeInfoHandler odeeInfoHandler;
    #endregion

    #region PUBLIC_METHODS

    /// <summary>
    /// Does nothing when no handler is set, which is the case until Initilize runs.
    /// </summary>
    private void SetResult(Result result)
    {
        if (odeeInfoHandler != null)
        {
            odeeInfoHandler.Invoke(result);
        }
    }

    /// <summary>
    /// Replaces any earlier handler, including with null.
    /// </summary>
    public void Initilize(
          OdeeInfoHandler odeeInfoHandler)
    {
        this.odeeInfoHandler = odeeInfoHandler;
    }
    #endregion

    #region PRIVATE_METHODS
    private void OnUpgradeButtonClicked()
    {
        SetResult(Result.UpgradeButton);
    }

    /// <summary>
    /// Reports before hiding; by contrast, the Upgrade click leaves the popup open.
    /// </summary>
    private void OnOkButtonClicked()
    {
        SetResult(Result.OkButton);

        Hide();
    }
    #endregion

    #region UNITY_FUNCTIONS
    private void Awake()
    {
        upgradeButton.onClick.AddListener(OnUpgradeButtonClicked);
        okButton.onClick.AddListener(OnOkButtonClicked);
    }
    #endregion
}
