/*
 * Plays one-time radio audio clues with timed subtitles, chosen from the radio's current channel
 * and the NPC timeline's current state name. While no clip is playing and no reset is pending,
 * Update lets PlayOnCorrectChannel map channel and state to a dialogue index. PlayDialogue then
 * starts the clip, marks the index as played and starts two coroutines. PlaySubtitles shows the
 * text segments, locks radio and camera control until the clip ends, and raises OnDialoguePlayed
 * with the index. CheckAudioCompletion keeps isResetting true until the clip ends, then asks
 * RadioControl to reset the channel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class AudioClueSubtitle : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI subtitle; // Reference to the TextMeshProUGUI component
    [SerializeField] private Dialogue[] dialogues; // Array to store dialogues
    private AudioSource audioSource;
    /// <summary>
    /// Parallel to dialogues by index, and an entry once set is never cleared. An index reachable
    /// from two channels, such as 7 from channel 0 or 2, therefore plays only through whichever
    /// channel is tuned first.
    /// </summary>
    private bool[] playedDialogues; // Track which dialogues have been played

    private RadioControl radioControl; 
    private CameraController cameraController;
    public UnityEvent<int> OnDialoguePlayed; // Event to notify when a dialogue has been played

    [SerializeField]
    private NPCTimeEvent npcTimeEvent;
    [SerializeField]
    private NPCCallBranches npcCallBranches;

    /// <summary>
    /// Stops Update from choosing a dialogue from the moment a clip starts until its reset. It is
    /// cleared at the end of CheckAudioCompletion or by HandleChannelReset, whichever runs first.
    /// </summary>
    private bool isResetting = false; 

    [System.Serializable]
    public struct Dialogue
    {
        public AudioClip audioClip;
        public SubtitleSegment[] subtitleSegments; // Multiple segments to split the subtitle display time
    }

    [System.Serializable]
    public struct SubtitleSegment
    {
        public string text;
        public float displayTime;
    }

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // A RadioControl must exist in the scene, because Start subscribes to its OnChannelReset
        // event right after this lookup.
        radioControl = FindObjectOfType<RadioControl>(); 
        cameraController = FindObjectOfType<CameraController>();

        playedDialogues = new bool[dialogues.Length]; // Initialize the array to track played dialogues

        if (OnDialoguePlayed == null)
        {
            OnDialoguePlayed = new UnityEvent<int>();
        }
        
        // Subscribe to the channel reset event
        radioControl.OnChannelReset += HandleChannelReset;
    }

    // Public property to expose the number of dialogues
    public int DialoguesCount
    {
        get { return dialogues.Length; }
    }

    void Update()
    {
        // The isPlaying test keeps a running clip from being replaced. isResetting covers a frame
        // where the clip has just stopped but CheckAudioCompletion has not yet run.
        if (radioControl != null && !audioSource.isPlaying && !isResetting)
        {
            PlayOnCorrectChannel();
        }
    }

    void PlayOnCorrectChannel()
    {
        // Only one CurrentChannel value can match, and the state names tested within each channel
        // do not overlap, so at most one PlayDialogue call runs per frame.
        if (radioControl.CurrentChannel == 0)
        {
            // 14:17 - 15:17
            if (npcTimeEvent.currentStateName == "SecondHourFirstState" || npcTimeEvent.currentStateName == "SecondHourSecondState")
            {
                PlayDialogue(3);
            }
            // 15:18 - 15:58
            if (npcTimeEvent.currentStateName == "SecondHourThirdState")
            {
                PlayDialogue(4);
            }
            // 16:18 - 17:17
            if (npcTimeEvent.currentStateName == "ThirdHourSecondState" || npcTimeEvent.currentStateName == "ThirdHourThirdState")
            {
                PlayDialogue(5);
            }
            // 18:47 - 18:56
            if (npcTimeEvent.currentStateName == "FourthHourSecondState")
            {
                PlayDialogue(7);
            }
            // 20:58 - 21:56
            if (npcTimeEvent.currentStateName == "FifthHourThirdState")
            {
                PlayDialogue(8);
            }
        }
        if (radioControl.CurrentChannel == 1)
        {
            // 11:17 - 12:17
            if (npcTimeEvent.currentStateName == "FirstHourFirstState" || npcTimeEvent.currentStateName == "FirstHourSecondState" || npcTimeEvent.currentStateName == "FirstHourThirdState")
            {
                // Index 11 is also the alternate on channel 2, so whichever path reaches it first
                // uses it up.
                if (npcCallBranches != null && npcCallBranches.yellowCatTriggered)
                {
                    PlayDialogue(11);
                }
                else
                {
                    PlayDialogue(0);
                }
            }
            // 19:17 - 21:56
            if (npcTimeEvent.currentStateName == "FifthHourSecondState" || npcTimeEvent.currentStateName == "FifthHourThirdState")
            {
                PlayDialogue(9);
            }
        }
        if (radioControl.CurrentChannel == 2)
        {
            // 18:47 - 18:56
            if (npcTimeEvent.currentStateName == "FourthHourSecondState")
            {
                PlayDialogue(7);
            }
            // 19:17 - 19:55, 21:17 - 21:56
            if (npcTimeEvent.currentStateName == "FifthHourSecondState" || npcTimeEvent.currentStateName == "FifthHourThirdState")
            {
                if (npcCallBranches.yellowYellingTriggered)
                {
                    PlayDialogue(11);
                }
                else
                {
                    PlayDialogue(10);
                }
            }
        }
        if (radioControl.CurrentChannel == 3)
        {
            // 11:17 - 12:17
            if (npcTimeEvent.currentStateName == "FirstHourFirstState" || npcTimeEvent.currentStateName == "FirstHourSecondState")
            {
                PlayDialogue(1);
            }
            // 12:18 - 12:57
            if (npcTimeEvent.currentStateName == "FirstHourThirdState")
            {
                PlayDialogue(2);
            }
            //17:18 - 17:57, 18:19 - 18:46
            if (npcTimeEvent.currentStateName == "ThirdHourThirdState" || npcTimeEvent.currentStateName == "FourthHourFirstState")
            {
                PlayDialogue(6);
            }
        }
    }

    void PlayDialogue(int index)
    {
        // An index at or past dialogues.Length marks nothing, so Update retries it on every idle
        // frame with no effect. An index already played is skipped the same way.
        if (index < dialogues.Length && !playedDialogues[index])
        {
            Dialogue dialogue = dialogues[index];
            audioSource.clip = dialogue.audioClip;
            audioSource.Play();
            playedDialogues[index] = true; // Mark this dialogue as played
            // Both coroutines poll the same audioSource. Segment timing is separate from clip
            // length, so segments that outlast the clip keep the controls locked after the channel
            // has already been reset.
            StartCoroutine(PlaySubtitles(dialogue.subtitleSegments, index));

            // Start coroutine to check if the audio finished playing
            StartCoroutine(CheckAudioCompletion(index));
        }
    }

    // Coroutine to check whether the audio has finished playing
    IEnumerator CheckAudioCompletion(int index)
    {
        // This runs before the first yield, so the flag is already true when StartCoroutine
        // returns and the next Update checks it.
        isResetting = true; 

        // Wait until the audio clip finishes
        while (audioSource.isPlaying)
        {
            yield return null; 
        }

        radioControl.ResetChannel(); 
        isResetting = false; 
    }

    IEnumerator PlaySubtitles(SubtitleSegment[] subtitleSegments, int index)
    {
        // A dialogue with no segments still plays its clip. Controls stay enabled, the subtitle
        // object is not activated and OnDialoguePlayed is not raised for it.
        if (subtitleSegments == null || subtitleSegments.Length == 0)
        {
            yield break;
        }

        radioControl.enabled = false;
        cameraController.enabled = false;
        subtitle.gameObject.SetActive(true);

        foreach (SubtitleSegment segment in subtitleSegments)
        {
            subtitle.text = segment.text;
            yield return new WaitForSeconds(segment.displayTime);
        }

        // Wait until the audio finishes playing
        while (audioSource.isPlaying)
        {
            yield return null;
        }

        subtitle.text = ""; // Clear the subtitle

        radioControl.enabled = true;
        cameraController.enabled = true;

        // Listeners get the index only after both the segments and the clip have finished.
        OnDialoguePlayed.Invoke(index);
    }

    private void HandleChannelReset()
    {
        // Allow audio clip replay only after reset is complete
        isResetting = false;
    }

    private void OnDestroy()
    {
        // Unsubscribe to avoid memory leaks
        if (radioControl != null)
        {
            radioControl.OnChannelReset -= HandleChannelReset;
        }
    }
}
