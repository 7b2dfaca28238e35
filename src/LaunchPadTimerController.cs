/*
 * Runs a looping radial countdown. loadingIndicator fills progressImage over the rocket wait time.
 * ResetProgress then reports ProgressRotationFinish to the handler, pulses the light and starts
 * the next fill. Initialize starts the first cycle, while UpdateRotationTime only changes the
 * length used from the next cycle on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LaunchPadTimerController : MonoBehaviour
{
    [SerializeField] private Image progressImage;
    [SerializeField] private Transform light;

    private int lightAnimationCount;

    private float rotationTime = DiggerJConstants.Constants.rocketWaitTime;
    /// <summary>
    /// Pending cycle length, copied into rotationTime at the end of each cycle.
    /// </summary>
    private float updatedRotateTime = 50f;

    private TimerHandler timerHandler;

    public enum Result
    {
        ProgressRotationFinish
    }

    public delegate bool TimerHandler(Result result);

    /// <summary>
    /// In quick rocket mode the cycle is a quarter of rocketWaitTime. The time passed in is
    /// subtracted from this first cycle only.
    /// </summary>
    public void Initialize(float timeToDecrease)
    {
        if (GameController.Instance.gameState.isQuickRocket)
        {
            rotationTime = (DiggerJConstants.Constants.rocketWaitTime / 4f) - timeToDecrease;
        }
        else
        {
            rotationTime = DiggerJConstants.Constants.rocketWaitTime - timeToDecrease;
        }

        updatedRotateTime = rotationTime;
        StartCoroutine(loadingIndicator(rotationTime, 0.05f));
    }

    public void UpdateRotationTime(float timeToDecrease)
    {
        if (GameController.Instance.gameState.isQuickRocket)
        {
            // Subtracts twice the given value. The result is used from the next cycle, not the
            // running one.
            updatedRotateTime = (DiggerJConstants.Constants.rocketWaitTime / 4f) - 2 * timeToDecrease;
        }
        else
        {
            updatedRotateTime = DiggerJConstants.Constants.rocketWaitTime - 2 * timeToDecrease;
        }
    }

    public void SetTimerHandler(TimerHandler timerHandler)
    {
        this.timerHandler = timerHandler;
    }

    private void SetResult(Result result)
    {
        if (timerHandler != null)
        {
            timerHandler(result);
        }
    }

    void Start()
    {
        lightAnimationCount = 1;
    }

    void ResetProgress()
    {
        rotationTime = updatedRotateTime;
        SetResult(Result.ProgressRotationFinish);
        EnableLight(true);
        lightAnimationCount = 10;
        // Because AnimateLight decrements before it checks, a count of 10 gives nine scale pulses
        // of 0.4 seconds each before the next fill starts.
        AnimateLight();
    }

    void AnimateLight()
    {
        lightAnimationCount--;
        if (lightAnimationCount > 0)
        {
            Sequence sequence = DOTween.Sequence();

            sequence.Append(light.DOScale(new Vector3(0, 0, 0), 0.2f))
                .Append(light.DOScale(new Vector3(1, 1, 1), 0.2f)).OnComplete(() =>
                {
                    AnimateLight();
                });
        }
        else
        {
            StartCoroutine(loadingIndicator(rotationTime, 0.05f));
            EnableLight(false);
        } 
    }

    void EnableLight(bool enable)
    {
        light.gameObject.SetActive(enable);
    }

    IEnumerator loadingIndicator(float waitTime, float frequency)
    {
        float time = waitTime;
        progressImage.fillAmount = 0f;
        // Adds frequency / waitTime every 0.05 seconds until the remaining time drops below zero.
        // For example, a waitTime of 1 ends after about 21 steps, so the fill reaches its maximum
        // before ResetProgress.
        while (time >= 0)
        {
            yield return new WaitForSeconds(frequency);
            time -= frequency;
            progressImage.fillAmount += frequency / waitTime;
        }
        ResetProgress();
    }
}
