/*
 * Shows whether each of four characters is at home through their window sprites, but only while
 * CameraController.viewingWindow is true. In that case each frame picks a 20-minute slot from the
 * in-game time, using the same boundaries as NPCTimeEvent. When not viewing, or when the time is
 * outside 13:00 to 17:59, every window shows outside. Every slot method sets all four windows, so
 * the picture depends only on the current slot and not on earlier ones. In the schedule, green is
 * away 14:00 to 14:59, blue 14:20 to 14:59, yellow 14:40 to 15:19 and 17:00 to 17:19, Melanie
 * 16:00 to 16:19 and green again 16:20 to 16:39.
 */
using UnityEngine;
using TMPro;

public class WindowViewTimeEvent : MonoBehaviour
{
    public string currentStateName;
    public GameTimeline gameTimeline;
    /// <summary>
    /// Found in Start, and Update reads it every frame, so a CameraController has to exist in the
    /// scene.
    /// </summary>
    private CameraController cameraController;

    /// <summary>
    /// Each window has one renderer and two sprites, one for at home and one for outside.
    /// </summary>
    [System.Serializable]
    public class Window
    {
        public SpriteRenderer spriteRenderer;
        public Sprite atHome;
        public Sprite outside;
    }

    public Window melanie;
    public Window yellow;
    public Window blue;
    public Window green;

    void Start()
    {
        cameraController = FindObjectOfType<CameraController>();
        // Applied regardless of viewingWindow; if the player is not viewing, the first Update
        // replaces it with all outside.
        UpdateState();
    }

    void Update()
    {
        // While not viewing, windows are forced back to outside every frame, so the at-home
        // sprites show only while looking.
        if (cameraController.viewingWindow)
        {
            UpdateState();
        }
        else
        {
            SetAllWindowsOutside();
        }
    }

    private void UpdateState()
    {
        int currentHour = gameTimeline.inGameTime.Hour;
        int currentMinute = gameTimeline.inGameTime.Minute;

        // Uses the same slot boundaries as NPCTimeEvent; for example, 15:40 gives
        // ThirdHourThirdState.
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
        else
        {
            // Times before 13:00 or from 18:00 on show every window as outside.
            SetAllWindowsOutside();
        }
    }

    /// <summary>
    /// Used both when the window is not being viewed and when the time is outside the schedule.
    /// </summary>
    private void SetAllWindowsOutside()
    {
        melanie.spriteRenderer.sprite = melanie.outside;
        yellow.spriteRenderer.sprite = yellow.outside;
        blue.spriteRenderer.sprite = blue.outside;
        green.spriteRenderer.sprite = green.outside;
    }

    /// <summary>
    /// The first hour's three slots are identical, with all four at home.
    /// </summary>
    void FirstHourFirstState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.atHome;
        blue.spriteRenderer.sprite = blue.atHome;
        green.spriteRenderer.sprite = green.atHome;
    }

    void FirstHourSecondState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.atHome;
        blue.spriteRenderer.sprite = blue.atHome;
        green.spriteRenderer.sprite = green.atHome;
    }

    void FirstHourThirdState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.atHome;
        blue.spriteRenderer.sprite = blue.atHome;
        green.spriteRenderer.sprite = green.atHome;
    }

    /// <summary>
    /// Departures are staggered: green leaves here at 14:00, blue at 14:20 and yellow at 14:40.
    /// </summary>
    void SecondHourFirstState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.atHome;
        blue.spriteRenderer.sprite = blue.atHome;
        green.spriteRenderer.sprite = green.outside;
    }

    void SecondHourSecondState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.atHome;
        blue.spriteRenderer.sprite = blue.outside;
        green.spriteRenderer.sprite = green.outside;
    }

    void SecondHourThirdState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.outside;
        blue.spriteRenderer.sprite = blue.outside;
        green.spriteRenderer.sprite = green.outside;
    }

    /// <summary>
    /// At 15:00 blue and green are back, while yellow stays out until 15:20.
    /// </summary>
    void ThirdHourFirstState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.outside;
        blue.spriteRenderer.sprite = blue.atHome;
        green.spriteRenderer.sprite = green.atHome;
    }

    void ThirdHourSecondState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.atHome;
        blue.spriteRenderer.sprite = blue.atHome;
        green.spriteRenderer.sprite = green.atHome;
    }

    void ThirdHourThirdState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.atHome;
        blue.spriteRenderer.sprite = blue.atHome;
        green.spriteRenderer.sprite = green.atHome;
    }

    /// <summary>
    /// The only slot where Melanie's window shows outside.
    /// </summary>
    void FourthHourFirstState()
    {
        melanie.spriteRenderer.sprite = melanie.outside;
        yellow.spriteRenderer.sprite = yellow.atHome;
        blue.spriteRenderer.sprite = blue.atHome;
        green.spriteRenderer.sprite = green.atHome;
    }

    /// <summary>
    /// Green is out again only for 16:20 to 16:39.
    /// </summary>
    void FourthHourSecondState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.atHome;
        blue.spriteRenderer.sprite = blue.atHome;
        green.spriteRenderer.sprite = green.outside;
    }

    void FourthHourThirdState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.atHome;
        blue.spriteRenderer.sprite = blue.atHome;
        green.spriteRenderer.sprite = green.atHome;
    }

    /// <summary>
    /// Yellow is out for 17:00 to 17:19, and after that all four stay home until 17:59.
    /// </summary>
    void FifthHourFirstState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.outside;
        blue.spriteRenderer.sprite = blue.atHome;
        green.spriteRenderer.sprite = green.atHome;
    }

    void FifthHourSecondState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.atHome;
        blue.spriteRenderer.sprite = blue.atHome;
        green.spriteRenderer.sprite = green.atHome;
    }

    void FifthHourThirdState()
    {
        melanie.spriteRenderer.sprite = melanie.atHome;
        yellow.spriteRenderer.sprite = yellow.atHome;
        blue.spriteRenderer.sprite = blue.atHome;
        green.spriteRenderer.sprite = green.atHome;
    }
}
