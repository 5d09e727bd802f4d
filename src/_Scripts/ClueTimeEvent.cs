/*
 * Shows and hides clue objects as the in-game clock moves through fifteen 20-minute windows from
 * 13:00 to 17:59. Every frame UpdateState reads the hour and minute from the GameTimeline, records
 * the window's name and calls that window's method, which turns specific entries of the four clue
 * lists on or off by index. Each window only touches the objects it names, so what is visible
 * depends on the earlier windows having run. ResetState clears everything and reapplies the 13:00
 * window when the loop restarts.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClueTimeEvent : MonoBehaviour
{
    public string currentStateName;
    public GameTimeline gameTimeline;

    [System.Serializable]
    public class Clue
    {
        public List<GameObject> clueObjects = new List<GameObject>();
    }

    public Clue melanieClue;
    public Clue yellowClue;
    public Clue blueClue;
    public Clue greenClue;

    void Update()
    {
        UpdateState();
    }

    private void UpdateState()
    {
        // Hour and minute pick the window; e.g. 14:25 matches hour 14 with minute 20 to 39, giving
        // SecondHourSecondState, which shows blueClue entry 0. Times outside 13 to 17 match no
        // branch and leave the clues and currentStateName as they were.
        int hour = gameTimeline.inGameTime.Hour;
        int minute = gameTimeline.inGameTime.Minute;

        // hour와 minute 조합으로 상태 결정
        if (hour == 13 && minute >= 0 && minute < 20)
        {
            // The window method runs again every frame while the clock stays in its window;
            // setting the same active value again keeps the result unchanged.
            currentStateName = "FirstHourFirstState";
            FirstHourFirstState();
        }
        else if (hour == 13 && minute >= 20 && minute < 40)
        {
            currentStateName = "FirstHourSecondState";
            FirstHourSecondState();
        }
        else if (hour == 13 && minute >= 40 && minute < 60)
        {
            currentStateName = "FirstHourThirdState";
            FirstHourThirdState();
        }
        else if (hour == 14 && minute >= 0 && minute < 20)
        {
            currentStateName = "SecondHourFirstState";
            SecondHourFirstState();
        }
        else if (hour == 14 && minute >= 20 && minute < 40)
        {
            currentStateName = "SecondHourSecondState";
            SecondHourSecondState();
        }
        else if (hour == 14 && minute >= 40 && minute < 60)
        {
            currentStateName = "SecondHourThirdState";
            SecondHourThirdState();
        }
        else if (hour == 15 && minute >= 0 && minute < 20)
        {
            currentStateName = "ThirdHourFirstState";
            ThirdHourFirstState();
        }
        else if (hour == 15 && minute >= 20 && minute < 40)
        {
            currentStateName = "ThirdHourSecondState";
            ThirdHourSecondState();
        }
        else if (hour == 15 && minute >= 40 && minute < 60)
        {
            currentStateName = "ThirdHourThirdState";
            ThirdHourThirdState();
        }
        else if (hour == 16 && minute >= 0 && minute < 20)
        {
            currentStateName = "FourthHourFirstState";
            FourthHourFirstState();
        }
        else if (hour == 16 && minute >= 20 && minute < 40)
        {
            currentStateName = "FourthHourSecondState";
            FourthHourSecondState();
        }
        else if (hour == 16 && minute >= 40 && minute < 60)
        {
            currentStateName = "FourthHourThirdState";
            FourthHourThirdState();
        }
        else if (hour == 17 && minute >= 0 && minute < 20)
        {
            currentStateName = "FifthHourFirstState";
            FifthHourFirstState();
        }
        else if (hour == 17 && minute >= 20 && minute < 40)
        {
            currentStateName = "FifthHourSecondState";
            FifthHourSecondState();
        }
        else if (hour == 17 && minute >= 40 && minute < 60)
        {
            currentStateName = "FifthHourThirdState";
            FifthHourThirdState();
        }
    }

    // 1시 0분 ~ 1시 59분
    public void FirstHourFirstState()
    {
        ActivateClue(melanieClue, true, 0);
        ActivateClue(melanieClue, true, 1);
    }
    /// <summary>
    /// Melanie entry 4 is shown from 13:20 and hidden again at 14:00.
    /// </summary>
    public void FirstHourSecondState()
    {
        ActivateClue(melanieClue, true, 4);
    }
    public void FirstHourThirdState()
    {
        // clueObjects 사용 X
    }

    // 2시 0분 ~ 2시 59분
    public void SecondHourFirstState()
    {
        ActivateClue(melanieClue, false, 4);
        ActivateClue(greenClue, true, 0);
    }
    public void SecondHourSecondState()
    {
        ActivateClue(blueClue, true, 0);
    }
    public void SecondHourThirdState()
    {
        // clueObjects 사용 X
    }

    // 3시 0분 ~ 3시 59분
    public void ThirdHourFirstState()
    {
        // At 15:00 Melanie entries 0 and 1 are swapped for entries 2 and 3.
        ActivateClue(melanieClue, false, 0);
        ActivateClue(melanieClue, false, 1);

        ActivateClue(melanieClue, true, 2);
        ActivateClue(melanieClue, true, 3);
    }
    public void ThirdHourSecondState()
    {
        ActivateClue(yellowClue, true, 0);
    }
    public void ThirdHourThirdState()
    {
        ActivateClue(blueClue, true, 1);
    }

    // 4시 0분 ~ 4시 59분
    public void FourthHourFirstState()
    {
        // Melanie entry 2 is hidden at 16:00, while entry 3 is only cleared by ResetState.
        ActivateClue(melanieClue, false, 2);
        ActivateClue(greenClue, false, 0);
    }
    public void FourthHourSecondState()
    {
        // clueObjects 사용 X
    }
    public void FourthHourThirdState()
    {
        ActivateClue(yellowClue, false, 0);
        ActivateClue(blueClue, true, 2);
        ActivateClue(greenClue, true, 1);
    }

    // 5시 0분 ~ 5시 59분
    public void FifthHourFirstState()
    {
        // clueObjects 사용 X
    }
    public void FifthHourSecondState()
    {
        ActivateClue(blueClue, false, 2);
        ActivateClue(greenClue, false, 1);
    }
    public void FifthHourThirdState()
    {
        ActivateClue(greenClue, false, 0);
    }

    /// <summary>
    /// An index outside the list, a null clue or a null list is ignored, so a list shorter than a
    /// window expects just skips that change.
    /// </summary>
    private void ActivateClue(Clue clue, bool isActive, int index)
    {
        if (clue != null && clue.clueObjects != null && index >= 0 && index < clue.clueObjects.Count)
        {
            clue.clueObjects[index].SetActive(isActive);
        }
    }

    /// <summary>
    /// Clearing first matters because objects shown in later windows would otherwise stay visible
    /// after the clock returns to 13:00; FirstHourFirstState then shows Melanie entries 0 and 1 at
    /// once.
    /// </summary>
    public void ResetState()
    {
        currentStateName = "FirstHourFirstState";
        DeactivateAllClues();
        FirstHourFirstState();
    }

    private void DeactivateAllClues()
    {
        DeactivateClueObjects(melanieClue);
        DeactivateClueObjects(yellowClue);
        DeactivateClueObjects(blueClue);
        DeactivateClueObjects(greenClue);

    }

    private void DeactivateClueObjects(Clue clue)
    {
        if (clue != null && clue.clueObjects != null)
        {
            foreach (var obj in clue.clueObjects)
            {
                // Null entries in the list are skipped.
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }
        }
    }
}
