using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Lists the five planets. A planet's button reports its index (unlock and launch, or launch), and
/// the collect button reports -1 (collect the idle cash of the other planets, doubled). Both hide
/// the popup first, so a popup that the handler opens is queued behind it.
/// </summary>
public class GalaxyMapPopup : SimpleAnimatedPopup
{
    public delegate void GalaxyMapHandler(int result);

    #region SERIALIZED_FIELDS
    [SerializeField]
    private Text[] planetNameTexts;

    [SerializeField]
    private Text[] planetInfoTexts;

    [SerializeField]
    private Button[] planetButtons;

    [SerializeField]
    private Text[] planetButtonTexts;

    [SerializeField]
    private Text collectText;

    [SerializeField]
    private Button collectButton;

    [SerializeField]
    private Button closeButton;
    #endregion

    #region PRIVATE_MEMBERS
    private GalaxyMapHandler handler;
    private int collectResult = -1;
    #endregion

    #region PUBLIC_METHODS
    /// <summary>
    /// planetTotalExtractions holds each planet's extraction per second. A locked planet can be
    /// unlocked once the cash held covers its cost; the current planet cannot be launched again.
    /// The collect amount is worked out as PlanetController pays it: only planets idle for more
    /// than 120 seconds count, at their rate times the seconds idle, and the sum is doubled.
    /// </summary>
    public void Initialize(int currentPlanetId, PlanetInfo.PlanetState[] planetStates, double[] planetTotalExtractions, double[] planetStopTimes, double[] planetCosts, double[] earnedSoFar, double[] needToEarn, double[] planetReadyToCollect, string[] planetNames, GalaxyMapHandler galaxyMapHandler)
    {
        double totalCash = Singleton<GameController>.Instance.gameState.totalCash;
        double now = GameController.UnixTimeNow();
        double totalToCollect = 0;

        for (int i = 0; i < planetButtons.Length; i++)
        {
            planetNameTexts[i].text = planetNames[i];

            if (planetStates[i] == PlanetInfo.PlanetState.Unlocked)
            {
                double idleTime = now - planetStopTimes[i];
                double idleCash = 0;
                if (i != currentPlanetId && idleTime > 120)
                {
                    idleCash = idleTime * planetTotalExtractions[i];
                }
                totalToCollect += idleCash;

                planetInfoTexts[i].text = NumberUtils.GetNumberString(planetTotalExtractions[i]) + "/s  Idle cash: " + NumberUtils.GetNumberString(idleCash);
                planetButtonTexts[i].text = (i == currentPlanetId) ? "Current" : "Launch";
                planetButtons[i].interactable = i != currentPlanetId;
            }
            else
            {
                planetInfoTexts[i].text = "Cost: " + NumberUtils.GetNumberString(planetCosts[i]) + "  Earned: " + NumberUtils.GetNumberString(earnedSoFar[i]) + " / " + NumberUtils.GetNumberString(needToEarn[i]);
                planetButtonTexts[i].text = "Unlock";
                planetButtons[i].interactable = totalCash >= planetCosts[i];
            }
        }

        collectText.text = "Collect 2x: " + NumberUtils.GetNumberString(2.0 * totalToCollect);
        collectButton.interactable = totalToCollect > 0;

        this.handler = galaxyMapHandler;
    }
    #endregion

    #region PRIVATE_METHODS
    private void SetResult(int result)
    {
        if (handler != null)
        {
            handler(result);
        }
    }

    private void OnPlanetButtonClicked(int planetIndex)
    {
        Hide();
        SetResult(planetIndex);
    }

    private void OnCollectButtonClicked()
    {
        Hide();
        SetResult(collectResult);
    }

    private void OnCloseButtonClicked()
    {
        Hide();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseButtonClicked();
        }
    }
    #endregion

    #region UNITY_FUNCTIONS
    private void Awake()
    {
        for (int i = 0; i < planetButtons.Length; i++)
        {
            int planetIndex = i;
            planetButtons[i].onClick.AddListener(() => OnPlanetButtonClicked(planetIndex));
        }
        collectButton.onClick.AddListener(OnCollectButtonClicked);
        closeButton.onClick.AddListener(OnCloseButtonClicked);
    }
    #endregion
}
