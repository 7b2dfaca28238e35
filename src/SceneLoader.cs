/*
 * Loads the scene whose index is in scene asynchronously, holding its activation back until Unity
 * reports it ready, while a progress bar and a cycling "Loading" label animate. Start records the
 * device orientation in GameController.LANDSCAPE and launches the load coroutine. Update then
 * reads the shared async operation to drive the bar.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using ProgressBar;

public class SceneLoader : MonoBehaviour
{
    private bool loadScene = false;
    public int scene;

    public ProgressBarBehaviour progressBar;
    public Text text;
    public GameObject logo;
    public GameObject bg;

    private AsyncOperation async = null;
    private float lastPct = 1f;
    private float lastTime;
    private int loadingTick;
   

    void Start()
    {
        // Face-up, face-down or unknown orientations leave LANDSCAPE as it was.
        if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
            GameController.LANDSCAPE = true;
        else if( Input.deviceOrientation == DeviceOrientation.Portrait)
            GameController.LANDSCAPE = false;
        StartCoroutine(LoadNewScene());
    }

    IEnumerator LoadNewScene()
    {
        async = SceneManager.LoadSceneAsync(scene);
        async.allowSceneActivation = false;

        while (!async.isDone)
        {
            // With activation held off, progress stops at 0.9 and isDone stays false, so this
            // check is what ends the loop.
            if (async.progress >= 0.9f)
                break;
            yield return null;
        }
        async.allowSceneActivation = true;
        yield return async;
    }

    void Update()
    {
        float pct = 0f ;
        if(async != null)
             pct = async.progress * 100;

      

        // Steps run on real time about every 0.02 s, so climbing from the starting 1 to 80 takes
        // 79 steps, roughly 1.6 s.
        if( Time.realtimeSinceStartup - lastTime > .02)
        {
            // The bar creeps up by one per step until 80, so it moves even while the real progress
            // stays low; from 80 it follows the actual value once that is higher, never going back.
            if (pct < 80 && lastPct < 80)
                lastPct++;
            else if (pct > lastPct)
                lastPct = pct ;
            progressBar.SetFillerSizeAsPercentage(lastPct, false);

            // loadingTick cycles through 0, 1 and 2, giving one, two and then three dots.
            if (loadingTick == 0 )
                text.text = "Loading.";
            else if (loadingTick == 1)
                text.text = "Loading..";
            else
                text.text = "Loading...";

            loadingTick++;
            if (loadingTick == 3)
                loadingTick = 0;

            lastTime = Time.realtimeSinceStartup;
        }
    }

    public void ActivateScene()
    {

      }


}
