/*
 * Checks game startup by stepping frames until a GameController object appears, at most 30 times.
 * On each frame where a SceneLoader object exists, it records the loader's text and bar value. It
 * then checks the text cycle, the bar's growth and the main scene's first texts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void LoadingCyclesThenTheMainSceneBuildsThePlanetAndOpensTheTutorial()
    {
        Begin();
        SceneLoader loader = Object.FindObjectOfType<SceneLoader>();
        var texts = new List<string>();
        var fills = new List<float>();
        // If GameController never appears, the loop still ends after 30 frames.
        for (int i = 0; i < 30 && GameObject.Find("GameController") == null; i++)
        {
            Host.Frame(Step);
            if (GameObject.Find("SceneLoader") != null)
            {
                texts.Add(loader.text.text);
                fills.Add(loader.progressBar.Value);
            }
        }
        // GetRange throws if fewer than four texts were recorded.
        Assert.Equal(new[] { "Loading.", "Loading..", "Loading...", "Loading." }, texts.GetRange(0, 4));
        for (int i = 1; i < fills.Count; i++)
            Assert.True(fills[i] > fills[i - 1], "the bar went back at frame " + i);
        Run(3);

        Assert.Equal("0", Text("GameController/totalText"));
        Assert.Equal("0", Text("GameController/diamondText"));
        Assert.Equal("600", Text("Mines/Shaft1/locked/buyBtn2/buyTextLocked"));
        Assert.Equal("Let's get DIGGING and make our Galaxy GREAT!", Text("RootView/Popups/AlertPopup(Clone)/alertText"));
    }
}
