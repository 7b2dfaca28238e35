/*
 * Initialize fills the title and message texts; Awake wires OK to Hide, and Update polls Escape
 * each frame to do the same.
 */
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// A titled message with one OK button; OK and Escape hide it.
/// </summary>
public class MenuAlertPopup : SimpleAnimatedPopup
{
    #region SERIALIZED_FIELDS
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text contextText;

    [SerializeField]
    private Button okButton;
    #endregion

    #region PUBLIC_METHODS
    /// <summary>
    /// Only sets the two texts; it does not show the popup, and OK works whether or not it ran.
    /// </summary>
    public void Initialize(string title, string context)
    {
        titleText.text = title;
        contextText.text = context;
    }
    #endregion

    #region PRIVATE_METHODS
    private void OnOkButtonClicked()
    {
        Hide();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnOkButtonClicked();
        }
    }
    #endregion

    #region UNITY_FUNCTIONS
    private void Awake()
    {
        okButton.onClick.AddListener(OnOkButtonClicked);
    }
    #endregion
}
