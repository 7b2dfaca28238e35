using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The launch pad in the scene: shows the profit waiting on the pad (gameState.launchPadData's
/// launchPadProfit) and sends a rocket off at each launch.
/// </summary>
public class LaunchPad : MonoBehaviour
{
    [SerializeField] private GameObject launchPadProfitPanel;
    [SerializeField] private Text launchPadProfitLabel;

    /// <summary>
    /// The rocket plays its appear clip (15 frames at 15 per second) on the pad, then flies up
    /// this far and is removed.
    /// </summary>
    [SerializeField] private float rocketLiftOffDelay = 1f;
    [SerializeField] private float rocketFlightHeight = 3000f;
    [SerializeField] private float rocketFlightTime = 2f;

    public void IncreaseLaunchPadProfit(double profitToAdd)
    {
        GameController.Instance.gameState.launchPadData.launchPadProfit += profitToAdd;
        UpdateLaunchPadProfitLabel();
    }

    /// <summary>
    /// Shows or hides the pad's profit panel, its label showing the current profit.
    /// </summary>
    public void EnableLaunchPadProfitPanel(bool enable)
    {
        UpdateLaunchPadProfitLabel();
        launchPadProfitPanel.SetActive(enable);
    }

    /// <summary>
    /// Sends a rocket (prefab "Prefabs/Rocket") off the pad. The launch's cash must already be
    /// taken out of launchPadProfit; the label then shows what is left on the pad.
    /// </summary>
    public void LaunchRocket()
    {
        PlayerRocket rocket = Facade.I.Resources.InstantiatePrefab<PlayerRocket>("Rocket", transform);
        rocket.transform.localPosition = Vector3.zero;
        rocket.setStartPoint(new Vector2(rocket.transform.position.x, rocket.transform.position.y));
        rocket.transform.DOLocalMoveY(rocketFlightHeight, rocketFlightTime).SetDelay(rocketLiftOffDelay).OnComplete(() =>
        {
            Destroy(rocket.gameObject);
        });

        EnableLaunchPadProfitPanel(GameController.Instance.gameState.launchPadData.launchPadProfit > 0);
    }

    private void UpdateLaunchPadProfitLabel()
    {
        launchPadProfitLabel.text = NumberUtils.GetNumberString(GameController.Instance.gameState.launchPadData.launchPadProfit, false, false, 1e+06);
    }
}
