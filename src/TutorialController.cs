/*
 * Drives the on-screen arrow tutorial from game events: handlers subscribed in OnEnable read
 * gameState.arrowTutorial and show, move and animate an arrow, texts and a container. The arrow
 * moves through three placements in order, and AnimateArrowButton2 and 3 each pause the previous
 * DOTween animation before playing their own by id. When totalCoin is below 70 at StartTutorial or
 * at the ArrowOnUsemButton step, FinalizeTutorial marks the tutorial Done and hides it.
 */
using DiggerJConstants;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
    #region Fields

    [SerializeField] private RectTransform goldenButtonPanel;
    [SerializeField] private RectTransform goldenImage;
    [SerializeField] private Button goldButton;

    [SerializeField] private RectTransform tutorialContainer;
    [SerializeField] private Image arrowImage;
    [SerializeField] private Text tutorialText;
    [SerializeField] private Text activateBossButtonText;
    [SerializeField] private Text nextMineTutorialText;

    [SerializeField] private DOTweenAnimation arrowOnBossButtonAnimation;
    [SerializeField] private DOTweenAnimation first;
    [SerializeField] private DOTweenAnimation second;
    [SerializeField] private DOTweenAnimation third;

    public enum Arrowtutorial
    {
        AnimateUpgradeMine,
        ArrowOnActivateBossButton,
        AnimateNextButton,
        ArrowOnGoldButton,
        ArrowOnUsemButton,
        ArrowOn2xBoostButton,
        Done
    }

    #endregion

    private void OnEnable() {
        GameController.Mine2IsUnlockedEvent += CheckTutorialStep;
        ShopStorePopup.OpenStoreEvent += AnimateArrowButton3;
        ShopStorePopup.CheckTutorialStepEvent += CheckTutorialStep;
        StoreItemCashBooster.ItemClickedEvent += FinalizeTutorial;
        HireManagerPopup.MineIsAutomatedEvent += StartTutorial;
        BusinessUI.ActivateBossEvent += ShowActivateBossButton;
        BusinessUI.MineUpgradeEvent += CheckTutorialContainerEnabled;
    }

    /// <summary>
    /// Each subscription above must be removed here, because the events are static and a missed
    /// removal keeps calling this component after it is disabled or destroyed.
    /// </summary>
    private void OnDisable() {
        GameController.Mine2IsUnlockedEvent -= CheckTutorialStep;
        ShopStorePopup.OpenStoreEvent -= AnimateArrowButton3;
        ShopStorePopup.CheckTutorialStepEvent -= CheckTutorialStep;
        StoreItemCashBooster.ItemClickedEvent -= FinalizeTutorial;
        HireManagerPopup.MineIsAutomatedEvent -= StartTutorial;
        BusinessUI.ActivateBossEvent -= ShowActivateBossButton;
        BusinessUI.MineUpgradeEvent -= CheckTutorialContainerEnabled;
    }

    private void CheckTutorialStep() {
        // This method only reacts to the current step and never changes it;
        // ArrowOnActivateBossButton and Done have no case and do nothing.
        switch (Singleton<GameController>.Instance.gameState.arrowTutorial) {
            case Arrowtutorial.AnimateUpgradeMine:
                tutorialText.gameObject.SetActive(true);
                tutorialText.text = Constants.tutorialTexts[0];
                this.EnableTutorialContainer(true);
                break;
            case Arrowtutorial.AnimateNextButton:
                arrowImage.gameObject.SetActive(false);
                activateBossButtonText.gameObject.SetActive(false);
                AnimateNextButton();
                // Pausing here stops the boss-button arrow tween started in
                // ShowActivateBossButton.
                arrowOnBossButtonAnimation.DOPause();
                break;
            case Arrowtutorial.ArrowOnGoldButton:
                nextMineTutorialText.gameObject.SetActive(false);
                EnableTutorialContainer(false);
                break;
            case Arrowtutorial.ArrowOnUsemButton:
                tutorialText.gameObject.SetActive(false);
                activateBossButtonText.gameObject.SetActive(false);
                // With fewer than 70 coins the gold step is skipped and the tutorial ends;
                // otherwise the arrow moves to its second placement on the "Front" layer.
                if (Singleton<GameController>.Instance.gameState.totalCoin < 70) {
                    FinalizeTutorial();
                } else {
                    arrowImage.gameObject.SetActive(true);
                    ChangeLayer("Front");
                    AnimateArrowButton2();
                }
                break;
            case Arrowtutorial.ArrowOn2xBoostButton:
                AnimateArrowButton3();
                break;
        }
    }

    /// <summary>
    /// Uses the same 70-coin check as the ArrowOnUsemButton case; at 70 or more the gold-button
    /// arrow appears after a delay, while the second tutorial text shows at once.
    /// </summary>
    private void StartTutorial() {
        if (Singleton<GameController>.Instance.gameState.totalCoin < 70) {
            FinalizeTutorial();
            return;
        }
        StartCoroutine(ShowArrowOnGoldButton());
        tutorialText.text = Constants.tutorialTexts[1];
        tutorialText.gameObject.SetActive(true);
    }

    private void AnimateNextButton()
    {
        nextMineTutorialText.gameObject.SetActive(true);
    }

    private IEnumerator ShowArrowOnGoldButton()
    {
        activateBossButtonText.gameObject.SetActive(false);

        // The container and arrow appear 1.8 seconds after the boss text is hidden.
        yield return new WaitForSeconds(1.8f);
        EnableTutorialContainer(true);
        arrowImage.gameObject.SetActive(true);
        ChangeLayer("Tutorial");
        AnimateArrowButton1();
    }

    private void ShowActivateBossButton()
    {
        // Sets up the container only if it is hidden, but plays the boss-button arrow tween on
        // every call.
        if (!tutorialContainer.gameObject.activeSelf)
        {
            EnableTutorialContainer(true);
            arrowImage.gameObject.SetActive(true);
            activateBossButtonText.gameObject.SetActive(true);
            tutorialText.gameObject.SetActive(false);
        }
        // The id string must match the id set on the DOTweenAnimation component or nothing plays;
        // the same holds for "first", "second" and "third".
        arrowOnBossButtonAnimation.DOPlayById("arrowOnBossButtonAnimation");
    }

    /// <summary>
    /// Puts the gold button panel, image and button on the same sorting layer; each of the three
    /// needs a Canvas component.
    /// </summary>
    private void ChangeLayer(string layerName) {
        goldenButtonPanel.GetComponent<Canvas>().sortingLayerName = layerName;
        goldenImage.GetComponent<Canvas>().sortingLayerName = layerName;
        goldButton.GetComponent<Canvas>().sortingLayerName = layerName;
    }

    private void AnimateArrowButton1() {
        tutorialText.gameObject.SetActive(true);
        // Arrow placements are fixed local coordinates under its parent, so a layout change needs
        // these numbers changed too.
        arrowImage.transform.localRotation = Quaternion.Euler(0, 0, 90);
        arrowImage.transform.localPosition = new Vector3(445, 810);

        first.DOPlayById("first");
    }

    private void AnimateArrowButton2() {
        first.DOPause();
        EnableTutorialContainer(true);
        if (arrowImage.transform.localRotation.z != 90) {
            arrowImage.transform.localRotation = Quaternion.Euler(0, 0, 90);
        }
        arrowImage.transform.localPosition = new Vector3(250, 210);
        second.DOPlayById("second");

    }

    private void AnimateArrowButton3() {
        second.DOPause();
        arrowImage.transform.localPosition = new Vector3(-195, -340);
        third.DOPlayById("third");
    }
    /// <summary>
    /// Writing Done makes later CheckTutorialStep calls match no case.
    /// </summary>
    private void FinalizeTutorial() {
        Singleton<GameController>.Instance.gameState.arrowTutorial = Arrowtutorial.Done;
        tutorialContainer.gameObject.SetActive(false);
        arrowImage.gameObject.SetActive(false);
    }

    private void EnableTutorialContainer(bool enable)
    {
        tutorialContainer.gameObject.SetActive(enable);
    }

    /// <summary>
    /// On a mine upgrade the container is hidden only if it is currently visible in the hierarchy.
    /// </summary>
    private void CheckTutorialContainerEnabled()
    {
        if (tutorialContainer.gameObject.activeInHierarchy)
        {
            EnableTutorialContainer(false);
        }
    }
}
