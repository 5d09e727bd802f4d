/*
 * Checks the main menu, intro and true ending scenes by starting each one and reading what the
 * commands print. Player.Start starts the game and loads the named scene unless it is the main
 * menu. The asserts rely on the scenes' timed waits, such as the game scene loading between 3.8 s
 * and 4.1 s into the intro.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MainMenuTests : Player
{
    [Fact]
    public void TitleHidesAndTheCurtainPlaysThenHides()
    {
        Start();
        // The title is still shown 0.3 s after its click and gone by 0.6 s, when the curtain video
        // plays. 2 s later the video and its screen are gone.
        Do("button Title", "wait 0.3");
        Assert.Contains("Title: [button]", Look());
        Do("wait 0.3");
        var shown = Look();
        Assert.DoesNotContain("Title:", shown);
        Assert.Contains("playing video curtain", shown);
        Assert.Contains("VideoScreen", shown);
        Do("wait 2");
        Assert.DoesNotContain("curtain", Look());
        Assert.DoesNotContain("VideoScreen", Look());
    }

    [Fact]
    public void PlayLoadsTheIntro()
    {
        Start();
        Assert.Contains("Scene Intro", Do("button Play"));
    }

    [Fact]
    public void ControlsAndSettingsPanelsSwapWithTheMenuButtons()
    {
        Start();
        foreach (var (open, panel, close) in new[] { ("Control", "ControlPanel", "CloseControl"), ("Settings", "SettingsPanel", "CloseSettings") })
        {
            // While a panel is open the Play button is hidden, and pressing it reports that it is
            // not shown. The close button restores the menu.
            Do("button " + open);
            Assert.Contains(panel, Look());
            Assert.DoesNotContain("Play:", Look());
            Assert.Contains("is not shown", Do("button Play"));
            Do("button " + close);
            Assert.DoesNotContain(panel, Look());
            Assert.Contains("Play: [button]", Look());
        }
    }

    [Fact]
    public void VolumeIsSavedAndComesBackAtTheNextStart()
    {
        // Deleting the prefs file makes the volume start at 1. The slider sets the listener volume
        // and saves it as musicVolume.
        File.Delete(PlayerPrefs.path);
        Start();
        Assert.Contains("slider 1", Look("Volume"));
        Assert.Equal(1f, AudioListener.volume);
        Do("button Settings", "slider Volume 0.3");
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("musicVolume"));

        // Resetting the listener to 1 before restarting shows that 0.3 comes back from the saved
        // prefs.
        AudioListener.volume = 1f;
        Start();
        Assert.Contains("slider 0.3", Look("Volume"));
        Assert.Equal(0.3f, AudioListener.volume);
    }

    [Fact]
    public void CreditsPauseTheMusicUntilTheVideoEnds()
    {
        Start();
        // The menu music stops for the credits video and returns after 5.1 s.
        Assert.Contains("Roll credits", Do("button Credits"));
        Assert.Contains("playing video credits", Look());
        Assert.DoesNotContain("playing sound menu music", Look());
        Do("wait 5.1");
        Assert.DoesNotContain("credits", Look());
        Assert.Contains("playing sound menu music", Look());
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Start();
        Assert.False(Game.quit);
        // The Quit button sets Game.quit, the flag that ends the program's read loop.
        Do("button Quit");
        Assert.True(Game.quit);
    }
}

public class IntroTests : Player
{
    [Fact]
    public void IntroVideoPlaysThenTheGameSceneLoads()
    {
        Start("Intro");
        Assert.Contains("playing video intro", Look());
        Assert.DoesNotContain("Scene Customized Angel", Do("wait 3.8"));
        Assert.Contains("Scene Customized Angel", Do("wait 0.3"));
    }
}

public class TrueEndingTests : Player
{
    [Fact]
    public void EnteringDialogueThenYesPlaysTryAgainAndReloads()
    {
        Start("TrueEnding");
        Assert.Contains("Blue: will you try again? (1/2)", Look());
        Assert.DoesNotContain("Yes:", Look());
        // Yes and No appear only 3.1 s in, after the first line. Yes plays its line, then the try
        // again video without the ending music, and reloads TrueEnding.
        Do("wait 3.1");
        Assert.Contains("Yes: [button]", Look());
        Assert.Contains("No: [button]", Look());
        Do("button Yes");
        Assert.DoesNotContain("No:", Look());
        Assert.Contains("Blue: yes, once more", Look());
        Do("wait 3.1");
        Assert.Contains("playing video try again", Look());
        Assert.DoesNotContain("playing sound ending music", Look());
        Assert.Contains("Scene TrueEnding", Do("wait 3"));
    }

    [Fact]
    public void NoPlaysItsDialogueThenTheCreditsThenTheMainMenu()
    {
        Start("TrueEnding");
        // No plays its line, then waits one more second before the credits, and the main menu
        // loads 5 s later.
        Do("wait 3.1", "button No");
        Assert.Contains("Blue: no, it is over", Look());
        Do("wait 3.1");
        Assert.DoesNotContain("playing video credits", Look());
        Do("wait 1");
        Assert.Contains("playing video credits", Look());
        Assert.Contains("Scene MainMenu", Do("wait 5"));
    }
}
