/*
 * Shows a message with a single confirm button, tells an optional handler when it is pressed, and
 * then hides itself. Escape does the same as the button.
 */
using UnityEngine.UI;
using UnityEngine;

namespace uiDiggerJTramp {
public class OKPopup : SimpleAnimatedPopup
{
    public enum Result
    {
        OK,
    }

    public delegate void OKPopupHandler(Result result);

    #region SERIALIZED_FIELDS
    [SerializeField]
    private Text alertText;

    [SerializeField]
    private Text okayText;

    [SerializeField]
    private Button okayButton;
    #endregion

    #region PRIVATE_MEMBERS
    private OKPopupHandler handler;
    #endregion

    #region PUBLIC_METHODS
    /// <summary>
    /// Stores the handler, which may be null, sets both labels, and plays the named sound on every
    /// call.
    /// </summary>
    public void Initialize(string text, OKPopupHandler handler, string okText)
    {
        this.handler = handler;

        alertText.text = text;
        okayText.text = okText;

        AudioManager.instance.PlaySound("UI_TextBubble_Foe_01");
    }

    /// <summary>
    /// The coins-needed popup: coinsNeeded is the number of coins still missing, as text.
    /// </summary>
    public void Init(string coinsNeeded)
    {
        // No handler is passed, so closing this popup only hides it.
        Initialize("You need " + coinsNeeded + " more coins!", null, "OK");
    }
    #endregion

    #region PRIVATE_METHODS
    private void OnOkayButtonClicked()
    {
        setResult(Result.OK);
    }

    /// <summary>
    /// Invokes the handler if one is set and then always hides, so both the button and Escape close
    /// the popup.
    /// </summary>
    private void setResult(Result result)
    {
        if (handler != null)
        {
            handler.Invoke(result);
        }

        Hide();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnOkayButtonClicked();
        }
    }
    #endregion

    #region UNITY_FUNCTIONS
    private void Awake()
    {
        okayButton.onClick.AddListener(OnOkayButtonClicked);
    }
    #endregion
}
}
