/*
 * Shows a message with one or two answer buttons and reports which one was pressed. Initialize
 * fills the texts, picks a portrait and hides the second button when okText2 is null. Awake wires
 * both buttons, and every answer goes through SetResult, including Escape, which counts as OK.
 * SetResult calls the handler and closes the popup only when there is one button.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertPopup : SimpleAnimatedPopup
{
	public delegate void AlertPopupHandler(Result result);
	public enum Result
	{
		OK,
		OK2
	}

	[SerializeField]
	private Text alertText;
	[SerializeField]
	private Text okayText;
	[SerializeField]
	private Text okayText2;
	[SerializeField]
	private Button okayButton;
	[SerializeField]
	private Button okayButton2;
	[SerializeField]
	private GameObject trumpCrying;
	[SerializeField]
	private GameObject trumpAngry;
	[SerializeField]
	private GameObject trumpFYou;

	private bool choicePopup = false;

	public void Initialize(string text, AlertPopupHandler handler, string okText, string okText2 = null, int trumpLevel = 0)
	{
		this.handler = handler;

		alertText.text = text;
		okayText.text = okText;
		okayText2.text = okText2;

		// Only trumpLevel 0, 1 or 2 shows a portrait; any other value leaves all three hidden.
		trumpAngry.SetActive(trumpLevel == 0);
		trumpCrying.SetActive(trumpLevel == 1);
		trumpFYou.SetActive(trumpLevel == 2);

		AudioManager.instance.PlaySound("UI_TextBubble_Foe_01");
		if (okText2 == null)
		{
			okayButton2.gameObject.SetActive(false);
		}
		else
		{
			choicePopup = true;
		}
	}

	private void OnOkayButtonClicked()
	{
		SetResult(Result.OK);
	}

	private void OnOkay2ButtonClicked()
	{
		SetResult(Result.OK2);
	}

	private void SetResult(Result result)
	{
		if (handler != null)
		{
			handler(result);
		}
		// A two-button popup is left open after the handler runs.
		if (!choicePopup)
		{
			Hide();
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnOkayButtonClicked();
		}
	}

	private void Awake()
	{
		okayButton.onClick.AddListener(OnOkayButtonClicked);
		okayButton2.onClick.AddListener(OnOkay2ButtonClicked);
	}

	private AlertPopupHandler handler;
}
