/*
 * Debug panel that shows the mines' and the launch pad's idle cash and reports Add Cash, Add Coin
 * and Reset clicks to a handler; the close button only hides it. The popup changes no game state
 * itself; the handler acts on each result.
 */
using UnityEngine.UI;
using UnityEngine;

public class TestPopup : SimpleAnimatedPopup
{
    public enum Result
    {
        AddCash,
        AddCoin,
        ResetGame
    }

    public delegate void TestPopupHandler(Result result);

    #region SERIALIZED_FIELDS
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button addTotalCashButton;

    [SerializeField]
    private Button addTotalCoinButton;

    [SerializeField]
    private Button resetButton;

    [SerializeField]
    private Text minesIdleCashText;

    [SerializeField]
    private Text launchPadIdleCashText;
    #endregion

    #region PRIVATE_MEMBERS
    private TestPopupHandler testPopupHandler;
    #endregion

    #region PUBLIC_METHODS
    public void Initialize(
        double minesIdleCash, 
        double launchPadIdleCash,
        TestPopupHandler testPopupHandler)
    {
        // Each label joins two GetNumberString calls on the same value, first with the flag pair
        // (true, false) and then with (false, true), and shows whatever each pair returns.
        minesIdleCashText.text = "Mines Idle Cash: " + NumberUtils.GetNumberString(minesIdleCash, true, false) + NumberUtils.GetNumberString(minesIdleCash, false, true);

        launchPadIdleCashText.text = "LaunchPad Idle Cash: " + NumberUtils.GetNumberString(launchPadIdleCash, true, false) + NumberUtils.GetNumberString(launchPadIdleCash, false, true);

        // May be null, in which case the three action buttons do nothing.
        this.testPopupHandler = testPopupHandler;
    }
    #endregion

    #region PRIVATE_METHODS
    /// <summary>
    /// Unlike Close, these results leave the popup open, so an action can be pressed again and
    /// again.
    /// </summary>
    private void SetResult(Result result)
    {
        if (testPopupHandler != null)
        {
            testPopupHandler.Invoke(result);
        }
    }

    private void OnCloseButtonClicked()
    {
        Hide();
    }

    private void OnAddTotalCahsButtonClicked()
    {
        SetResult(Result.AddCash);
    }

    private void OnAddTotalCoinCoinButtonClicked()
    {
        SetResult(Result.AddCoin);
    }

    private void OnResetButtonClicked()
    {
        SetResult(Result.ResetGame);
    }
    #endregion

    #region UNITY_FUNCTIONS
    private void Awake()
    {
        closeButton.onClick.AddListener(OnCloseButtonClicked);

        addTotalCashButton.onClick.AddListener(OnAddTotalCahsButtonClicked);

        addTotalCoinButton.onClick.AddListener(OnAddTotalCoinCoinButtonClicked);

        resetButton.onClick.AddListener(OnResetButtonClicked);
    }
    #endregion
}
