using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void NewSaveBuildsThePlanetAndOpensTheTutorial()
    {
        Assert.Equal("0", Text("GameController/totalText"));
        Assert.Equal("0", Text("GameController/diamondText"));
        Assert.Equal("600", Text("Mines/Shaft1/locked/buyBtn2/buyTextLocked"));
        Assert.Equal("Let's get DIGGING and make our Galaxy GREAT!", Text("RootView/Popups/AlertPopup(Clone)/alertText"));
    }
}
