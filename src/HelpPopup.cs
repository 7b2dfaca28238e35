/*
 * Awake wires the four buttons to private handlers, and Initialize stores the caller's callback
 * and fills the two labels. Rate, Support and Coupon presses pass through SetResult to that
 * callback, and the popup stays open after them. Close and Escape share one path to Hide from
 * SimpleAnimatedPopup.
 */
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Shows the version and player id, and reports rate, support and coupon presses. Only Close (or
/// Escape) hides it.
/// </summary>
public class HelpPopup : SimpleAnimatedPopup
{
    public enum Result
    {
        Rate,
        Support,
        Coupon,
    }

    /// <summary>
    /// couponTxt is the typed coupon for Coupon and empty for the other results.
    /// </summary>
    public delegate void HelpMenuHandler(Result result, string couponTxt);

    #region SERIALIZED_FIELDS
    [SerializeField]
    private Text versionText;

    [SerializeField]
    private Text playerIdText;

    [SerializeField]
    private Text couponText;

    [SerializeField]
    private Button rateButton;

    [SerializeField]
    private Button supportButton;

    [SerializeField]
    private Button couponButton;

    [SerializeField]
    private Button closeButton;
    #endregion

    #region PRIVATE_MEMBERS
    private HelpMenuHandler handler;
    #endregion

    #region PUBLIC_METHODS
    public void Initialize(string version, string pfid, HelpMenuHandler handler)
    {
        // Each call replaces any earlier handler; passing null makes later presses report nothing.
        this.handler = handler;

        versionText.text = "Version " + version;
        playerIdText.text = "Player ID: " + pfid;
    }
    #endregion

    #region PRIVATE_METHODS
    private void SetResult(Result result, string couponTxt)
    {
        // Until Initialize has run, handler is null and presses are silently ignored.
        if (handler != null)
        {
            handler.Invoke(result, couponTxt);
        }
    }

    private void OnRateButtonClicked()
    {
        SetResult(Result.Rate, string.Empty);
    }

    private void OnSupportButtonClicked()
    {
        SetResult(Result.Support, string.Empty);
    }

    private void OnCouponButtonClicked()
    {
        // The field is read at press time, so an empty field still reports Coupon with an empty
        // string.
        SetResult(Result.Coupon, couponText.text);
    }

    private void OnCloseButtonClicked()
    {
        Hide();
    }

    private void Update()
    {
        // Polled every frame while the component is enabled, so Escape acts exactly like Close.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseButtonClicked();
        }
    }
    #endregion

    #region UNITY_FUNCTIONS
    private void Awake()
    {
        // Awake runs once per instance, so each listener is added once and each press reports
        // once.
        rateButton.onClick.AddListener(OnRateButtonClicked);
        supportButton.onClick.AddListener(OnSupportButtonClicked);
        couponButton.onClick.AddListener(OnCouponButtonClicked);
        closeButton.onClick.AddListener(OnCloseButtonClicked);
    }
    #endregion
}
