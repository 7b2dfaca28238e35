/*
 * Offline-earnings popup. Initialize fills the planet name, time away and earnings texts and
 * stores a callback. The OK button or Escape reports CollectEarning, the double button reports
 * MultilpyEarning, and either choice then hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WelcomeBackPopup : SimpleAnimatedPopup
{
    [SerializeField]
    private Text planetNameText;
    [SerializeField]
    private Text timeAwayText;
    [SerializeField]
    private Text earningWhileOfflineText;
    [SerializeField]
    private Text earningWhileOfflineSuffixText;
    [SerializeField]
    private Button okButton;
    [SerializeField]
    private Button doubleEarningsButton;

    private WelcomeBackHandler welcomeBackHandler;

    /// <summary>
    /// Without a handler the choice is not reported, but the popup still hides.
    /// </summary>
    private void SetResult(Result result)
    {
        if (welcomeBackHandler != null)
        {
            welcomeBackHandler(result);
        }
    }

    public void Initialize(string planetName, double timePassed, double earnedWhileOffline, WelcomeBackHandler welcomeBackHandler)
    {
        planetNameText.text = planetName;
        timeAwayText.text = NumberUtils.TimeFormat(timePassed, true, false);
        // The same amount is formatted twice with different flags, filling the number text and the
        // separate suffix text.
        earningWhileOfflineText.text = NumberUtils.GetNumberString(earnedWhileOffline, false, true, 1000);
        earningWhileOfflineSuffixText.text = NumberUtils.GetNumberString(earnedWhileOffline, true, false, 1000);
        this.welcomeBackHandler = welcomeBackHandler;

    }
  
        private void OnOkButtonClicked()
    {
        SetResult(Result.CollectEarning);
        Hide();
    }

    private void Update()
    {
        // Escape, which Unity also raises for the Android back key, counts as a plain collection.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnOkButtonClicked();
        }
    }

    private void OnDoubleEarningsButtonClicked()
    {
        SetResult(Result.MultilpyEarning);
        Hide();
    }

    private void Awake()
    {
        okButton.onClick.AddListener(OnOkButtonClicked);
        doubleEarningsButton.onClick.AddListener(OnDoubleEarningsButtonClicked);
    }

    public enum Result
    {
        MultilpyEarning,
        CollectEarning,
    }

    public delegate void WelcomeBackHandler(Result result);
}
