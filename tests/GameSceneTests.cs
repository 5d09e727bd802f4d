/*
 * Drives the game scene through typed commands and checks the printed scene state. It covers the
 * clock running to 6 PM, the bad ending and time loop, and the room, telescope and timeline views.
 * It also covers the neighbour and clue schedules, the pause menu, photo mode and the time
 * buttons. Each test starts a fresh scene through StartGame, with or without the scripted
 * tutorial, then alternates Do, which runs commands, with Look, which prints every object or one
 * named object. WaitUntil turns a clock time into a wait of one real second per in-game minute, so
 * most expectations are written as times of day.
 */
using UnityEngine;
using Xunit;

public class GameSceneTests : GamePlayer
{
    [Fact]
    public void ClockRunsToSixThenBadEndingSecondLoopVideoAndTheLoop()
    {
        // Without the tutorial the scene opens at 01:00 PM. The scene is then restarted with the
        // tutorial, which ends on the timeline, and two W keys lead back to the room and then to
        // its zoomed view.
        StartGame(false);
        Assert.Contains("Clock: \"01:00 PM\"", Look());
        StartGame();
        Do("key W", "key W");
        WaitUntil(17, 59);
        Assert.Contains("\"05:59 PM\"", Look("Clock"));
        // From 17:59, 1.1 s is one in-game minute plus 0.1 s of margin. That is enough to cross
        // 18:00 and start the bad ending, with the game music stopped.
        Do("wait 1.1");
        var ending = Look();
        Assert.Contains("playing video bad ending", ending);
        Assert.DoesNotContain("playing sound game music", ending);
        Do("wait 3");
        Assert.Contains("playing video second loop", Look());
        Assert.Contains("Time Loop triggered", Do("wait 3.2"));
        // After the loop the clock, camera, room scale, music, Melanie's state and the two clues
        // are back at their starting values. The phone now opens, which the navigation test shows
        // it does not do before a loop.
        var loop = Look();
        Assert.Contains("Clock: \"01:00 PM\"", loop);
        Assert.Contains("Camera Main Camera", loop);
        Assert.Contains("scale (1, 1, 1)", Look("PlayerRoom"));
        Assert.Contains("playing sound game music", loop);
        Assert.Contains("Melanie state 1", Look("Melanie"));
        Assert.Contains("shown", Look("CoffeeBean"));
        Assert.Contains("hidden", Look("MelanieClue5"));
        Do("click phone");
        Assert.Contains("PhoneUI", Look());

        // In later loops 18:00 returns to about 01:00 PM within 3.2 s with no second-loop video.
        // The match on "01:0 accepts any minute from 00 to 09.
        Do("button Exit");
        WaitUntil(18, 0);
        Do("wait 3.2");
        Assert.DoesNotContain("second loop", Look());
        Assert.Contains("\"01:0", Look());
    }

    [Fact]
    public void RoomNavigationWithTheTutorialLock()
    {
        // The 3.3 s wait lets the tutorial's first dialogue finish before keys act. W zooms the
        // room to scale 2, S undoes it, and a second S opens the timeline.
        StartGame(false);
        Do("wait 3.3", "key W");
        Assert.Contains("scale (2, 2, 2)", Look("PlayerRoom"));
        Do("key S");
        Assert.Contains("scale (1, 1, 1)", Look("PlayerRoom"));
        Do("key S");
        Assert.Contains("Camera TimelineCamera", Look());
        Do("key W");
        Assert.Contains("Camera Main Camera", Look());
        Assert.Contains("camera off", Look("TimelineCamera"));
        // While the tutorial runs, clicking the radio only prints a reminder, and the view stays
        // in the room.
        Assert.Contains("Plaese finish the tutorial.", Do("click radio"));
        Assert.Contains("Camera Main Camera", Look());

        Do("click telescope", "wait 3.3");
        Assert.Contains("Camera TelescopeCamera at (49.98, 0.01)", Look());
        // The expected positions show the telescope view stopping at its limits. The D after three
        // W keys leaves x at 49.98, and S, S, D from (29.98, 15.01) returns exactly to the start.
        Do("key W", "key W", "key W", "key D");
        Assert.Contains("Camera TelescopeCamera at (49.98, 30.01)", Look());
        Do("key A", "key A", "key S");
        Assert.Contains("Camera TelescopeCamera at (29.98, 15.01)", Look());
        Do("key S", "key S", "key D");
        Assert.Contains("Camera TelescopeCamera at (49.98, 0.01)", Look());
        Do("rclick");
        Assert.Contains("Camera Main Camera", Look());

        Do("click telescope");
        // The opening wait and the telescope dialogue were already played above, so the tutorial
        // resumes from its fourth command, the coffee bean click.
        Do(Tutorial[3..]);
        Do("key W", "click radio");
        Assert.Contains("Camera RadioCamera", Look());
        // Once the tutorial is done the radio opens, but the phone still shows no PhoneUI before a
        // time loop.
        Do("rclick", "click phone");
        Assert.DoesNotContain("PhoneUI", Look());
    }

    [Fact]
    public void TimelineScrollsAtTheScreenEdgesWithinItsBounds()
    {
        StartGame(false);
        // Holding the mouse at x = 10 scrolls the timeline left, to 20 after 1 s and to 0 after 3
        // more seconds. A centred mouse leaves it still, and 7 s at x = 1910 takes it to 63.
        Do("wait 3.3", "key S", "mouse 10 540", "wait 1");
        Assert.Contains("Camera TimelineCamera at (20, -100)", Look());
        Do("wait 3");
        Assert.Contains("Camera TimelineCamera at (0, -100)", Look());
        Do("mouse 960 540", "wait 1");
        Assert.Contains("Camera TimelineCamera at (0, -100)", Look());
        Do("mouse 1910 540", "wait 7");
        Assert.Contains("Camera TimelineCamera at (63, -100)", Look());
    }

    [Fact]
    public void NeighboursChangeByStateAndTheYellingCallChangesGreenAndBlue()
    {
        StartGame();
        // With the tutorial played Melanie is in state 2, and the loop sets her back to state 1.
        Assert.Contains("Melanie state 2", Look("Melanie"));
        WaitUntil(16, 41);
        Assert.Contains("Green state 4", Look("Green"));
        WaitUntil(17, 21);
        Assert.Contains("Blue state 6", Look("Blue"));
        WaitUntil(18, 0);
        // 6.5 s after 18:00 covers the bad ending, the second-loop video and the loop, which take
        // about 6.3 s with the first test's timings.
        Do("wait 6.5");
        Assert.Contains("Melanie state 1", Look("Melanie"));

        WaitUntil(16, 41);
        // Calling Yellow at 16:41 gives the yelling call. After it Green reads state 7 and, at
        // 17:21, Blue reads state 8, where the first loop had 4 and 6.
        Do("click phone", "button CallYellow", "wait 3.2");
        Assert.Contains("Green state 7", Look("Green"));
        WaitUntil(17, 21);
        Assert.Contains("Blue state 8", Look("Blue"));
    }

    [Fact]
    public void WindowsShowWhoIsHomeOnlyInTheWindowView()
    {
        StartGame();
        // Windows report who is home only while the window view is open. After S leaves it,
        // Yellow's window reads outside at the same minute it read at home.
        Do("key W", "key W");
        Assert.Contains("Green at home", Look("GreenWindow"));
        WaitUntil(14, 1);
        Assert.Contains("Yellow at home", Look("YellowWindow"));
        Assert.Contains("Green outside", Look("GreenWindow"));
        Do("key S");
        Assert.Contains("Yellow outside", Look("YellowWindow"));
        WaitUntil(17, 41);
        Do("key W");
        Assert.Contains("Melanie at home", Look("MelanieWindow"));
    }

    [Fact]
    public void CluesComeAndGoOnScheduleAndTheLoopResetsThem()
    {
        // Before the tutorial the coffee bean is shown and MelanieClue5 is hidden. The tutorial
        // reveals MelanieClue5, and 14:01 swaps it for GreenClue1.
        StartGame(false);
        Assert.Contains("shown", Look("CoffeeBean"));
        Assert.Contains("hidden", Look("MelanieClue5"));
        Do(Tutorial);
        Assert.Contains("shown", Look("MelanieClue5"));
        WaitUntil(14, 1);
        Assert.Contains("hidden", Look("MelanieClue5"));
        Assert.Contains("shown", Look("GreenClue1"));
        WaitUntil(17, 59);
        Assert.Contains("shown", Look("BlueClue2"));
        // 7.3 s from 17:59 is 1.1 s to the bad ending plus 3 s and 3.2 s of videos. The clues are
        // therefore checked just after the loop, when MelanieClue2 is shown.
        Do("wait 7.3");
        Assert.Contains("hidden", Look("BlueClue2"));
        Assert.Contains("hidden", Look("GreenClue1"));
        Assert.Contains("shown", Look("MelanieClue2"));
    }

    [Fact]
    public void PauseMenuAfterTheTutorialAndBackToTheMainMenu()
    {
        StartGame(false);
        // Escape does nothing while the tutorial runs. Tutorial[1..] skips the wait already done,
        // and the W that leaves the timeline lets Escape pause.
        Do("wait 3.3", "key Escape");
        Assert.DoesNotContain("PauseMenu", Look());

        Do(Tutorial[1..]);
        Assert.Contains("Game Paused", Do("key W", "key Escape"));
        Assert.Contains("Resume: [button]", Look());
        // Pausing sets Time.timeScale to 0, so a 2 s wait leaves the clock text unchanged.
        Assert.Equal(0f, Time.timeScale);
        var clock = Look("Clock");
        Do("wait 2");
        Assert.Equal(clock, Look("Clock"));
        Assert.Contains("Game Resumed", Do("key Escape"));
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("PauseMenu", Look());

        Do("key Escape", "button Resume");
        Assert.DoesNotContain("PauseMenu", Look());
        // The warning hides the pause buttons and Cancel brings them back. Only the warning's
        // MainMenu button loads the menu scene.
        Do("key Escape", "button MainMenuWarning");
        Assert.Contains("WarningText", Look());
        Assert.DoesNotContain("Resume:", Look());
        Do("button Cancel");
        Assert.DoesNotContain("WarningText", Look());
        Assert.Contains("Resume: [button]", Look());
        Do("button MainMenuWarning");
        Assert.Contains("Scene MainMenu", Do("button MainMenu"));

        // Play, 4.1 s for the intro, then 2 s at one minute per second gives 01:02 PM. The
        // tutorial starts over, showing its second subtitle line.
        Do("button Play", "wait 4.1", "wait 2");
        Assert.Contains("Clock: \"01:02 PM\"", Look());
        Assert.Contains("(2/2)", Look("TutorialSubtitle"));
    }

    [Fact]
    public void TimerIsPlacedForEachViewAndHiddenElsewhere()
    {
        StartGame(false);
        // The clock moves and rescales with the view: full size in the room, small and grey in the
        // telescope, and scale 2 at the radio. It is hidden in the timeline, the window view and
        // the pause menu.
        Assert.Contains("shown, position (1135, 163, 0), scale (1, 1, 1)", Look("Clock"));
        Do("wait 3.3", "click telescope");
        var telescope = Look("Clock");
        Assert.Contains("shown, position (243, 850, 0), scale (0.2, 0.25, 1)", telescope);
        Assert.Contains("RGBA(0.588, 0.588, 0.588, 1)", telescope);
        Do("wait 3.3", "rclick", "key S");
        Assert.Contains("hidden", Look("Clock"));
        Do("key W", "key W");
        Assert.Contains("hidden", Look("Clock"));

        Do("key S", "click telescope");
        Do(Tutorial[3..]);
        Do("key W", "click radio");
        Assert.Contains("shown, position (270, 295, 0), scale (2, 2, 2)", Look("Clock"));
        Do("rclick", "key Escape");
        Assert.Contains("hidden", Look("Clock"));
    }

    [Fact]
    public void EndingButtonsPlayTheirVideos()
    {
        StartGame();
        // Both ending buttons sit in the pause menu's settings. The bad ending replay stops the
        // music for 3.3 s and leaves the menu open, while the true ending replay loads the
        // TrueEnding scene.
        Do("key W", "key Escape", "button Settings", "button BadEnding");
        Assert.Contains("playing video bad ending replay", Look());
        Assert.DoesNotContain("playing sound game music", Look());
        Do("wait 3.3");
        Assert.DoesNotContain("bad ending replay", Look());
        Assert.Contains("playing sound game music", Look());
        Do("button CloseSettings");
        Assert.Contains("Resume: [button]", Look());

        StartGame();
        Do("key W", "key Escape", "button Settings", "button TrueEnding");
        Assert.Contains("playing video true ending replay", Look());
        Assert.Contains("Scene TrueEnding", Do("wait 3.3"));
        Do("wait 3.3");
        Assert.Contains("Yes: [button]", Look());
    }

    [Fact]
    public void PhotoModeTogglesZoomsPointsAtCluesAndCaptures()
    {
        StartGame(false);
        // Space toggles photo mode in the telescope and plays a sound. A scroll of 10 gives a
        // field of view of 40, and scrolls of 100 and -100 end at 15 and 60.
        Do("click telescope", "key Space");
        Assert.Contains("Crosshair", Look());
        Assert.Contains("PhotoAudio: playing sound", Look());
        Do("scroll 10");
        Assert.Contains("field of view 40", Look("TelescopeCamera"));
        Do("scroll 100");
        Assert.Contains("field of view 15", Look("TelescopeCamera"));
        Do("scroll -100");
        Assert.Contains("field of view 60", Look("TelescopeCamera"));

        Do("mouse 960 540", "wait 0.1");
        Assert.DoesNotContain("Press C", Look());
        // The capture hint appears only with the crosshair over a clue at (673, 323), not at the
        // screen centre. The short waits let the hint update.
        Do("mouse 673 323", "wait 0.1");
        Assert.Contains("ClueInstruction: \"Press C to capture the clue\"", Look());
        // Capturing flashes the screen and fades the photo in. Right after C the photo text
        // carries an alpha; after 0.5 s the flash is gone and the line ends at the size.
        Do("key C");
        Assert.Contains("ScreenFlash: blank", Look());
        Assert.Contains("PhotoDisplay: photo 1920x1080 (alpha", Look());
        Do("wait 0.5");
        Assert.DoesNotContain("ScreenFlash", Look());
        Assert.Contains("PhotoDisplay: photo 1920x1080\n", Look());

        // Leaving photo mode removes the crosshair and hint and turns the telescope camera off.
        Do("key Space");
        Assert.DoesNotContain("Crosshair", Look());
        Assert.DoesNotContain("ClueInstruction", Look());
        Assert.Contains("camera off", Look("TelescopeCamera"));
    }

    [Fact]
    public void TimeButtonsLogTheirState()
    {
        StartGame(false);
        // Buttons 1:00 and 2:00 both report the past, 3:00 the present and 4:00 the future, while
        // 5:00 reports no time found.
        Assert.Contains("Game is in the Past state.", Do("button 1:00"));
        Assert.Contains("Game is in the Past state.", Do("button 2:00"));
        Assert.Contains("Game is in the Present state.", Do("button 3:00"));
        Assert.Contains("Game is in the Future state.", Do("button 4:00"));
        Assert.Contains("Time not found!", Do("button 5:00"));
    }

    // Every 20 minutes from 13:00 to 18:00 the neighbours' and the clues' state changes, on the minute.
    [Fact]
    public void StatesChangeOnTheHourAndAtTwentyAndFortyPast()
    {
        // Each state name is an ordinal hour plus one of three parts, starting from
        // FirstHourFirstState at 13:00 for state 0.
        string[] ordinal = { "First", "Second", "Third", "Fourth", "Fifth" };
        string[] part = { "FirstState", "SecondState", "ThirdState" };
        StartGame();
        Do("key W");
        // States 3 to 14 cover the boundaries from 14:00 to 17:40. The bound state < 15 keeps
        // state / 3 at most 4, the last ordinal.
        for (int state = 3; state < 15; state++)
        {
            // For state 3 the target is 13 + 1 = 14:00 minus 0.05 s, which is 3 in-game seconds
            // early. The state before is FirstHourThirdState and the state after is
            // SecondHourFirstState.
            WaitUntil(13 + state / 3, state % 3 * 20, -0.05);
            // Together with the W before the loop, this W opens the window view, where the window
            // script is checked. The S after the change steps back for the next pass.
            Do("key W");
            var before = ordinal[(state - 1) / 3] + "Hour" + part[(state - 1) % 3];
            Assert.Equal(before, Script<NPCTimeEvent>().currentStateName);
            Assert.Equal(before, Script<ClueTimeEvent>().currentStateName);
            Assert.Equal(before, Script<WindowViewTimeEvent>().currentStateName);
            Do("wait 0.05", "key S");
            var after = ordinal[state / 3] + "Hour" + part[state % 3];
            Assert.Equal(after, Script<NPCTimeEvent>().currentStateName);
            Assert.Equal(after, Script<ClueTimeEvent>().currentStateName);
        }
    }
}
