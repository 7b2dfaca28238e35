/*
 * Shows overall stats. Initialize creates one MineStatItem under ContentRoot for each entry of the
 * unlocked-mines profit map, and fills in the planet title and the total extraction and shipping
 * rates. OK or Escape reports OkButton, hides the popup, and then destroys all items through
 * Clear, so each opening needs a fresh Initialize. Awake resets the scroll view once the popup is
 * active and starts a sound that replays every 1.7 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class StatsPopup : SimpleAnimatedPopup
{
    public enum Result
    {
        OkButton,
    }

    public delegate void StateHandler(Result result);

    #region SERIALIZED_FIELDS
    [SerializeField]
    private Transform ContentRoot;

    [SerializeField]
    private Button okButton;

    [SerializeField]
    private Text planetNameText;

    [SerializeField]
    private Text m_TotalExtractionText;

    [SerializeField]
    private Text m_TotalSippingText;



    [SerializeField]
    private GameObject ScrollRectObject;
    #endregion

    #region PRIVATE_MEMBERS
    private StateHandler statHandler;
    private List<MineStatItem> mineStatItemList;
    #endregion

    #region PUBLIC_METHODS
    public void Initialize(
        Dictionary<int,double> unlockedMinesProfits, 
        double totalExtraction,
        double totalShipping,
        string planetName,
        int blowUpLevel,
        StateHandler statHandler)
    {

       
        // A new list on each call; items from an earlier call stay under ContentRoot unless Clear
        // ran first.
        mineStatItemList = new List<MineStatItem>();

        // Items are created in the dictionary's enumeration order, with each key used as the item
        // id.
        foreach (var item in unlockedMinesProfits)
        {
            AddItem(item.Key, item.Value);
        }

        // Sets the content's world-space y to 0 and keeps x and z.
        ContentRoot.transform.position = new Vector3(ContentRoot.transform.position.x, 0, ContentRoot.transform.position.z);

        this.statHandler = statHandler;

        // blowUpLevel is zero-based: 0 is shown as "Blow Up Level 1".
        planetNameText.text = planetName + " - Blow Up Level " + (blowUpLevel + 1);

        m_TotalExtractionText.text = NumberUtils.GetNumberString(totalExtraction, false, false, 1e+6) + " /s";
        m_TotalSippingText.text = NumberUtils.GetNumberString(totalShipping, false, false, 1e+6) + " /s";
    }

    /// <summary>
    /// Matches items by list position: item i gets the value stored under key i. The map must
    /// therefore hold keys 0 to Count-1, or a KeyNotFoundException is thrown.
    /// </summary>
    public void UpdateMineStateItemList(Dictionary<int, double> unlockedMinesProfits)
    {
        for (int i = 0; i < mineStatItemList.Count; i++)
        {
            mineStatItemList[i].Initialize(i, unlockedMinesProfits[i]);
        }
    }

    #endregion

    #region PRIVATE_METHODS

    private IEnumerator scrollRectResetor()
    {
       

        ScrollRectObject.SetActive(false);

        // Clears the velocity so the list does not keep moving from earlier momentum.
        ScrollRectObject.GetComponent<ScrollRect>().velocity = Vector2.zero;

        yield return new WaitUntil(() => gameObject.activeInHierarchy);

        yield return new WaitForSeconds(0.7f);

        // A value of 0 puts the vertical scroll at the bottom of the content.
        ScrollRectObject.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;

       

        ScrollRectObject.SetActive(true);
    }

    /// <summary>
    /// Destroys each item's GameObject and then empties the list, leaving it ready for the next
    /// Initialize.
    /// </summary>
    public void Clear()
    {
        foreach (MineStatItem mineStatItem in mineStatItemList)
        {
            Destroy(mineStatItem.gameObject);
        }

        mineStatItemList.Clear();
    }

    private void SetResult(Result result)
    {
        if (statHandler != null)
        {
            statHandler.Invoke(result);
        }

        Hide();
    }

    private void AddItem(int id, double amount)
    {
        mineStatItemList.Add(CreateStatItem(id, amount));
    }

    private MineStatItem CreateStatItem(int id, double amount)
    {
        MineStatItem mineStatItem = Facade.I.Resources.InstantiatePrefab<MineStatItem>("Gui/Items/MineStatItem", ContentRoot);

        mineStatItem.Initialize(id, amount);

        return mineStatItem;
    }

    private void OnOkButtonClicked()
    {
        SetResult(Result.OkButton);

        // Clear runs after SetResult has already invoked the handler and hidden the popup.
        Clear();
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
        StartCoroutine(scrollRectResetor());

        okButton.onClick.AddListener(OnOkButtonClicked);

        StartCoroutine(PlaySound());
    }

    /// <summary>
    /// Each run plays the sound, waits 1.7 seconds, and starts a new copy of itself. Playback
    /// therefore repeats until the GameObject is deactivated, which stops its coroutines.
    /// </summary>
    private IEnumerator PlaySound()
    {
        AudioManager.instance.PlaySound("Building_Rotate_LP_01");


        yield return new WaitForSeconds(1.7f);

        StartCoroutine(PlaySound());
    }
    #endregion
}
