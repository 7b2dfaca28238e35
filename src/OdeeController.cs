/*
 * Moves the collector character through a loop of DOTween callbacks. It walks to each unlocked
 * shaft, asks that business to provide its profit, and shakes while extracting. It then either
 * goes to the next shaft or turns and runs to the launch pad, where the index resets and the round
 * starts again. Each step reports its Result and shaft index through the handler set by
 * SetHandler. Walk and extract durations shrink when all stops would not fit the time budget in
 * m_RocketSpeed. GameController's static events start and reset the loop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class OdeeController : MonoBehaviour
{
    public delegate bool Handler(Result result, int shaftIndex);

    public enum Result
    {
        OdeeIsOnShaft,
        OdeeIsOnLaunchPad,
        OdeeContinues
    }

    [SerializeField] private GameObject odeeProfitPanel;
    [SerializeField] private GameObject odeeObject;
    [SerializeField] private Text odeeProfitLabel;

    [SerializeField] private GameController gameController;

    /// <summary>
    /// Created in Start, so the methods that check it for null skip the animation calls before
    /// then.
    /// </summary>
    private AnimController anim;
    private bool firstTime = true;

    private Handler handler;
    private double odeeCapacity;
    private double odeeProfit;
    private int indexOfBusinessList;
    private int unlockedBusinessesCount = 1;

    private Vector3 _startPos;

    /// <summary>
    /// Duration of the run back to the launch pad. It is reset to 1 second on each reset.
    /// </summary>
    private float _comebackTime;

    /// <summary>
    /// These hold tween durations in seconds: one walk between shafts and one extraction shake.
    /// </summary>
    [SerializeField] private float m_OdeeDefaultMoveSpeed = 1.8f;
    private float _odeeMoveSpeed;

    [SerializeField] private float m_OdeeDefaultExtactsSpeed = 3f;
    private float _odeeExtactsSpeed;

    /// <summary>
    /// Time budget for one round. InitializeBusinessPositions and UpdateOdeeMoveTime replace it
    /// with rocketWaitTime minus the move time they are given.
    /// </summary>
    [SerializeField] private float m_RocketSpeed = 21f;

    List<float> businessXPositions = new List<float>();

    public double OdeeProfit
    {
        get { return odeeProfit; }
    }

    public void InitializeBusinessPositions(List<float> businessXPositions, int unlockedBusinessesCount, float odeeMoveTime)
    {
        this.businessXPositions = businessXPositions;
        this.unlockedBusinessesCount = unlockedBusinessesCount;
        m_RocketSpeed = DiggerJConstants.Constants.rocketWaitTime - odeeMoveTime;
    }

    public void UpdateOdeeMoveTime(float odeeMoveTime)
    {
        m_RocketSpeed = DiggerJConstants.Constants.rocketWaitTime - odeeMoveTime;
    }

    /// <summary>
    /// The shaft count set here is overwritten from GameController at each extraction.
    /// </summary>
    public void IncreseIndexOfBusiness()
    {
        indexOfBusinessList = 0;
        unlockedBusinessesCount++;
    }

    public void ResetOdeePosition()
    {
        unlockedBusinessesCount = 1;
        // Only the z position changes. x and y stay where the character is.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -30f);
        odeeProfit = 0;
        odeeProfitLabel.text = "0";
    }

    public void SetHandler(Handler handler)
    {
        this.handler = handler;
    }

    public double GetOdeeCapacity()
    {
        return odeeCapacity;
    }

    public void EnableOdeeprofitPanel(bool enable)
    {
        odeeProfitPanel.SetActive(enable);
    }

    public void IncreasOdeeProfit(double profitToAdd)
    {
        odeeProfit = odeeProfit + profitToAdd;
    }

    public void ShowOdeeProfitPanel()
    {
        odeeProfitLabel.text = NumberUtils.GetNumberString(odeeProfit, false, false, 1e+06);
    }

    public void ResetOdeeProfitLabel()
    {
        odeeProfitLabel.text = "0";
    }

    public void ResetOdeeProfit()
    {
        odeeProfit = 0;
    }

    private void SetResult(Result result, int shaftIndex)
    {
        if (handler != null)
        {
            handler(result, shaftIndex);
        }
    }

    private void OdeeGoesToShaftAnimation()
    {
        if (anim != null)
        {
            anim.play();
        }
        // Example with the defaults 1.8 and 3: four shafts give 19.2 seconds, which is under a 21
        // second budget minus 1, so the defaults stay. Five shafts give 24, so extraction drops to
        // 0.75 and each walk to 21 / 5 - 0.75 - 0.05 = 3.4 seconds.
        var travellingTime = (m_OdeeDefaultMoveSpeed * GameController.Instance.GetUnlockedShaftCount()) + (m_OdeeDefaultExtactsSpeed * GameController.Instance.GetUnlockedShaftCount());
        if (travellingTime >= (m_RocketSpeed - 1))
        {
            _odeeExtactsSpeed = (m_OdeeDefaultExtactsSpeed / 4);
            _odeeMoveSpeed = (m_RocketSpeed / GameController.Instance.GetUnlockedShaftCount()) - _odeeExtactsSpeed - 0.05f;
        }
        else
        {
            _odeeExtactsSpeed = m_OdeeDefaultExtactsSpeed;
            _odeeMoveSpeed = m_OdeeDefaultMoveSpeed;
        }

        // The target x comes from the constant mineXPositions at the current index, not from
        // businessXPositions.
        transform.DOLocalMoveX(DiggerJConstants.Constants.mineXPositions[indexOfBusinessList], _odeeMoveSpeed, false).OnComplete(() =>
        {
            anim.setAnimation("still", "loop", 1);
            gameController.Businesses[indexOfBusinessList].ProvideShaftProfit(this);

            // The shake starts before the index is incremented, but its completion callback runs
            // later and sees the next index.
            OdeeExtacts();

            indexOfBusinessList++;
        });
    }

    private void OdeeReset()
    {
        anim.setAnimation("still", "loop", 1);
        transform.DOKill();
        _comebackTime = 1f;
    }

    private void OdeeExtacts()
    {
        // Refreshed from GameController at every stop, so a shaft unlocked during a round is
        // visited in that same round.
        unlockedBusinessesCount = GameController.Instance.GetUnlockedShaftCount();
        transform.DOShakePosition(_odeeExtactsSpeed, new Vector3(1f, 1f, 1f), 1, 1f).OnComplete(() =>
        {
                if (indexOfBusinessList < unlockedBusinessesCount)
                {
                    SetResult(Result.OdeeContinues, indexOfBusinessList);
                    OdeeGoesToShaftAnimation();

                    anim.setAnimation("run", "loop", 1);
                }
                else
                {
                    // A 180 degree turn in almost no time faces the character toward the launch
                    // pad before the run.
                    odeeObject.transform.DORotate(new Vector3(odeeObject.transform.rotation.x, 180f, odeeObject.transform.rotation.z), 0.002f).OnComplete(() =>
                    {
                        OdeeGoesToLaunchPadAnimation();
                    });
                }
        });
    }
    private void OdeeGoesToLaunchPadAnimation()
    {
        anim.setAnimation("run", "loop", 1);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOLocalMoveX(-3400f, _comebackTime, false)).OnComplete(() =>
        {
            anim.setAnimation("still", "loop", 1);
            indexOfBusinessList = 0;
            OdeeRotatesAnimation();
            // The index is reset before reporting, so the launch pad result always carries shaft
            // index 0.
            SetResult(Result.OdeeIsOnLaunchPad, indexOfBusinessList);
            OdeeGoesToShaftAnimation();
        });
    }

    private void OdeeGoesToLaunchPad()
    {
        anim.setAnimation("run", "loop", 1);

        Sequence sequence = DOTween.Sequence();
        // A 0.001 second move puts the character on the launch pad almost at once. The rest
        // matches the timed return.
        sequence.Append(transform.DOLocalMoveX(-3400f, 0.001f, false)).OnComplete(() =>
        {
            anim.setAnimation("still", "loop", 1);
            _comebackTime = 1f;
            indexOfBusinessList = 0;
            OdeeRotatesAnimation();
            SetResult(Result.OdeeIsOnLaunchPad, indexOfBusinessList);
            OdeeGoesToShaftAnimation();
        });
    }

    private void OdeeRotatesAnimation()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(odeeObject.transform.DORotate(new Vector3(odeeObject.transform.rotation.x, 0, odeeObject.transform.rotation.z), 0.002f)).OnComplete(() =>
        {
            anim.setAnimation("run", "loop", 1);
        });
    }

    void Start ()
    {
        _odeeMoveSpeed = m_OdeeDefaultMoveSpeed;
        _odeeExtactsSpeed = m_OdeeDefaultExtactsSpeed;
        _comebackTime = 1f;
        _startPos = transform.position;


        anim = new AnimController(AnimManager.instance.odee, odeeObject.GetComponent<MeshFilter>(), 15);
        int randAnimation = Random.Range(1, anim.anim.animations[1]);
        anim.setAnimation("run", "loop", 1); // set runAnimation in 1st time
    }
    void Update () {
        if (anim != null)
        {
            // Advances the frame animation every frame. The tween callbacks choose which animation
            // plays through setAnimation.
            anim.animate();
        }
    }

    private void LoadingPanelEventListener()
    {
        indexOfBusinessList = 0;
        odeeProfit = 0;
        odeeProfitLabel.text = "0";
        // OdeeReset kills the transform's tweens, which stops the callback chain until
        // StartOdeeMoveDelegate fires again.
        OdeeReset();
    }

    private void StartOdeeMoveEventListener()
    {
        if (anim != null)
        {
            anim.stop();
            OdeeReset();
            indexOfBusinessList = 0;
            unlockedBusinessesCount = GameController.Instance.GetUnlockedShaftCount();
        }

        // The first start walks from the current spot straight to the first shaft. Later starts
        // jump to the launch pad and begin from there.
        if (firstTime)
        {
            firstTime = false;
            if (anim != null)
            {
                anim.setAnimation("run", "loop", 1);
            }
            OdeeGoesToShaftAnimation();
        }
        else
        {
            OdeeGoesToLaunchPad();
        }
    }

    private void OnEnable()
    {
        // The static events keep a reference to this object, so OnDisable removes the
        // subscriptions.
        GameController.ShowLoadingPanelEvent += LoadingPanelEventListener;
        GameController.StartOdeeMoveDelegate += StartOdeeMoveEventListener;
    }

    private void OnDisable()
    {
        GameController.ShowLoadingPanelEvent -= LoadingPanelEventListener;
        GameController.StartOdeeMoveDelegate -= StartOdeeMoveEventListener;
    }
}
