/*
 * Turns clicks on four bottom-bar buttons into one Result value, which goes to a single registered
 * handler. It also shows or hides those buttons for a first, middle or last mine. Start wires the
 * click listeners and applies the first-mine layout. The other layout methods are public so
 * callers can switch layouts as the mine changes. The next button can also be moved onto the
 * Tutorial sorting layer, where it is forced visible and its DOTween scale pulse plays.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class BottomUI : MonoBehaviour
{
    [SerializeField] private Button launchpadButton;
    [SerializeField] private Button shaftButton;
    [SerializeField] private Button nextButton;
    [SerializeField] private Button previousButton;

    [SerializeField] private DOTweenAnimation nextButtonScaleAnim;
    public enum Result
    {
        LaunchpadButton,
        ShaftButton,
        NextButton,
        PreviousButton
       
    }

    public delegate void BottomUiHandler(Result result);
    /// <summary>
    /// Only one handler is kept. SetHandler replaces any earlier one, and clicks made while no
    /// handler is set are dropped.
    /// </summary>
    private BottomUiHandler handler;

    public void SetHandler(BottomUiHandler handler)
    {
        this.handler = handler;
    }

    private void SetResult(Result result)
    {
        if (handler != null)
        {
            handler.Invoke(result);
        }
    }

    private void OnLaunchPadButtonClicked()
    {
        SetResult(Result.LaunchpadButton);
    }

    private void OnShaftButtonClicked()
    {
        SetResult(Result.ShaftButton);
    }

    private void OnNextButtonClicked()
    {
        SetResult(Result.NextButton);
    }

    private void OnPreviousButtonClicked()
    {
        SetResult(Result.PreviousButton);
    }

    private void Start()
    {
        launchpadButton.onClick.AddListener(OnLaunchPadButtonClicked);
        shaftButton.onClick.AddListener(OnShaftButtonClicked);
        nextButton.onClick.AddListener(OnNextButtonClicked);
        previousButton.onClick.AddListener(OnPreviousButtonClicked);

        FirstMine();
    }

    private void AnimateNextMineScale()
    {
        float duration = 0.3f;
        float scale = 1.2f;
        // Loops forever: yoyo looping scales the button from 1 to 1.2 and back, taking 0.3 s each
        // way.
        nextButton.transform.DOScale(Vector3.one * scale, duration).SetLoops(-1, LoopType.Yoyo).SetDelay(0).SetEase(Ease.Linear);
    }

    public void FirstMine()
    {
        // Past the Next_Mine tutorial step every button is turned on first, and then previous and launchpad
        // are hidden again, because this is the first mine.
        if (Singleton<GameController>.Instance.gameState.tutorialStep > GameController.TutorialStep.Next_Mine)
        {
            MiddleMine();
        }
        previousButton.gameObject.SetActive(false);
        launchpadButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Passing true deactivates shaft and next, and passing false reactivates both. Previous and
    /// launchpad are left untouched.
    /// </summary>
    public void HideRightButtons(bool hide)
    {
        shaftButton.gameObject.SetActive(!hide);
        nextButton.gameObject.SetActive(!hide);
    }

    /// <summary>
    /// Starts from the all-visible middle layout and then hides next and shaft, so only previous
    /// and launchpad remain.
    /// </summary>
    public void LastMine()
    {
        MiddleMine();
        nextButton.gameObject.SetActive(false);
        shaftButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Makes all four buttons visible. The first-mine and last-mine layouts build on this by hiding
    /// some buttons afterwards.
    /// </summary>
    public void MiddleMine()
    {
        nextButton.gameObject.SetActive(true);
        previousButton.gameObject.SetActive(true);
        shaftButton.gameObject.SetActive(true);
        launchpadButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Requires a Canvas component on the next button, otherwise c is null and the next line
    /// throws.
    /// </summary>
    public void ChangeNextButtonLayer(string layerName)
    {
        Canvas c = nextButton.gameObject.GetComponent<Canvas>();
        c.sortingLayerName = layerName;
        // On the Tutorial layer, sorting order 1 draws the button above the rest. On any other
        // layer it gets order -2, the pulse is paused and the scale is reset to 1, so a paused
        // tween does not leave the button enlarged.
        if (layerName == "Tutorial")
        {
            nextButton.gameObject.SetActive(true);
            nextButtonScaleAnim.DOPlayById("nextButtonScaleAnim");
            c.sortingOrder = 1;
        }
        else
        {
            c.sortingOrder = -2;
            nextButtonScaleAnim.DOPause();
            nextButton.transform.localScale = Vector3.one;
        }
    }
}
