using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// The details page of one planet inside BlowUpPopup: the income multiplier now and after a
/// blow-up, and the blow-up cost. Back returns to the list; BlowUp is pressable only when the
/// player can afford it.
/// </summary>
public class PlanetBlowUpDetails : MonoBehaviour
{
    public enum Result
    {
        Back,
        BlowUp,
    }

    public delegate void BlowUpDetailsDelegate(Result result);

    #region SERIALIZED_FIELDS
    [SerializeField]
    private Image planetImage;

    [SerializeField]
    private Text planetNameText;

    [SerializeField]
    private Text incomeMultiplierBeforeText;

    [SerializeField]
    private Text incomeMultiplierAfterText;

    [SerializeField]
    private Text blowUpCostText;

    [SerializeField]
    private Button backButton;

    [SerializeField]
    private Button blowUpButton;
    #endregion

    #region PRIVATE_MEMBERS
    private BlowUpDetailsDelegate handler;
    #endregion

    #region PUBLIC_METHODS
    /// <summary>
    /// Replaces any handler set before.
    /// </summary>
    public void SetHandler(BlowUpDetailsDelegate handler)
    {
        this.handler = handler;
    }

    public void Initilize(Sprite planetSprite, string planetName, int incomeMultiplierBefore, int incomeMultiplierAfter, double blowUpCost, bool affordToBlowUp)
    {
        planetImage.sprite = planetSprite;
        planetNameText.text = planetName;
        incomeMultiplierBeforeText.text = "Multiplier: " + incomeMultiplierBefore + "x";
        incomeMultiplierAfterText.text = "After blow up: " + incomeMultiplierAfter + "x";
        blowUpCostText.text = "Cost: " + NumberUtils.GetNumberString(blowUpCost);
        blowUpCostText.gameObject.SetActive(true);
        blowUpButton.gameObject.SetActive(true);
        blowUpButton.interactable = affordToBlowUp;
    }

    /// <summary>
    /// At the top multiplier there is nothing left to buy, so the cost and the blow-up button are
    /// hidden.
    /// </summary>
    public void InitializeMaxLevel(Sprite planetSprite, string planetName, int incomeMultiplier)
    {
        planetImage.sprite = planetSprite;
        planetNameText.text = planetName;
        incomeMultiplierBeforeText.text = "Multiplier: " + incomeMultiplier + "x";
        incomeMultiplierAfterText.text = "Max level reached";
        blowUpCostText.gameObject.SetActive(false);
        blowUpButton.gameObject.SetActive(false);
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

    private void OnBackButtonClicked()
    {
        SetResult(Result.Back);
    }

    private void OnBlowUpButtonClicked()
    {
        SetResult(Result.BlowUp);
    }
    #endregion

    #region UNITY_FUNCTIONS
    private void Awake()
    {
        backButton.onClick.AddListener(OnBackButtonClicked);
        blowUpButton.onClick.AddListener(OnBlowUpButtonClicked);
    }
    #endregion
}
