/*
 * Every frame, reads gameTimeline.inGameTime and maps 13:00 to 17:59 onto fifteen 20-minute state
 * names, then calls the matching method to swap sprites on four characters. NPCCallBranches reads
 * currentStateName to decide which calls are allowed. Most state methods change only some
 * characters, so the other characters keep whatever sprite an earlier state gave them. Outside
 * 13:00 to 17:59 nothing changes and the last state name stays. Two states check
 * npcCallBranches.yellowYellingTriggered to pick a sprite.
 */
using UnityEngine;
using TMPro;

public class NPCTimeEvent : MonoBehaviour
{
    /// <summary>
    /// NPCCallBranches matches these names as literal strings, so renaming a state here also
    /// requires changing them there.
    /// </summary>
    public string currentStateName;
    public GameTimeline gameTimeline;
    public NPCCallBranches npcCallBranches;

    /// <summary>
    /// Holds one renderer plus the candidate sprites that the state methods choose among.
    /// </summary>
    [System.Serializable]
    public class NPC
    {
        public string npcName;
        public SpriteRenderer spriteRenderer;
        public Sprite stateOneSprite;
        public Sprite stateTwoSprite;
        public Sprite stateThreeSprite;
        public Sprite stateFourSprite;
        public Sprite stateFiveSprite;
        public Sprite stateSixSprite;
        public Sprite stateSevenSprite;
        public Sprite stateEightSprite;
        public Sprite curtain;
        public Sprite noSprite;
    }

    public NPC melanie;
    public NPC yellow;
    public NPC blue;
    public NPC green;

    void Start()
    {
        // Applies the state once before the first frame, so the sprites match the starting time.
        UpdateState();
    }

    void Update()
    {
        // Re-applied every frame; repeating a state just sets the same sprites again.
        UpdateState();
    }

    private void UpdateState()
    {
        int currentHour = gameTimeline.inGameTime.Hour;
        int currentMinute = gameTimeline.inGameTime.Minute;

        // Minute 20 falls into the second slot and minute 40 into the third; for example, 14:25
        // gives SecondHourSecondState.
        if (currentHour == 13 && currentMinute >= 0 && currentMinute < 20)
        {
            currentStateName = "FirstHourFirstState";
            FirstHourFirstState();
        }
        else if (currentHour == 13 && currentMinute >= 20 && currentMinute < 40)
        {
            currentStateName = "FirstHourSecondState";
            FirstHourSecondState();
        }
        else if (currentHour == 13 && currentMinute >= 40 && currentMinute < 60)
        {
            currentStateName = "FirstHourThirdState";
            FirstHourThirdState();
        }
        else if (currentHour == 14 && currentMinute >= 0 && currentMinute < 20)
        {
            currentStateName = "SecondHourFirstState";
            SecondHourFirstState();
        }
        else if (currentHour == 14 && currentMinute >= 20 && currentMinute < 40)
        {
            currentStateName = "SecondHourSecondState";
            SecondHourSecondState();
        }
        else if (currentHour == 14 && currentMinute >= 40 && currentMinute < 60)
        {
            currentStateName = "SecondHourThirdState";
            SecondHourThirdState();
        }
        else if (currentHour == 15 && currentMinute >= 0 && currentMinute < 20)
        {
            currentStateName = "ThirdHourFirstState";
            ThirdHourFirstState();
        }
        else if (currentHour == 15 && currentMinute >= 20 && currentMinute < 40)
        {
            currentStateName = "ThirdHourSecondState";
            ThirdHourSecondState();
        }
        else if (currentHour == 15 && currentMinute >= 40 && currentMinute < 60)
        {
            currentStateName = "ThirdHourThirdState";
            ThirdHourThirdState();
        }
        else if (currentHour == 16 && currentMinute >= 0 && currentMinute < 20)
        {
            currentStateName = "FourthHourFirstState";
            FourthHourFirstState();
        }
        else if (currentHour == 16 && currentMinute >= 20 && currentMinute < 40)
        {
            currentStateName = "FourthHourSecondState";
            FourthHourSecondState();
        }
        else if (currentHour == 16 && currentMinute >= 40 && currentMinute < 60)
        {
            currentStateName = "FourthHourThirdState";
            FourthHourThirdState();
        }
        else if (currentHour == 17 && currentMinute >= 0 && currentMinute < 20)
        {
            currentStateName = "FifthHourFirstState";
            FifthHourFirstState();
        }
        else if (currentHour == 17 && currentMinute >= 20 && currentMinute < 40)
        {
            currentStateName = "FifthHourSecondState";
            FifthHourSecondState();
        }
        else if (currentHour == 17 && currentMinute >= 40 && currentMinute < 60)
        {
            currentStateName = "FifthHourThirdState";
            FifthHourThirdState();
        }
    }

    /// <summary>
    /// The only state that sets all four characters, which is why ResetState uses it as the
    /// baseline.
    /// </summary>
    void FirstHourFirstState()
    {
        melanie.spriteRenderer.sprite = melanie.stateOneSprite;
        yellow.spriteRenderer.sprite = yellow.stateOneSprite;
        blue.spriteRenderer.sprite = blue.stateOneSprite;
        green.spriteRenderer.sprite = green.stateOneSprite;
    }

    /// <summary>
    /// Only Melanie changes here; the other three keep their sprites from the earlier state.
    /// </summary>
    void FirstHourSecondState()
    {
        melanie.spriteRenderer.sprite = melanie.stateTwoSprite;
    }

    void FirstHourThirdState()
    {
        blue.spriteRenderer.sprite = blue.stateTwoSprite;
    }

    void SecondHourFirstState()
    {
        melanie.spriteRenderer.sprite = melanie.stateThreeSprite;
        yellow.spriteRenderer.sprite = yellow.stateTwoSprite;
        green.spriteRenderer.sprite = green.noSprite;
    }

    void SecondHourSecondState()
    {
        blue.spriteRenderer.sprite = blue.noSprite;
    }

    void SecondHourThirdState()
    {
        melanie.spriteRenderer.sprite = melanie.stateFourSprite;
        yellow.spriteRenderer.sprite = yellow.noSprite;
    }

    void ThirdHourFirstState()
    {
        melanie.spriteRenderer.sprite = melanie.stateFiveSprite;
        blue.spriteRenderer.sprite = blue.stateThreeSprite;
        green.spriteRenderer.sprite = green.stateTwoSprite;
    }

    void ThirdHourSecondState()
    {
        melanie.spriteRenderer.sprite = melanie.stateSixSprite;
        yellow.spriteRenderer.sprite = yellow.stateThreeSprite;
    }

    void ThirdHourThirdState()
    {
        blue.spriteRenderer.sprite = blue.stateSevenSprite;
        green.spriteRenderer.sprite = green.stateThreeSprite;
    }

    void FourthHourFirstState()
    {
        melanie.spriteRenderer.sprite = melanie.noSprite;
    }

    void FourthHourSecondState()
    {
        melanie.spriteRenderer.sprite = melanie.stateFourSprite;
        blue.spriteRenderer.sprite = blue.stateFourSprite;
        green.spriteRenderer.sprite = green.noSprite;
    }

    void FourthHourThirdState()
    {
        melanie.spriteRenderer.sprite = melanie.stateSevenSprite;
        blue.spriteRenderer.sprite = blue.stateFiveSprite;
        // The yelling call is possible only during this same state, so because this runs every
        // frame, green's sprite switches mid-state as soon as that call starts.
        if (npcCallBranches.yellowYellingTriggered) {
            green.spriteRenderer.sprite = green.stateSevenSprite;
        } else {
            green.spriteRenderer.sprite = green.stateFourSprite;
        }
    }

    void FifthHourFirstState()
    {
        yellow.spriteRenderer.sprite = yellow.curtain;
    }

    void FifthHourSecondState()
    {
        melanie.spriteRenderer.sprite = melanie.curtain;
        // Same yellowYellingTriggered choice as in FourthHourThirdState, applied here to blue.
        if (npcCallBranches.yellowYellingTriggered) {
            blue.spriteRenderer.sprite = blue.stateEightSprite;
        } else {
            blue.spriteRenderer.sprite = blue.stateSixSprite;
        }
        green.spriteRenderer.sprite = green.stateFiveSprite;
    }

    void FifthHourThirdState()
    {
        green.spriteRenderer.sprite = green.curtain;
    }

    /// <summary>
    /// Sets the first-state name and sprites right away; the next Update then reapplies the state
    /// for the current time.
    /// </summary>
    public void ResetState()
    {
        currentStateName = "FirstHourFirstState";
        FirstHourFirstState();
    }

}
