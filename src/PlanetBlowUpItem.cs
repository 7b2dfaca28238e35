/*
 * Displays one planet in a blow-up list and reports two kinds of clicks. Initialize stores the
 * planet's cost, multipliers and state and fills its image and texts. The blow-up button sends the
 * planet id to the one handler set with SetHandler, while the planet button raises a static event
 * shared by all items. Clicking an unlocked planet passes its id and opens its content panel;
 * clicking any other planet passes -1. Clicks are ignored while the content panel is already open.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlanetBlowUpItem : MonoBehaviour
{
    [SerializeField] private GameObject itemContent;
    [SerializeField] private Image lockedImage;

    [SerializeField] private Image buttonStateImage;
    [SerializeField] private Image planetImage;
    [SerializeField] private Text planetNameText;
    [SerializeField] private Text idleCashText;
    [SerializeField] private Text incomeMultiplierText;
    [SerializeField] private Button blowUpButton;
    [SerializeField] private Button planetButton;
    [SerializeField] private GameObject alert;


    /// <summary>
    /// Stays 0 until Initialize runs, so an uninitialised item reports planet 0.
    /// </summary>
    private int planetId = 0;

    public int PlanetId { get { return planetId; } }
    public string PlanetNameText { get { return planetNameText.text; } }
    public Image PlanetImage { get { return planetImage; } }
    public Text IdleCashText { get { return idleCashText; } }
    /// <summary>
    /// Static, so a subscriber hears planet clicks from every item. It is raised with the planet
    /// id, or with -1 for a planet that is not unlocked.
    /// </summary>
    public static event BlowUpItemHandler OnPlanetClickedEvent;
    public double BlowUpCost { get { return blowUpCost; } }
    public int IncomeMultiplierBefore { get { return incomeMultiplierBefore; } }
    public int IncomeMultiplierAfter { get { return incomeMultiplierAfter; } }
    public bool AffordToBlowUp { get { return affordToBlowUp; } }
    public bool BlowedUpMax { get { return blowedUpMax; } }

    private double blowUpCost = 0;

    private int incomeMultiplierBefore = 0;

    private int incomeMultiplierAfter = 0;

    private bool affordToBlowUp = false;

    private bool blowedUpMax = false;

    private PlanetInfo.PlanetState planetState;

    /// <summary>
    /// Must run before the item is used, because the getters and click handlers read the values it
    /// stores. The alert shows exactly when the planet is affordable.
    /// </summary>
    public void Initialize(int planetId, PlanetInfo.PlanetState planetState, Sprite planetSprite, string planetName, double idleCashAmount, double blowUpCost, int incomeMultiplierBefore, int incomeMultiplierAfter, bool affordToBlowUp, bool blowedUpMax)
    {
        this.planetId = planetId;

        this.planetImage.sprite = planetSprite;
        this.planetNameText.text = planetName;
        this.idleCashText.text = NumberUtils.GetNumberString(idleCashAmount) + "/s";
        this.incomeMultiplierText.text = "Multiplier: " + incomeMultiplierBefore + "x";
        this.blowUpCost = blowUpCost;
        this.incomeMultiplierBefore = incomeMultiplierBefore;
        this.incomeMultiplierAfter = incomeMultiplierAfter;
        this.affordToBlowUp = affordToBlowUp;
        this.blowedUpMax = blowedUpMax;
        this.planetState = planetState;
        CheckPlanetState(planetState);
        alert.SetActive(affordToBlowUp);
        // Equal multipliers mean a blow-up adds nothing, so the button is hidden even for an
        // unlocked planet. This runs after CheckPlanetState and overrides its Unlocked case.
        if (incomeMultiplierBefore == incomeMultiplierAfter)
        {
            blowUpButton.gameObject.SetActive(false);
        }
    }

    public delegate void BlowUpItemHandler(int result);

    private BlowUpItemHandler blowUpItemHandler;
    /// <summary>
    /// Sent instead of a planet id when a planet that is not unlocked is clicked.
    /// </summary>
    private int lockedPlanetClickedResult = -1;

    public void SetHandler(BlowUpItemHandler blowUpItemHandler)
    {
        this.blowUpItemHandler = blowUpItemHandler;
    }

    public void DisableItemContent()
    {
        itemContent.SetActive(false);
    }

    private void SetResult(int result)
    {
        if (blowUpItemHandler != null)
        {
            blowUpItemHandler.Invoke(result);
        }
    }

    /// <summary>
    /// Only Unlocked and Locked are handled. Any other state leaves the button and state image as
    /// the prefab set them.
    /// </summary>
    private void CheckPlanetState(PlanetInfo.PlanetState planetState)
    {
        
        switch (planetState)
        {
            case PlanetInfo.PlanetState.Unlocked:
                {
                    buttonStateImage.gameObject.SetActive(false);
                    blowUpButton.gameObject.SetActive(true);
                    
                }
                break;
            case PlanetInfo.PlanetState.Locked:
                {
                    // Only the sprite is swapped to the locked one. The state image object stays
                    // in whatever active state it already had.
                    buttonStateImage.transform.GetComponent<Image>().sprite = lockedImage.sprite;
                    blowUpButton.gameObject.SetActive(false);
                   
                }
                break;
        }

    }

    private void OnPlanetButtonClicked()
    {
        // An open panel blocks further clicks, so the event fires at most once per opening.
        if(itemContent.activeInHierarchy)
        {
            return;
        }
        // Any state other than Unlocked counts as locked here, which is broader than the two cases
        // CheckPlanetState handles.
        if(planetState!=PlanetInfo.PlanetState.Unlocked)
        {
            if (OnPlanetClickedEvent != null)
            {
                OnPlanetClickedEvent(lockedPlanetClickedResult);
            }
        }
        else
        {
            if (OnPlanetClickedEvent != null)
            {
                OnPlanetClickedEvent(PlanetId);
            }
            itemContent.SetActive(true);
        }
        
    }

    private void OnBlowUpButtonClicked()
    {
        // Sends the stored planet id, which Initialize set.
        SetResult(planetId);
    }

    private void Start()
    {
        blowUpButton.onClick.AddListener(OnBlowUpButtonClicked);
        planetButton.onClick.AddListener(OnPlanetButtonClicked);
    }
}
