/*
 * Lists the planets that can be blown up and runs a chain of confirmation dialogs. Initialize
 * fills one list item per planet and registers two handlers. Picking an item switches to the
 * details page, filled for either a normal planet or a max-level one; the details page's Back
 * returns to the list and BlowUp starts the dialogs. After BlowUp the popup hides itself, shows an
 * alert chosen by the game state's loyalty and adjusts loyalty, and only then passes
 * currentPlanetId to the caller's handler. Closing by button or Escape hides the popup without
 * calling that handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BlowUpPopup : SimpleAnimatedPopup
{
	/// <summary>
	/// Planet id -1 from the item click event is forwarded straight to the handler as the result
	/// instead of being selected.
	/// </summary>
	private int lockedPlanetClickedResult = -1;

	public delegate void BlowUpHandler(int result);
    [SerializeField]
    private GameObject popupContainer;
    [SerializeField]
    private GameObject planetDetailsContainer;
    [SerializeField]
    private PlanetBlowUpDetails planetBlowUpDetails;
    [SerializeField]
    private RectTransform ContentRoot;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private List<PlanetBlowUpItem> planetBlowUpItemList;

    /// <summary>
    /// Set from the picked item's PlanetId; this is the value reported to the handler after a
    /// blow-up.
    /// </summary>
    private int currentPlanetId;
    private BlowUpHandler handler;

	public void Initialize(
		PlanetInfo.PlanetState[] planetStates,
		Sprite[] planetSprites,
		string[] planetNames,
        double[] idleCashAmounts,
        double[] blowUpCosts,
		int[] incomeMultipliersBefore,
		int[] incomeMultipliersAfter,
		bool[] affordToBlowUps,
		bool[] blowedUpMax,
		BlowUpHandler handler)
    {
		// The loop runs to planetSprites.Length, so every other array and planetBlowUpItemList
		// must have at least that many entries; each item gets its index i as its first argument.
		for (var i = 0; i < planetSprites.Length; i++)
		{
			planetBlowUpItemList[i].Initialize(i, planetStates[i], planetSprites[i], planetNames[i], idleCashAmounts[i], blowUpCosts[i], incomeMultipliersBefore[i], incomeMultipliersAfter[i], affordToBlowUps[i], blowedUpMax[i]);
		}

        this.handler = handler;
        BlowUpItemRegister();
       
    }

	private void SetResult(int result)
	{
		if (handler != null)
		{
			handler(result);
		}
	}

    private void BlowUpItemListener(PlanetBlowUpItem.BlowUpItemHandler blowUpHandler)
    {
        foreach (PlanetBlowUpItem item in planetBlowUpItemList)
        {
            item.SetHandler(blowUpHandler);
        }
      
    }

    private void BlowUpDetailsListener(PlanetBlowUpDetails.BlowUpDetailsDelegate handler)
    {
        planetBlowUpDetails.SetHandler(handler);
      
    }

    private void BlowUpItemRegister()
    {
        // result is an index into planetBlowUpItemList and is used to read that item's data;
        // BlowedUpMax selects the max-level details layout, which takes no cost or afford flag.
        BlowUpItemListener(result =>
            {
                ShowPlanetDetailsPage(true);
                currentPlanetId = planetBlowUpItemList[result].PlanetId;
                if(!planetBlowUpItemList[result].BlowedUpMax)
                {
                    planetBlowUpDetails.Initilize
	                                    (
                                            planetBlowUpItemList[result].PlanetImage.sprite,
	                                        planetBlowUpItemList[result].PlanetNameText,
                                            planetBlowUpItemList[result].IncomeMultiplierBefore,
                                            planetBlowUpItemList[result].IncomeMultiplierAfter,
                                            planetBlowUpItemList[result].BlowUpCost,
                                            planetBlowUpItemList[result].AffordToBlowUp
	                                    );
                }
				else
				{
					planetBlowUpDetails.InitializeMaxLevel
						(
							planetBlowUpItemList[result].PlanetImage.sprite,
							planetBlowUpItemList[result].PlanetNameText,
							planetBlowUpItemList[result].IncomeMultiplierAfter
						);
				}
            }
           );

        // Back only swaps the pages back to the list; BlowUp starts the dialog chain below.
        BlowUpDetailsListener(result =>
            { 
                switch(result)
                {
                    case PlanetBlowUpDetails.Result.Back:
                        ShowPlanetDetailsPage(false);
                        break;
                    case PlanetBlowUpDetails.Result.BlowUp:
						// The blow-up popup hides before the alert is shown, so the caller's
						// handler is reached only through the alert callbacks.
						Hide();
						int loyalty = Singleton<GameController>.Instance.gameState.loyalty;
						string text = "Nothing like a fresh start!";
						string okText = "OK";
						string okText2 = null;
						int trumpIndex = 0;
						// react is captured before loyalty changes: only a player at loyalty 0
						// gets the two-button question, and that answer fixes the side.
						bool react = loyalty == 0;
						// Negative loyalty picks a taunt by its value, e.g. -3 gives the "make a
						// dent" line and anything below -10 gives the default; the button reads
						// BITE ME and trumpIndex becomes 1.
						if (loyalty < 0)
						{
							switch (loyalty)
							{
								case -1:
									text = "You're a loser! You can't win!";
									break;
								case -2:
									text = "Just pathetic. Why are you trying?";
									break;
								case -3:
									text = "You won't even make a dent. I rule!";
									break;
								case -4:
									text = "You're the most sorry miner I've ever seen.";
									break;
								case -5:
									text = "Crawl back to the hole you came from.";
									break;
								case -6:
									text = "The only thing you can drill is your teeth!";
									break;
								case -7:
									text = "Ready ORE not, you're going down.";
									break;
								case -8:
									text = "Just sad. I'm crying it's so sad.";
									break;
								case -9:
									text = "Stop trying to hedge my bet.";
									break;
								case -10:
									text = "Go away. You lost.";
									break;
								default:
									text = "This is ridiculous. Stop!";
									break;
							}
							okText = "BITE ME";
							trumpIndex = 1;

						}
						else if (loyalty > 0)
						{
							switch (loyalty)
						{
							case 1:
								text = "We're going to show this galaxy how to mine!";
								break;
							case 2:
								text = "We're just blowing through these planets!";
								break;
							case 3:
								text = "You and me, kid, are going places.";
								break;
							case 4:
								text = "Keep up the good work. I'll promote you for sure.";
								break;
							case 5:
								text = "I always reward captains of my team.";
								break;
							case 6:
								text = "I'm getting rich and you're getting a piece!";
								break;
							case 7:
								text = "Ready ORE not, we're dominating!";
								break;
							case 8:
								text = "We're so close to taking it all.";
								break;
							case 9:
								text = "Those snowflakes can't rain on our parade.";
								break;
							case 10:
								text = "We're so close to total domination!";
								break;
							default:
								text = "I knew I could count on you.";
								break;
						}
						okText = "WINNING!";
						trumpIndex = 2;
						}
						else
						{
							// Loyalty 0 keeps trumpIndex 0 and offers two buttons, the only case
							// with a second answer.
							text = "Can I count on your eternal loyalty?";
							okText = "PISS OFF!";
							okText2 = "YOU BET, SIR!";
					}

						Facade.I.Popups.ShowAlertPopup(text,
						(result2) =>
						{
							// First answer: OK sets loyalty to -1 and OK2 sets it to 1, then a
							// one-button follow-up alert is shown and its callback reports
							// currentPlanetId.
							if (react)
							{
								switch(result2)
								{
									case AlertPopup.Result.OK:
										Singleton<GameController>.Instance.gameState.loyalty = -1;
										react = false;
										Facade.I.Popups.ShowAlertPopup("You messed with the wrong digger! You're going to pay dearly.",  
										(result3) => 
										{
											SetResult(currentPlanetId);
										}, 
										"I'M SCARED!", null, 1);
										break;
									case AlertPopup.Result.OK2:
										react = false;
										Singleton<GameController>.Instance.gameState.loyalty = 1;
										Facade.I.Popups.ShowAlertPopup("We're going to get very rich together!",  
										(result3) => 
										{
											SetResult(currentPlanetId);
										}, 
										"COUNT ON IT", null, 2);
										break;
								}
							}
							else
							{
								// Later blow-ups push loyalty one step further from zero before
								// reporting, e.g. -3 becomes -4 and 2 becomes 3.
								if (Singleton<GameController>.Instance.gameState.loyalty < 0)
								{
									Singleton<GameController>.Instance.gameState.loyalty--;
								}
								else
								{
									Singleton<GameController>.Instance.gameState.loyalty++;
								}
								SetResult(currentPlanetId);
							}
						}, 
						okText, okText2, trumpIndex);
                        break;
                }
            }
           );
    }

    /// <summary>
    /// Receives the static PlanetBlowUpItem click event. Clicking the current planet does nothing
    /// and -1 is reported to the handler; any other id disables the item at index currentPlanetId
    /// and makes the new id current.
    /// </summary>
    private void OpenPlanetClickedHandler(int planetId)
    {
		if (planetId != currentPlanetId)
		{
			if (planetId == lockedPlanetClickedResult)
			{
				SetResult(lockedPlanetClickedResult);
			}
			else
			{
        		planetBlowUpItemList[currentPlanetId].DisableItemContent();
        		currentPlanetId = planetId;
			}
		}
    }

    private void ShowPlanetDetailsPage(bool show)
    {
        // Exactly one of the list and details containers is active at a time.
        popupContainer.SetActive(!show);
        planetDetailsContainer.SetActive(show);
    }

	private void OnCloseButtonClicked()
	{
		Hide();
	}

	private void Awake ()
	{
		closeButton.onClick.AddListener(OnCloseButtonClicked);
        PlanetBlowUpItem.OnPlanetClickedEvent += OpenPlanetClickedHandler;
		
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnCloseButtonClicked();
		}
	}

    private void OnDisable()
    {
        // The event is static, so without this it would keep calling this popup while disabled.
        PlanetBlowUpItem.OnPlanetClickedEvent -= OpenPlanetClickedHandler;
    }

}
