/*
 * Main menu popup. Each button and each of the music and sound-effect toggles maps to one Result
 * passed to the handler from Initialize, and only Close or Escape also hides the menu. Initialize
 * stores the starting toggle states, and Start applies them after subscribing to the toggles.
 * Initialize must therefore run before Start for the toggles to show the caller's values. The test
 * button is hidden unless GameController.DEVELOPMENT is set.
 */
using UnityEngine.UI;
using UnityEngine;

public class ToolBoxMenuPopup : SimpleAnimatedPopup
{
    public enum Result
    {
        YourStates,
        BlowUp,
        Help,
        GalaxyMap,
        VideoAd,
        Store,
        BuyCoins,
        Close,
        TestPopup,
        AudioToggledOn,
        AudioToggledOff,
        sfxToggledOn,
        sfxToggledOff,

    }

    public delegate void ToolBoxMenuHandler(Result result);

    #region SERIALIZED_FIELDS
    [SerializeField]
    private Button yourStatesButton;

    [SerializeField]
    private Button blowupButton;

    [SerializeField]
    private Button helpButton;

    [SerializeField]
    private Button galaxyMapButton;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button testPopupButton;

    [SerializeField]
    private Button storeButton;

    [SerializeField]
    private Button buyCoinsButton;

    [SerializeField]
    private AnimatedTextToggle audioOnOffToggle;
    [SerializeField]
    private AnimatedTextToggle m_SFXOnOffToggle;
    #endregion

    #region PRIVATE_MEMBERS
    private ToolBoxMenuHandler handler;
    /// <summary>
    /// Starting toggle states, read only in Start; both are false if Initialize has not run.
    /// </summary>
    private bool audioIsOn;
    private bool sfxIsOn;
    #endregion

    #region PUBLIC_METHODS
    public void Initialize(bool audioIsOn, bool sfxIsOn, ToolBoxMenuHandler handler)
    {
        this.audioIsOn = audioIsOn;
        this.sfxIsOn = sfxIsOn;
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

    /// <summary>
    /// Converts the toggle's new value into AudioToggledOn or AudioToggledOff; the popup keeps no
    /// record of the current state.
    /// </summary>
    private void AudioSwitchToggle(bool isOn)
    {
        if (isOn) // isOn = true
        {
            SetResult(Result.AudioToggledOn);
        }
        else // isOn = false
        {
            SetResult(Result.AudioToggledOff);
        }
    }

    /// <summary>
    /// Same mapping as the audio toggle, but to the sfx results.
    /// </summary>
    private void SFXSwitchToggle(bool isOn)
    {
        if (isOn) // isOn = true
        {
            SetResult(Result.sfxToggledOn);
        }
        else // isOn = false
        {
            SetResult(Result.sfxToggledOff);
        }
    }

    private void OnYourStatesButtonClicked()
    {
        SetResult(Result.YourStates);
    }

    private void OnBlowUpButtonClicked()
    {
        SetResult(Result.BlowUp);
    }

    private void OnHelpButtonClicked()
    {
        SetResult(Result.Help);
    }

    private void OnGalaxyMapButtonClicked()
    {
        SetResult(Result.GalaxyMap);
    }

    /// <summary>
    /// Reports Close before hiding, so the handler runs while the menu is still showing.
    /// </summary>
    private void OnCloseButtonClicked()
    {
        SetResult(Result.Close);
        Hide();
    }

    private void OnTestPopupButtonClicked()
    {
        SetResult(Result.TestPopup);
    }

    private void OnStoreButtonClicked()
    {
        SetResult(Result.Store);
    }

    private void OnBuyCoinsButtonClicked()
    {
        SetResult(Result.BuyCoins);
    }

    /// <summary>
    /// Escape closes the menu just as the Close button does and writes a log line.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Back Button");
            OnCloseButtonClicked();
        }
    }
    #endregion

    #region UNITY_FUNCTIONS
    /// <summary>
    /// Hooks each button to its Result; the two toggles are hooked in Start instead.
    /// </summary>
    private void Awake()
    {
        yourStatesButton.onClick.AddListener(OnYourStatesButtonClicked);

        blowupButton.onClick.AddListener(OnBlowUpButtonClicked);

        helpButton.onClick.AddListener(OnHelpButtonClicked);

        closeButton.onClick.AddListener(OnCloseButtonClicked);

        // Outside development builds the test button is hidden and never wired, so TestPopup is
        // never reported.
        if (!GameController.DEVELOPMENT)
        {
            testPopupButton.gameObject.SetActive(false);
        }
        else
        {
            testPopupButton.onClick.AddListener(OnTestPopupButtonClicked);
        }
        

        galaxyMapButton.onClick.AddListener(OnGalaxyMapButtonClicked);

        storeButton.onClick.AddListener(OnStoreButtonClicked);

        buyCoinsButton.onClick.AddListener(OnBuyCoinsButtonClicked);

       

    }

    private void Start()
    {
        // Subscribing comes before SetValue, so both toggles are already wired when their starting
        // values are applied.
        audioOnOffToggle.ToggleValueChangedEvent += AudioSwitchToggle;
        m_SFXOnOffToggle.ToggleValueChangedEvent += SFXSwitchToggle;

        audioOnOffToggle.SetValue(audioIsOn);
        m_SFXOnOffToggle.SetValue(sfxIsOn);
    }
    #endregion

}
