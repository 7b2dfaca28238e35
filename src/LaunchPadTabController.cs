/*
 * Fills the launch pad panel with current stats and the gains of the next level, and reports OK or
 * Upgrade clicks to one handler. Initialize writes every text from the given numbers and shows
 * either the upgrade panel with its "+" fields or the max-level panel. It enables the upgrade
 * button only when the upgrade is affordable. SetLaunchPadTabHandler must be called for clicks to
 * reach anyone; without a handler they are dropped.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaunchPadTabController : MonoBehaviour
{
	public delegate void LaunchPadTabHandler(Result result);
	public enum Result
	{
		Ok,
		Upgrade,
	}

	[SerializeField]
	private GameObject launchPadUpgradePanel;
	[SerializeField]
	private GameObject launchPadMaxLevelPanel;


	[SerializeField]
	private Text launchPadLeveText;
	[SerializeField]
	private ProgressBar.ProgressBarBehaviour progressBarAmount;    
	[SerializeField]
	private Text launchPadCoinUpgradeText;
	[SerializeField]
	private Text launchPadLevelUpgradeCostText;
	[SerializeField]
	private Text launchLevelUpgradeCostSuffixText;
	[SerializeField]
	private Button upgradeButton;

	[SerializeField]
	private Text launchPadUpgradeAmountText;
	[SerializeField]
	private Text rocketCapacityText;
	[SerializeField]
	private Text rocketCapacityUpgradeText;
	[SerializeField]
	private Text TotalTransportText;
	[SerializeField]
	private Text TotalTransportUpgradeText;
	[SerializeField]
	private Text rocketLoadPerSecText;
	[SerializeField]
	private Text rocketLoadPerSecUpgradeText;
	[SerializeField]
	private Text rocketSpeedText;
	[SerializeField]
	private Text rocketSpeedUpgradeText;   

	[SerializeField]
	private Button okButton;

	private LaunchPadTabHandler handler;  


	public void Initialize(double levelCost, float fillerBarAmount, int bonusCoin, int baseAmount, int upgradeAmount, double rocketCapacity, double rocketCapacityUpgrade, double totalTransport, double totalTransportUpgrade, double rocketLoadPerSec, double rocketLoadPerSecUpgrade, double rocketSpeed, double rocketSpeedUpgrade, bool affordToUpgrade, bool isMaxLevel)
	{
		launchPadLevelUpgradeCostText.text = NumberUtils.GetNumberString(levelCost, false, true, 1000);
		launchLevelUpgradeCostSuffixText.text = NumberUtils.GetNumberString(levelCost, true, false, 1000);
		// The suffix text object is hidden when the second formatter call returns an empty string.
		launchLevelUpgradeCostSuffixText.gameObject.SetActive(launchLevelUpgradeCostSuffixText.text != string.Empty);


  		progressBarAmount.SetFillerSizeAsPercentage(fillerBarAmount, false);
		// A bonusCoin of 0 is shown as "+ 20".
		if (bonusCoin == 0)
		{
			bonusCoin = 20;
		}
		launchPadCoinUpgradeText.text = "+ " + bonusCoin;
        launchPadLeveText.text = "Level " + baseAmount;
		launchPadUpgradeAmountText.text = upgradeAmount.ToString();
		rocketCapacityText.text = NumberUtils.GetNumberString(rocketCapacity, false, false, 1000000);
		// Capacity and load rate show the gain as upgraded minus current, e.g. capacity 100 with
		// upgrade 150 shows a gain of 50; total transport instead shows totalTransportUpgrade as
		// given.
		rocketCapacityUpgradeText.text   = "+ " + NumberUtils.GetNumberString(rocketCapacityUpgrade - rocketCapacity, false, false, 1000000);
		TotalTransportText.text          = NumberUtils.GetNumberString(totalTransport, false, false, 1000000) + "/s";
		TotalTransportUpgradeText.text   = "+ " + NumberUtils.GetNumberString(totalTransportUpgrade, false, false, 1000000);
		rocketLoadPerSecText.text        = NumberUtils.GetNumberString(rocketLoadPerSec, false, false, 1000000) + "/s";
		rocketLoadPerSecUpgradeText.text = "+ " + NumberUtils.GetNumberString(rocketLoadPerSecUpgrade - rocketLoadPerSec, false, false, 1000000);
		// Speed is shown as rocketWaitTime minus twice rocketSpeed. The upgrade line is the
		// upgraded figure minus the current one, which reduces to 2 * (rocketSpeed -
		// rocketSpeedUpgrade), so 2 and 3 give -2, and it carries no "+" prefix.
		rocketSpeedText.text             = NumberUtils.GetNumberString(DiggerJConstants.Constants.rocketWaitTime - (2 * rocketSpeed), false, false, 1000000);
		rocketSpeedUpgradeText.text      = NumberUtils.GetNumberString(DiggerJConstants.Constants.rocketWaitTime - (2 * rocketSpeedUpgrade) - (DiggerJConstants.Constants.rocketWaitTime - (2 * rocketSpeed)), false, false, 1000000);
		upgradeButton.interactable = affordToUpgrade;

		// At max level the upgrade panel and every "+" field are hidden; below it they are shown.
		SetMineMaxLevelPanelEnable(isMaxLevel);
		launchPadCoinUpgradeText.gameObject.SetActive(!isMaxLevel);
		rocketCapacityUpgradeText.gameObject.SetActive(!isMaxLevel);
		TotalTransportUpgradeText.gameObject.SetActive(!isMaxLevel);
		rocketLoadPerSecUpgradeText.gameObject.SetActive(!isMaxLevel);
		rocketSpeedUpgradeText.gameObject.SetActive(!isMaxLevel);
	}

	/// <summary>
	/// Only one handler is kept; a later call replaces it.
	/// </summary>
	public void SetLaunchPadTabHandler(LaunchPadTabHandler handler)
	{
		this.handler = handler;
	}

	/// <summary>
	/// Exactly one of the upgrade and max-level panels is active.
	/// </summary>
	private void SetMineMaxLevelPanelEnable(bool enable)
	{
		launchPadUpgradePanel.SetActive(!enable);
		launchPadMaxLevelPanel.SetActive(enable);
	}        

	private void SetResult(Result result)
	{
		if (handler != null)
		{
			handler(result);
		}
	}

	private void OnOkButtonClicked()
	{
		SetResult(Result.Ok);
	}

	private void OnUpgradeButtonClicked()
	{
		SetResult(Result.Upgrade);
	}

	/// <summary>
	/// Listeners are added once here, so repeated Initialize calls do not stack click handlers.
	/// </summary>
	private void Awake()
	{
		okButton.onClick.AddListener(OnOkButtonClicked);
		upgradeButton.onClick.AddListener(OnUpgradeButtonClicked);
	}
}
