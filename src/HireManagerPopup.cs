/*
 * Offers three boss types for one mine shaft. They are purchases at first, and once a boss is
 * hired they become swaps unlocked by a video ad. Initialize shows the buy or swap buttons, hides
 * the swap for the type already hired and fills the texts. Each answer reaches the caller's
 * handler through SetResult as Buy1, Buy2, Buy3 or Cancel. A purchase on the second shaft during
 * the gold-button tutorial step also raises the static MineIsAutomatedEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class HireManagerPopup : SimpleAnimatedPopup
{
    public delegate void ManagerDelegate();
    /// <summary>
    /// Raised only by ShowStoreTutorial, after an affordable purchase.
    /// </summary>
    public static event ManagerDelegate MineIsAutomatedEvent;
	public delegate void Managerhandler(Result result);
	public enum Result
	{
		Buy1,
		Buy2,
		Buy3,
		Cancel
	}

	[SerializeField]
	private Text mineIndexText;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Text watchVideoText;

	[SerializeField]
	private Text managerCostText1;
	[SerializeField]
	private Text managerCostSuffixText1;
	[SerializeField]
	private Text effectText1;

	[SerializeField]
	private Text managerCostText2;
	[SerializeField]
	private Text managerCostSuffixText2;
	[SerializeField]
	private Text effectText2;

	[SerializeField]
	private Text managerCostText3;
	[SerializeField]
	private Text managerCostSuffixText3;
	[SerializeField]
	private Text effectText3;

	[SerializeField]
	private Button buyButton1;
	[SerializeField]
	private Button buyButton2;
	[SerializeField]
	private Button buyButton3;

	[SerializeField]
	private Button swapButton1;
	[SerializeField]
	private Button swapButton2;
	[SerializeField]
	private Button swapButton3;

	[SerializeField]
	private Button cancelButton;

	private Managerhandler managerHandler;
	private bool managerHired;
	private bool affordToBuy;
	private int shaftIndex;
	private bool watchedVideo;
	/// <summary>
	/// Holds the chosen boss while the video ad plays, so the ad callback can read it later.
	/// </summary>
	private int bossIndexToswap;

	private void SetResult(Result result)
	{
		if (managerHandler != null)
		{
			managerHandler(result);
		}
	}

    public void Initialize(int shaftIndex, double managerCost, bool managerHired, bool affordToBuy, Business.ManagerType type, Managerhandler managerHandler)
	{
		this.managerHired = managerHired;
		this.affordToBuy = affordToBuy;
		this.shaftIndex = shaftIndex;

        // A null handler leaves the previous one in place, so a reused popup keeps reporting to
        // it.
        if (managerHandler != null)
        {
            this.managerHandler = managerHandler;
        }
		buyButton1.gameObject.SetActive(!managerHired);
		buyButton2.gameObject.SetActive(!managerHired);
		buyButton3.gameObject.SetActive(!managerHired);

		swapButton1.gameObject.SetActive(managerHired);
		swapButton2.gameObject.SetActive(managerHired);
		swapButton3.gameObject.SetActive(managerHired);

		// The hired type's own swap is hidden: DrillingSpeedBoost hides option 1,
		// MovementSpeedBoost option 2, UpgradeCostBoost option 3; any other type leaves all three
		// visible.
		if (managerHired)
		{
			if (type == Business.ManagerType.DrillingSpeedBoost)
			{
				swapButton1.gameObject.SetActive(false);
			}
			else if (type == Business.ManagerType.MovementSpeedBoost)
			{
				swapButton2.gameObject.SetActive(false);
			}
			else if (type == Business.ManagerType.UpgradeCostBoost)
			{
				swapButton3.gameObject.SetActive(false);
			}
		}

		buyButton1.interactable = true;
		buyButton2.interactable = true;
		buyButton3.interactable = true;

		// shaftIndex is zero-based, so shaftIndex 0 reads "Mine #1 Boss".
		mineIndexText.text = "Mine #" + (shaftIndex + 1) + " Boss";

		descriptionText.text = "Bonus boost --  plus automates collection of idle cash when the game is " +
		"closed.";
		// The video hint goes with the swap offer, so a reused popup hides it for a mine without a boss.
		watchVideoText.gameObject.SetActive(managerHired);
		if (managerHired)
		{
			descriptionText.text = "Swap the boss out for another terrific boss.";
		}

		// All three options show the same managerCost; the two calls differ only in their flags,
		// one filling the value text and the other the suffix text.
		managerCostText1.text = NumberUtils.GetNumberString(managerCost, false, true, 1000);
		managerCostSuffixText1.text = NumberUtils.GetNumberString(managerCost, true, false, 1000);
		
		managerCostText2.text = NumberUtils.GetNumberString(managerCost, false, true, 1000);
		managerCostSuffixText2.text = NumberUtils.GetNumberString(managerCost, true, false, 1000);
		
		managerCostText3.text = NumberUtils.GetNumberString(managerCost, false, true, 1000);
		managerCostSuffixText3.text = NumberUtils.GetNumberString(managerCost, true, false, 1000);
        
	}

    /// <summary>
    /// The purchase and Hide happen only when the ad reports true; on false the popup stays open
    /// and nothing is reported.
    /// </summary>
    private void OnSwapButtonClicked( int val)
	{
        bossIndexToswap = val;
		Singleton<GameController>.Instance.platformUtils.PlayVideoAd((result) =>
        {
            if (result)
            {
                BuyBossByIndex(bossIndexToswap);
                Hide();
            }
        },"Boss Change");
	}

	private void OnBuyButtonClicked( int val)
	{
		// Affordable: the choice is reported and the popup hidden before the tutorial check.
		// Otherwise an alert is shown, and its OK reports Cancel and hides this popup.
		if (affordToBuy)
		{
			BuyBossByIndex(val);
			Hide();
            ShowStoreTutorial();
		}
		else
		{
			Facade.I.Popups.ShowAlertPopup(
			"Can't afford a boss yet! Sad!!!", 
			(result) =>
			{
				SetResult(Result.Cancel);
				Hide();
			},
			"OK");
		}
	}

    /// <summary>
    /// Option numbers 1 to 3 map to Buy1 to Buy3; any other value reports nothing.
    /// </summary>
    private void BuyBossByIndex(int index)
    {
        if (index == 1)
        {
            SetResult(Result.Buy1);
        }
        else if (index == 2)
        {
            SetResult(Result.Buy2);
        }
        else if (index == 3)
        {
            SetResult(Result.Buy3);
        }
    }

	private void OnCancelButtonClicked()
	{
		SetResult(Result.Cancel);
		Hide();
	}

    private void ShowStoreTutorial()
    {
        // Fires only at the ArrowOnGoldButton tutorial step and for shaftIndex 1, the mine shown
        // as "Mine #2".
        if (Singleton<GameController>.Instance.gameState.arrowTutorial == TutorialController.Arrowtutorial.ArrowOnGoldButton &&
            shaftIndex == 1)
        {
            if (MineIsAutomatedEvent != null)
                MineIsAutomatedEvent();
        }
    }

	/// <summary>
	/// Escape counts as Cancel.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnCancelButtonClicked();
		}
	}

	private void Awake()
	{
		// Each lambda fixes its option number, 1 to 3, which BuyBossByIndex turns into a result.
		buyButton1.onClick.AddListener(() => OnBuyButtonClicked(1));
		buyButton2.onClick.AddListener(() => OnBuyButtonClicked(2));
		buyButton3.onClick.AddListener(() => OnBuyButtonClicked(3));

		swapButton1.onClick.AddListener(() => OnSwapButtonClicked(1));
		swapButton2.onClick.AddListener(() => OnSwapButtonClicked(2));
		swapButton3.onClick.AddListener(() => OnSwapButtonClicked(3));
		
		cancelButton.onClick.AddListener(OnCancelButtonClicked);
	}
}
