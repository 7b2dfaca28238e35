/*
 * Runs a drill bot through a repeating cycle on its transform with DOTween: it moves down, shakes
 * while dust particles play, then rises with its profit panel showing and pays the shaft profit at
 * the top. A tap through OnMouseDown starts one cycle and turns off further taps until the bot is
 * back. SetShaftManager instead makes the cycle repeat without taps and can apply a speed boost.
 * The click flag also decides whether a cycle pays profit, and animationState records the current
 * phase. An AnimController, advanced in Update, plays the bot's named animations, while tutorial
 * steps move on with taps and finished rises.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using static Business;

public class DrillButtController : MonoBehaviour 
{
    public delegate bool Handler(Result result);

    public enum Result
    {
        DrillButtAnimComplete,
        DrillButtIsInBottom,
        DrillButtClicked
    }

    private enum AnimationState
    {
        Down,
        Drilling,
        Up,
        None
    }

    [SerializeField] private BusinessUI businessUi;
    [SerializeField] private GameObject drillButtProfitPanel;
    [SerializeField] private Text drillButtProfiText;
    [SerializeField] private GameObject particleContainer;
    [SerializeField] private GameObject clickObject;
    AnimController anim;

    [SerializeField] private bool drillButtClickEnable = true;
    [SerializeField] private AnimationState animationState = AnimationState.None;
    [SerializeField] private bool ShaftManagerIsOn;

    /// <summary>
    /// Local Y the bot descends to; the rise takes it back to local Y 270.
    /// </summary>
    private float drillBotBottomPosY = -450;
    /// <summary>
    /// Seconds of shaking at the bottom; SetShaftManager resets this to 4, replacing any value
    /// given to Init.
    /// </summary>
    private float diggingTime = 4f;
    [SerializeField] private float movementSpeedTime = 1;
    private Handler handler;
    GameController gameController;
    /// <summary>
    /// Counts taps made during the Digger_Bot2 tutorial step.
    /// </summary>
    private int botClick = 0;
    public void SetHandler(Handler handler)
    {
        this.handler = handler;
    }

    public void Init(float diggingTime)
    {
        this.diggingTime = diggingTime;
    }

    public void SetShaftManager(ManagerType type, bool active = false)
    {
        // A bot on its way up finishes that move first, so its profit is added and its panel hidden.
        transform.DOKill(animationState == AnimationState.Up);
        // Timings return to their defaults before the boost, so boosts do not stack across calls;
        // a DrillingSpeedBoost gives 4 / 1.5 ≈ 2.67 seconds of digging and a MovementSpeedBoost
        // makes each move take 1 / 3 ≈ 0.33 seconds.
        diggingTime = 4f;
        movementSpeedTime = 1;

        if (active)
        {
            switch (type)
            { 
                case ManagerType.DrillingSpeedBoost:
                    diggingTime = diggingTime / 1.5f;
                    break;
                case ManagerType.MovementSpeedBoost:
                    movementSpeedTime = movementSpeedTime / 3f;
                    break;
                case ManagerType.UpgradeCostBoost:
                    break;
            }
        }

        // From here on the bot loops by itself, since each finished rise checks this flag and
        // starts the next descent.
        ShaftManagerIsOn = true;
        DrillButtMovingDownAndShakeAnimation(false);
        drillButtClickEnable = false;
        clickObject.SetActive(false);
    }

    public void ResetDrillBot()
    {
        DrillButtMovingUpAnimation();
    }

    public void EnableDrillButt(bool enable)
    {
        this.gameObject.GetComponent<BoxCollider2D>().enabled = enable;
    }

    private void SetResult(Result result)
    {
        if (this.handler != null)
        {
            this.handler(result);
        }
    }

    private void EnableParticleContainer(bool enable)
    {
        if (enable == true)
        {
            CreateDrillParticles();
        }
        else
        {
            DestroDrillparticles();
        }

        particleContainer.SetActive(enable);
    }

    private void CreateDrillParticles()
    {
        Facade.I.Resources.InstantiatePrefab<ParticleSystem>("Particle Effects/DustParticle", particleContainer.transform, true);
    }

    private void DestroDrillparticles()
    {
        // Removes every dust effect left by earlier descents before the container is hidden.
        foreach (Transform child in particleContainer.transform)
        {
            Destroy(child.gameObject);
        }
    }

    private void EnableProfitPanel(bool enable)
    {
        drillButtProfitPanel.SetActive(enable);
    }

    void OnMouseDown()
    {
        if(gameController == null)
            gameController = GameController.Instance;

        if (drillButtClickEnable)
        {
            DrillButtMovingDownAndShakeAnimation(true);
        }

        if ((gameController.gameState.tutorialStep == GameController.TutorialStep.Digger_Bot) )
        {
            gameController.Businesses[0].ShowDrillerTutorial(false, 0);
        }

        if ((gameController.gameState.tutorialStep == GameController.TutorialStep.Digger_Bot2))
        {
            gameController.Businesses[0].ShowDrillerTutorial(false, 0);
            // Taps are counted in this step even while a cycle runs and the tap starts nothing;
            // only the third tap moves the tutorial on, because the count must equal 3.
            if(++botClick == 3)
                gameController.NextTutorial();
        }
    }

    public void DrillButtMovingDownAndShakeAnimation(bool fromtap)
    {
        // Any running move or shake is stopped without completing, so its callbacks do not fire
        // and the new descent starts from the current position.
        transform.DOKill();
        animationState = AnimationState.Down;
        drillButtClickEnable = false;
        clickObject.SetActive(false);
        SetMoving(fromtap);
        transform.DOLocalMoveY(drillBotBottomPosY, movementSpeedTime).OnComplete(() =>
        {
            EnableParticleContainer(true);
            DrillButtShakeAnimation();
        });
    }

    private void DrillButtShakeAnimation()
    {
        animationState = AnimationState.Drilling;
        // The shake is mostly vertical, with strength 50 on Y against 1 on X and Z, and positions
        // snap to whole values.
        transform.DOShakePosition(diggingTime, new Vector3(1, 50, 1), 10, 3, true).OnComplete(() =>
        {
            EnableParticleContainer(false);

            // The flag is false for tapped and manager-run cycles, so their profit label is
            // refreshed here.
            if (!drillButtClickEnable)
            {
                drillButtProfiText.text = businessUi.UpdateProfitLabel();
            }

            // An inactive bot does not start the rise and stays at the bottom.
            if (this.gameObject.activeInHierarchy)
            {
                DrillButtMovingUpAnimation();
            }
        });
    }

    private void DrillButtMovingUpAnimation()
    {
        if(gameController == null)
            gameController = GameController.Instance;

        animationState = AnimationState.Up;

        // Only a cycle that began with clicks turned off shows the panel and pays at the top;
        // ResetDrillBot on an idle, clickable bot just moves it up.
        if (!drillButtClickEnable)
        {
            this.EnableProfitPanel(true);
        }

        transform.DOLocalMoveY(270, movementSpeedTime).OnComplete(() =>
        {
            EnableProfitPanel(false);
            if (!drillButtClickEnable)
            {
                businessUi.IncreaseShaftProfit();
            }

            if (ShaftManagerIsOn)
            {
                DrillButtMovingDownAndShakeAnimation(false);
            }
            else
            {
                SetWaiting();
                drillButtClickEnable = true;
                clickObject.SetActive(true);
                if (gameController.gameState.tutorialStep == GameController.TutorialStep.Digger_Bot2)
                {
                    gameController.Businesses[0].ShowDrillerTutorial(true, 1);
                }

                
            }

            // The Digger_Bot step ends after the first finished rise, whether or not a manager is
            // running.
            if (gameController.gameState.tutorialStep == GameController.TutorialStep.Digger_Bot)
            {
                gameController.NextTutorial();
            }
        });
    }


    void Start()
    {
        // SetMoving may have made the animator already, for a bot that is moving.
        if (anim == null)
        {
            anim = new AnimController(AnimManager.instance.drillbutt, GetComponent<MeshFilter>(), 15);
            SetWaiting();
        }
        // Sets local z to -10 and keeps the current x and y.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -10);
    }

    public void SetWaiting()
    {
        if (anim == null)
            return;

        anim.setAnimation("scared", "loop");
        animationState = AnimationState.None;
    }

    public void SetMoving(bool fromtap)
    {
        if (anim == null)
            anim = new AnimController(AnimManager.instance.drillbutt, GetComponent<MeshFilter>(), 15);

        // A tapped bot first plays "stun", and SetMoving2 is handed to onComplete so that a
        // "still" variant can follow; a move without a tap goes straight to "still".
        if (fromtap)
        {
            anim.setAnimation("stun", "loop");

            anim.onComplete = SetMoving2;
        }
        else
        {
            SetMoving2();
        }


    }

    void SetMoving2()
    {

        // Random.Range with int bounds excludes the upper bound, so i runs from 1 to one less than
        // animations[1].
        int i = UnityEngine.Random.Range(1, anim.anim.animations[1]);

        anim.setAnimation("still", "loop", i);
    }

    void Update()
    {
        if (anim != null) anim.animate();
    }
}
