using UnityEngine;

/// <summary>
/// Holds game time twice during the tutorial: at 13:19 until dialogue step 4, and at 13:59 until
/// the yellow phone clue is active.
/// </summary>
public class TutorialFlow : MonoBehaviour
{
    public GameTimeline gameTimeline; // Reference to GameTimeline script
    public TutorialSubtitle tutorialSubtitle;
    public NPCTimeEvent npcTimeEvent;
    public ClueTimeEvent clueTimeEvent;
    private bool timeStopped = false; // To track if the timeline is stopped

    [SerializeField] private GameObject yellowPhoneClue;

    void Start()
    {
    }

    void Update()
    {
        // Stop time when the time reaches 13:19
        if (gameTimeline.inGameTime.Hour == 13 && gameTimeline.inGameTime.Minute == 19
            && tutorialSubtitle.currentDialogueIndex < 4)
        {
            StopTime();
        }

        // Resume time when specific dialogue index is reached
        if (tutorialSubtitle.currentDialogueIndex == 4 && timeStopped)
        {
            ResumeTime();
        }

        // Stop time when the time reaches 13:59
        if (gameTimeline.inGameTime.Hour == 13 && gameTimeline.inGameTime.Minute == 59 && !yellowPhoneClue.activeSelf)
        {
            StopTime();
        }

        // Both holds share timeStopped, so either resume condition releases whichever hold is
        // active.
        if (yellowPhoneClue.activeSelf && timeStopped)
        {
            ResumeTime();
        }
    }

    public void StopTime()
    {
        if (!timeStopped)
        {
            gameTimeline.PauseTimeline(); // Call PauseTimeline from GameTimeline script
            timeStopped = true;
        }
    }

    public void ResumeTime()
    {
        if (timeStopped)
        {
            gameTimeline.ResumeTimeline(); // Call ResumeTimeline from GameTimeline script
            timeStopped = false;
        }
    }
}
