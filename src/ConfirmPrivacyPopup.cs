using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Asks the player to agree to the terms and privacy policy. Terms and Privacy only report, so the
/// popup stays open; Agree reports and hides. Escape does nothing, since the player has to agree.
/// </summary>
public class ConfirmPrivacyPopup : SimpleAnimatedPopup
{
    public enum Result
    {
        Terms,
        Privacy,
        Agree,
    }

    public delegate void ConfirmPrivacyHandler(Result result);

    #region SERIALIZED_FIELDS
    [SerializeField]
    private Button termsButton;

    [SerializeField]
    private Button privacyButton;

    [SerializeField]
    private Button agreeButton;
    #endregion

    #region PRIVATE_MEMBERS
    private ConfirmPrivacyHandler handler;
    #endregion

    #region PUBLIC_METHODS
    public void Initialize(ConfirmPrivacyHandler handler)
    {
        this.handler = handler;
    }
    #endregion

    #region PRIVATE_METHODS
    private void SetResult(Result result)
    {
        if (handler != null)
        {
            handler.Invoke(result);
        }
    }

    private void OnTermsButtonClicked()
    {
        SetResult(Result.Terms);
    }

    private void OnPrivacyButtonClicked()
    {
        SetResult(Result.Privacy);
    }

    private void OnAgreeButtonClicked()
    {
        SetResult(Result.Agree);
        Hide();
    }
    #endregion

    #region UNITY_FUNCTIONS
    private void Awake()
    {
        termsButton.onClick.AddListener(OnTermsButtonClicked);
        privacyButton.onClick.AddListener(OnPrivacyButtonClicked);
        agreeButton.onClick.AddListener(OnAgreeButtonClicked);
    }
    #endregion
}
