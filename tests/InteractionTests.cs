/*
 * Plays the game's interactions through typed commands and checks their printed results: telescope
 * photos, radio channels, notes, phone calls and the tutorial. Listen and Call tune or dial from
 * the room and read the subtitle half a second in. They then use whether it shows "(1/2)" to
 * choose how to get back, since a finished dialogue leaves the view on the timeline. Most phone
 * tests start in the second loop through StartSecondLoop. WaitUntil, at one second per in-game
 * minute, places each call or channel just on one side of a 20-minute boundary.
 */
using Xunit;

public class InteractionTests : GamePlayer
{
    // From the room: tunes the radio to a channel; returns the subtitle heard and comes back to the room.
    string Listen(string who)
    {
        Do("click radio", $"click {who}Channel", "wait 0.5");
        var heard = Look("RadioSubtitle");
        // The 3 s wait lets a dialogue finish. It then leaves the view on the timeline, where W
        // returns to the room; with nothing heard the radio is still open, and a right click
        // leaves it.
        Do("wait 3", heard.Contains("(1/2)") ? "key W" : "rclick");
        return heard;
    }

    // From the room: makes a call; returns the subtitle heard and comes back to the room.
    string Call(string who)
    {
        Do("click phone", "button Call" + who, "wait 0.5");
        var heard = Look("PhoneSubtitle");
        // Same rule as in Listen, except that an empty phone screen is left with its Exit button.
        Do("wait 3", heard.Contains("(1/2)") ? "key W" : "button Exit");
        return heard;
    }

    [Fact]
    public void TelescopePhotoOfAClueOnceAndNotDuringSubtitles()
    {
        StartGame(false);
        // Clicking a clue while the telescope dialogue still runs takes no photo and keeps the
        // telescope view.
        Do("wait 3.3", "click telescope", "click MelanieClue2", "wait 1.5");
        Assert.Contains("Camera TelescopeCamera", Look());
        Assert.DoesNotContain("photo", Look("Photo MelanieClue2"));

        // Once the dialogue has ended, a click photographs the coffee bean with a flash. 1.3 s
        // later the timeline opens at x = 3 with the photo fading in and its dialogue playing.
        Do("wait 2", "click CoffeeBean");
        var flash = Look();
        Assert.Contains("Flash: blank, alpha", flash);
        Assert.Contains("CoffeeBean: CoffeeBean, playing sound camera flash", flash);
        Do("wait 1.3");
        var timeline = Look();
        Assert.Contains("Camera TimelineCamera at (3, -100)", timeline);
        Assert.Contains("Photo CoffeeBean: photo 200x150 (alpha", timeline);
        Assert.Contains("Angel: a coffee bean (1/2)", timeline);
        Assert.DoesNotContain("Flash", timeline);
        Do("wait 1");
        Assert.Contains("Photo CoffeeBean: photo 200x150\n", Look());

        // A second click on an already photographed clue does not open the timeline again.
        Do("wait 3", "key W", "wait 3.3", "click telescope", "wait 3.3");
        Assert.DoesNotContain("Viewing timeline", Do("click CoffeeBean", "wait 2"));
        Assert.Contains("Camera TelescopeCamera", Look());
    }

    [Fact]
    public void RadioChannelPlaysItsDialogueOnceThenShowsItsNote()
    {
        StartGame();
        // Right after the tutorial the Blue channel lights up but plays nothing, and switching to
        // Green turns Blue off.
        Do("key W", "click radio", "click BlueChannel", "wait 0.5");
        Assert.Contains("blue channel on", Look("BlueChannel"));
        Assert.DoesNotContain("(1/2)", Look("RadioSubtitle"));

        // A right click while Green's dialogue plays does not leave the radio. 2.6 s later the
        // view moves to the timeline at x = 10, with Note 2 fading in and the channel off.
        Do("click GreenChannel", "wait 0.5", "rclick");
        var playing = Look();
        Assert.Contains("Camera RadioCamera", playing);
        Assert.Contains("GreenChannel: green channel on", playing);
        Assert.Contains("BlueChannel: blue channel off", playing);
        Assert.Contains("RadioSubtitle: \"Green singing (1/2)\"", playing);
        Assert.Contains("playing sound Green singing", playing);
        Do("wait 2.6");
        var after = Look();
        Assert.Contains("Camera TimelineCamera at (10, -100)", after);
        Assert.Contains("Note 2: Note 2 (alpha", after);
        Assert.Contains("green channel off", Look("GreenChannel"));

        // Tuned again, Green plays nothing, so its dialogue runs only once, and a right click now
        // leaves the radio.
        Do("key W", "click radio", "click GreenChannel", "wait 0.5");
        Assert.DoesNotContain("(1/2)", Look("RadioSubtitle"));
        Do("rclick");
        Assert.Contains("Camera Main Camera", Look());
        Assert.Contains("green channel off", Look("GreenChannel"));
    }

    [Fact]
    public void NoteDetailShowsAndHoldsTheCameraUntilRightClick()
    {
        StartGame();
        // While the detail is open W does not leave the timeline. A right click closes the detail,
        // and only then does W go back to the room.
        Assert.Contains("Showing note details for Note 1.", Do("click Note 1"));
        var detail = Look();
        Assert.Contains("NoteDetailBG: blank", detail);
        Assert.Contains("Note 1 detail: \"Note 1: what was heard (placeholder)\"", detail);
        Do("key W");
        Assert.Contains("Camera TimelineCamera", Look());
        Assert.Contains("Hiding note details for Note 1.", Do("rclick"));
        Assert.DoesNotContain("NoteDetailBG", Look());
        Do("key W");
        Assert.Contains("Camera Main Camera", Look());
    }

    [Fact]
    public void PhoneCallsToYellowGreenAndMelanie()
    {
        StartSecondLoop();
        // At the start of the second loop Green does not answer but Yellow does. Exit during the
        // call leaves the phone open with the clock hidden, and 2.8 s later the view moves to the
        // timeline with Call note 1.
        Assert.DoesNotContain("(1/2)", Call("Green"));
        Do("click phone", "button CallYellow", "wait 0.5", "button Exit");
        var calling = Look();
        Assert.Contains("PhoneSubtitle: \"Yellow on the phone: the cat (1/2)\"", calling);
        Assert.Contains("CallYellow: [button]", calling);
        Assert.Contains("hidden", Look("Clock"));
        Do("wait 2.8");
        var after = Look();
        Assert.DoesNotContain("PhoneUI", after);
        Assert.Contains("Camera TimelineCamera", after);
        Assert.Contains("Call note 1: Call note 1 (alpha", after);
        Do("key W");
        // After that call Yellow's radio plays the quarrel line, and Yellow no longer answers.
        Assert.Contains("Yellow after the quarrel", Listen("Yellow"));
        Assert.DoesNotContain("(1/2)", Call("Yellow"));

        // At 15:41 Green answers about the weed and adds Call note 3. Calling Melanie plays her
        // video and leads into the loop within 6.4 s.
        WaitUntil(15, 41);
        Assert.Contains("Green on the phone: the weed", Call("Green"));
        Assert.Contains("shown", Look("Call note 3"));

        Do("click phone", "button CallMelanie", "wait 3.3");
        Assert.Contains("playing video Melanie's call", Look());
        Assert.Contains("Time Loop triggered", Do("wait 3.1"));
        Assert.Contains("Clock: \"01:00 PM\"", Look());
    }

    // The six key clues: Yellow's cat and Green's weed from calls, four radio notes; then Blue's call at 16:20-16:40.
    [Fact]
    public void TrueEndingReachedByPlayWithTheSixKeyClues()
    {
        StartSecondLoop();
        Call("Yellow");
        Assert.Contains("Green singing", Listen("Green"));
        WaitUntil(14, 1);
        Assert.Contains("Melanie singing", Listen("Melanie"));
        WaitUntil(15, 21);
        Assert.Contains("Melanie cuts into a call", Listen("Melanie"));
        WaitUntil(15, 41);
        Call("Green");
        WaitUntil(16, 21);
        // Blue does not answer at 16:21 until after Blue's radio dialogue, the last of the six
        // clues here. With all six clues, Blue's call plays the true ending video.
        Assert.DoesNotContain("(1/2)", Call("Blue"));
        Assert.Contains("Blue reads a card", Listen("Blue"));

        Do("click phone", "button CallBlue", "wait 0.5");
        Assert.Contains("Blue on the phone: the truth (1/2)", Look());
        Do("wait 2.8");
        Assert.Contains("playing video true ending", Look());
        Assert.Contains("Game Paused", Do("key Escape"));
        // The ending scene is expected to load 3.1 s after the Escape that printed Game Paused.
        Assert.Contains("Scene TrueEnding", Do("wait 3.1"));
        Do("wait 1.1");
        Assert.Contains("Blue: will you try again? (2/2)", Look());
    }

    [Fact]
    public void CallsAnswerOnlyInTheirTimeWindows()
    {
        // Each pair checks one minute either side of a boundary. Yellow is silent at 14:01 and
        // 16:39 and answers at 16:41; Green is silent at 15:39 and answers at 15:41.
        StartSecondLoop();
        WaitUntil(14, 1);
        Assert.DoesNotContain("(1/2)", Call("Yellow"));
        WaitUntil(15, 39);
        Assert.DoesNotContain("(1/2)", Call("Green"));
        WaitUntil(15, 41);
        Assert.Contains("Green on the phone", Call("Green"));
        WaitUntil(16, 39);
        Assert.DoesNotContain("(1/2)", Call("Yellow"));
        WaitUntil(16, 41);
        Assert.Contains("Yellow on the phone, yelling", Call("Yellow"));
        Assert.Contains("shown", Look("Call note 2"));
    }

    [Fact]
    public void RadioChannelsFollowTheStateTableAndTheYellingBranch()
    {
        StartGame();
        Do("key W");
        // Each channel is tried just after a 20-minute boundary. Blue is silent right after the
        // tutorial, and Melanie is silent at 16:21.
        Assert.DoesNotContain("(1/2)", Listen("Blue"));
        WaitUntil(13, 41);
        Assert.Contains("Green, later", Listen("Green"));
        WaitUntil(14, 1);
        Assert.Contains("Melanie singing", Listen("Melanie"));
        WaitUntil(14, 41);
        Assert.Contains("Melanie on the radio", Listen("Melanie"));
        WaitUntil(15, 41);
        Assert.Contains("Green on the radio", Listen("Green"));
        WaitUntil(16, 21);
        Assert.Contains("Blue reads a card", Listen("Blue"));
        Assert.DoesNotContain("(1/2)", Listen("Melanie"));
        WaitUntil(17, 21);
        Assert.Contains("Yellow in the evening", Listen("Yellow"));
        Assert.Contains("Blue in the evening", Listen("Blue"));
        WaitUntil(17, 41);
        Assert.Contains("Melanie at night", Listen("Melanie"));

        // In the next loop the yelling call at 16:41 changes what the Blue channel plays at 17:21
        // to Yellow's quarrel line.
        WaitUntil(18, 0);
        Do("wait 6.5");
        WaitUntil(16, 41);
        Call("Yellow");
        WaitUntil(17, 21);
        Assert.Contains("Yellow after the quarrel", Listen("Blue"));
    }

    [Fact]
    public void TutorialLeadsFromDialogueToDialogueAndHoldsTheClock()
    {
        StartGame(false);
        Assert.Contains("Angel: a new day in my room (1/2)", Look());
        // The first dialogue holds the clock: after a 25 s wait it shows 01:19 PM, and it stays
        // there through the telescope step.
        Do("wait 25");
        Assert.Contains("\"01:19 PM\"", Look("Clock"));
        Do("wait 5", "click telescope", "wait 0.5");
        Assert.Contains("\"01:19 PM\"", Look("Clock"));
        Assert.Contains("Angel: the telescope (1/2)", Look());
        Assert.Contains("ClickControlHint", Look());
        // Each tutorial step shows its dialogue and a control hint and removes the previous hint.
        // The clock moves again after the magazine.
        Do("wait 3", "click CoffeeBean", "wait 2");
        Assert.Contains("Angel: a coffee bean (1/2)", Look());
        Assert.Contains("TimelineControlHint", Look());
        Assert.DoesNotContain("ClickControlHint", Look());
        Do("wait 3", "key W", "wait 0.5");
        Assert.Contains("Angel: back in my room (1/2)", Look());
        Assert.DoesNotContain("TimelineControlHint", Look());
        Do("wait 3", "click telescope", "wait 0.5");
        Assert.Contains("Angel: a magazine (1/2)", Look());
        Assert.Contains("TelescopeControlHint", Look());
        Assert.DoesNotContain("\"01:19 PM\"", Look("Clock"));
        // The radio stays locked until Yellow's window is found with A, W, W in the telescope.
        // Leaving the telescope then shows the radio hint.
        Assert.Contains("Plaese finish the tutorial.", Do("wait 3", "rclick", "click radio"));
        Do("click telescope", "wait 0.5", "key A", "key W", "key W", "wait 0.5");
        Assert.Contains("Angel: Yellow's window (1/2)", Look());
        Assert.Contains("TelescopeExitHint", Look());
        Assert.DoesNotContain("TelescopeControlHint", Look());
        Do("wait 3", "rclick");
        Assert.Contains("RadioHint: \"Click the radio\"", Look());
        Assert.DoesNotContain("TelescopeExitHint", Look());

        // 5 s past 13:59 still shows 01:59 PM, so the clock waits there for the radio step. Once
        // Yellow's channel has played, it reaches 02:00 PM.
        WaitUntil(13, 59, 5);
        Assert.Contains("\"01:59 PM\"", Look("Clock"));
        Do("click radio");
        Assert.Contains("No object named RadioHint", Look("RadioHint"));
        Do("click YellowChannel", "wait 3.5");
        Assert.Contains("Angel: Yellow's number (1/2)", Look());
        // Escape does not pause while a dialogue plays on the timeline; after W returns to the
        // room, it does.
        Assert.DoesNotContain("Game Paused", Do("key Escape"));
        Do("wait 1");
        Assert.Contains("\"02:00 PM\"", Look("Clock"));
        Do("wait 4", "key W");
        Assert.Contains("Game Paused", Do("key Escape"));
    }
}
