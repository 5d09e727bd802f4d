/*
 * Keeps a current time state chosen by a label such as "3:00". Labels map to Past, Present or
 * Future, the state starts as Present, and each switch only logs the new state.
 */
using UnityEngine;
using System.Collections.Generic;

public class Timeline : MonoBehaviour
{
    public enum TimeState { Past, Present, Future }
    private TimeState currentTime;

    private Dictionary<string, TimeState> timeMap;

    void Start()
    {
        // Two labels share Past. Any label not listed here leaves the state unchanged and logs a
        // warning.
        timeMap = new Dictionary<string, TimeState>
        {
            { "1:00", TimeState.Past },
            { "2:00", TimeState.Past },
            { "3:00", TimeState.Present },
            { "4:00", TimeState.Future }
        };

        currentTime = TimeState.Present; // 初始為現在
    }

    /// <summary>
    /// timeMap is built in Start, so this must not be called before Start has run.
    /// </summary>
    public void GoToTime(string time)
    {
        if (timeMap.ContainsKey(time))
        {
            currentTime = timeMap[time];
            Debug.Log("Time switched to: " + currentTime);
            UpdateGameState();
        }
        else
        {
            Debug.LogWarning("Time not found!");
        }
    }

    private void UpdateGameState()
    {
        switch (currentTime)
        {
            case TimeState.Past:
                Debug.Log("Game is in the Past state.");
                break;
            case TimeState.Present:
                Debug.Log("Game is in the Present state.");
                break;
            case TimeState.Future:
                Debug.Log("Game is in the Future state.");
                break;
        }
    }

    /// <summary>
    /// Passes the label to GoToTime unchanged.
    /// </summary>
    public void OnTimeButtonTapped(string time)
    {
        GoToTime(time);
    }
}
