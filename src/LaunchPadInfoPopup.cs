/*
 * Wraps a LaunchPadTabController and turns its answers into this popup's results. Initialize
 * passes every value straight to the tab and stores the caller's handler. Awake registers a tab
 * handler once: the tab's OK reports OkButton and hides the popup, while Upgrade reports
 * LaunchPadUpgradeButton and leaves it open.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaunchPadInfoPopup : SimpleAnimatedPopup
{
	public delegate void LaunchPadInfoHandler(Result result);
	public enum Result
	{
		LaunchPadUpgradeButton,
		OkButton,      
	}

	[SerializeField]
	private Text launchPadTabText;
	[SerializeField]
	private LaunchPadTabController launchPadTab;

	private LaunchPadInfoHandler launchPadInfoHandler;

	private void SetResult(Result result)
	{
		if (launchPadInfoHandler != null)
		{
			launchPadInfoHandler(result);
		}
	}

	public void InitilizeLaunchPad(double levelCost, float fillerBarAmount, int mineBonusCoin, int baseAmount, int upgradeAmount, double rocketCapacity, double rocketCapacityUpgrade, double totalTransport, double totalTransportUpgrade, double rocketLoadPerSec, double rocketLoadPerSecUpgrade, double rocketSpeed, double rocketSpeedUpgrade, bool affordToupgrade, bool isMaxLevel, LaunchPadInfoHandler launchPadInfoHandler)
	{
		launchPadTab.Initialize(levelCost, fillerBarAmount, mineBonusCoin, baseAmount, upgradeAmount, rocketCapacity, rocketCapacityUpgrade, totalTransport, totalTransportUpgrade, rocketLoadPerSec, rocketLoadPerSecUpgrade, rocketSpeed, rocketSpeedUpgrade, affordToupgrade, isMaxLevel);
		
		// A null handler keeps the previously stored one.
		if (launchPadInfoHandler != null)
		{
			this.launchPadInfoHandler = launchPadInfoHandler;
		}
	}

	private void LaunchPadTabControl(LaunchPadTabController.LaunchPadTabHandler launchPadTabHandler)
	{
		launchPadTab.SetLaunchPadTabHandler(launchPadTabHandler);
	}

	private void LaunchPadTabsController()
	{
		LaunchPadTabControl((result) =>
			{
				switch(result)
				{
				case LaunchPadTabController.Result.Ok:
					OnOkButtonClicked();
					break;

				// Upgrade does not hide, so the popup stays on screen after the caller handles it.
				case LaunchPadTabController.Result.Upgrade:
					OnLaunchPadUpgradeButtonClicked();
					break;
				}
			});
	}

	private void OnLaunchPadUpgradeButtonClicked()
	{
		SetResult(Result.LaunchPadUpgradeButton);
	}

	private void OnOkButtonClicked()
	{
		SetResult(Result.OkButton);
		Hide();
	}

	private void Update()
	{
		// Escape is handled like the tab's OK: report OkButton, then hide.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnOkButtonClicked();
		}
	}

	private void Awake()
	{
		LaunchPadTabsController();
	}
}
