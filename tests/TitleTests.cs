/*
 * Checks the title and game-over screens: the click delay, the door sound and text shake before
 * MainScene loads, and Escape quitting or returning to the title.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void ClickShakesTheTextPlaysTheDoorAndLoadsMainSceneHalfASecondLater()
    {
        // The click comes after 0.2 s, and MainScene loads within the next 0.5 s.
        string output = Game.Play("TitleScene", "wait 0.2", "click", "wait 0.1");
        Assert.Equal("sound door\n", output);
        Assert.NotNull(Game.One("text").GetComponent<iTween>());
        Assert.StartsWith("scene MainScene\n", Game.Then("wait 0.5"));
        Assert.Single(Host.Find("player"));
    }

    [Fact]
    public void ClickInTheFirstTenthOfASecondIsIgnored()
    {
        // A click at time zero prints nothing, even a second later.
        Assert.Equal("", Game.Play("TitleScene", "click", "wait 1"));
    }

    [Fact]
    public void EscapeQuitsTheTitle()
    {
        Assert.Equal("quit\n", Game.Play("TitleScene", "key Escape", "wait 1"));
        Assert.True(Host.quit);
    }

    [Fact]
    public void EscapeOnGameOverLoadsTheTitle()
    {
        Assert.Equal("scene TitleScene\n", Game.Play("GameOver", "wait 0.1", "key Escape"));
        Assert.Single(Host.Find("title"));
    }
}
