/*
 * Drives a fixed tutorial script in which currentDialogueIndex is both the step counter and the
 * index into dialogues. Each step method runs only at its own index while no subtitle is showing.
 * It plays that entry, advances the index and switches control hints. Update fires the steps that
 * depend on camera view, telescope position or the yellow phone clue. DisplaySubtitles locks the
 * camera and clue collecting while a line plays. After the last line, TutorialEnds moves the index
 * to 7 and disables the component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TutorialSubtitle : MonoBehaviour
{
    private AudioSource audioSource;
    public int currentDialogueIndex = 0;
    public bool isDisplayingSubtitles = false;
    /// <summary>
    /// Stays false until the first line finishes and is never cleared afterwards. This keeps the
    /// steps in Update's first block from firing during the opening line.
    /// </summary>
    private bool canPlayNextDialogue = false;
    public GameObject mainCamera;
    public Camera telescopeCamera;
    private CameraController cameraController;
    public ClueCollecting clueCollecting;
    private PauseMenu pauseMenu;

    [SerializeField] private GameObject yellowPhoneClue;
    private bool tutorialEndingTriggered = false;

    [SerializeField] private TextMeshProUGUI subtitle; // Reference to the TextMeshProUGUI component
    [SerializeField] private Dialogue[] dialogues; // Array to store dialogues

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

    private bool wasViewingTimeline = false;
    /// <summary>
    /// Step 5 fires when the telescope camera comes within 5 units of this point. For example, a
    /// camera at (27, 28, 0) is about 3.6 away and triggers it.
    /// </summary>
    private Vector3 targetTelescopePosition = new Vector3(29.98f, 30.01f, 0f);
    private bool yellowDialogueTriggered = false;

    public GameObject clickControlHint;
    public GameObject telescopeControlHint;
    public GameObject timelineControlHint;
    public GameObject telescopeExitHint;
    public GameObject radiolHint;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        pauseMenu = FindObjectOfType<PauseMenu>();

        if (mainCamera != null)
        {
            cameraController = mainCamera.GetComponent<CameraController>();
        }

        // Play the entering dialogue
        PlayEnteringDialogue();
    }

    void Update()
    {
        if (canPlayNextDialogue)
        {
            // Play the telescope dialogue when looking at the telescope
            if (currentDialogueIndex == 1 && cameraController != null && cameraController.viewingTelescope)
            {
                // Step 1 waits for the telescope view once the opening line has ended.
                PlayTelescopeDialogue();
            }

            // Play the magazine dialogue when looking at the telescope
            if (currentDialogueIndex == 4 && cameraController != null && cameraController.viewingTelescope)
            {
                PlayMagazineDialogue();
            }

            if (cameraController != null)
            {
                // Step 3 needs a change of view. wasViewingTimeline is set on a frame spent in the
                // timeline view, and the line plays on a later frame after that view is left.
                if (wasViewingTimeline && !cameraController.viewingTimeline && currentDialogueIndex == 3)
                {
                    // raw_4 plays when returning to the player room after viewing the timeline
                    PlayPlayerRoomDialogue();
                    wasViewingTimeline = false; // Reset the flag
                }
                if (cameraController.viewingTimeline)
                {
                    wasViewingTimeline = true; // Set the flag when viewing the timeline
                }
            }

            if (currentDialogueIndex == 5 && !yellowDialogueTriggered && !isDisplayingSubtitles)
            {
                if (Vector3.Distance(telescopeCamera.transform.position, targetTelescopePosition) < 5f)
                {
                    PlayYellowDialogue();
                    yellowDialogueTriggered = true;
                }
            }
        }

        // These step-6 checks sit outside the canPlayNextDialogue gate. The radio hint appears in
        // the player room after the line ends and is destroyed once the radio view opens; after
        // that the null check stops it from coming back.
        if (currentDialogueIndex == 6 && !isDisplayingSubtitles && cameraController.inPlayerRoom && radiolHint != null)
        {
            radiolHint.gameObject.SetActive(true);
        }

        if (currentDialogueIndex == 6 && !isDisplayingSubtitles && cameraController.viewingRadio)
        {
            Destroy(radiolHint);
        }

        // The index stays 6 until TutorialEnds finishes, so tutorialEndingTriggered keeps this
        // from running again.
        if (currentDialogueIndex == 6 && !tutorialEndingTriggered && yellowPhoneClue != null && yellowPhoneClue.activeSelf)
        {
            PlayTutorialEndingDialogue();
            tutorialEndingTriggered = true;
        }

        // Runs on every frame regardless of step, so the telescope hints shown by steps 4 and 5
        // are cleared on the first frame the player is back in the room.
        if (cameraController.inPlayerRoom)
        {
            telescopeControlHint.SetActive(false);
            telescopeExitHint.SetActive(false);
        }
    }

    void PlayDialogue()
    {
        Debug.Log("playing dialogue");
        // An index past the last entry plays nothing, leaves the controls enabled and does not set
        // isDisplayingSubtitles.
        if (currentDialogueIndex < dialogues.Length)
        {
            Dialogue dialogue = dialogues[currentDialogueIndex];
            audioSource.clip = dialogue.audioClip;
            audioSource.Play();

            StartCoroutine(DisplaySubtitles(dialogue));

            if (cameraController != null)
            {
                // Camera movement and clue collecting stay locked for the whole line, and
                // DisplaySubtitles turns both back on when it finishes.
                cameraController.enabled = false;
                clueCollecting.enabled = false;
            }
        }
    }

    IEnumerator DisplaySubtitles(Dialogue dialogue)
    {
        isDisplayingSubtitles = true;

        if (dialogue.subtitleSegments != null)
        {
            foreach (SubtitleSegment segment in dialogue.subtitleSegments)
            {
                subtitle.text = segment.text;
                yield return new WaitForSeconds(segment.displayTime);
            }
        }        

        // Wait until the audio finishes playing
        while (audioSource.isPlaying)
        {
            yield return null;
        }

        subtitle.text = ""; // Clear the subtitle
        isDisplayingSubtitles = false;
        cameraController.enabled = true;
        clueCollecting.enabled = true;
        canPlayNextDialogue = true;
    }

    void PlayEnteringDialogue()
    {
        if (currentDialogueIndex == 0 && !isDisplayingSubtitles)
        {
            PlayDialogue();
            // The index advances right after the line starts. The next step's index check is
            // therefore already true during this line, and its isDisplayingSubtitles check makes
            // it wait.
            currentDialogueIndex++;
        }
    }

    void PlayTelescopeDialogue()
    {
        if (currentDialogueIndex == 1 && !isDisplayingSubtitles)
        {
            PlayDialogue();
            currentDialogueIndex++;
            clickControlHint.SetActive(true);
        }
    }

    public void PlayCoffeeDialogue()
    {
        if (currentDialogueIndex == 2 && !isDisplayingSubtitles)
        {
            PlayDialogue();
            currentDialogueIndex++;
            clickControlHint.SetActive(false);
            timelineControlHint.SetActive(true);
        }
    }

    public void PlayPlayerRoomDialogue()
    {
        if (currentDialogueIndex == 3 && !isDisplayingSubtitles)
        {
            timelineControlHint.SetActive(false);
            PlayDialogue();
            currentDialogueIndex++;
        }
    }

    public void PlayMagazineDialogue()
    {
        if (currentDialogueIndex == 4 && !isDisplayingSubtitles)
        {
            PlayDialogue();
            currentDialogueIndex++;
            telescopeControlHint.SetActive(true);
        }
    }

    public void PlayYellowDialogue()
    {
        if (currentDialogueIndex == 5 && !isDisplayingSubtitles)
        {
            CameraController cameraController = mainCamera.GetComponent<CameraController>();
            if (cameraController != null)
            {
                cameraController.tutorialInteractionLocked = false; // Unlock interaction from the outside
            }
            telescopeControlHint.SetActive(false);
            telescopeExitHint.SetActive(true);
            PlayDialogue();
            currentDialogueIndex++;
        }
    }

    public void PlayTutorialEndingDialogue()
    {
        if (currentDialogueIndex == 6 && !isDisplayingSubtitles)
        {
            PlayDialogue();
            // This step does not advance the index itself; TutorialEnds does that once the line is
            // over.
            StartCoroutine(TutorialEnds());
        }
    }

    IEnumerator TutorialEnds()
    {
        while (audioSource.isPlaying)
        {
            yield return null; // 等待音频播放结束
        }

        // 音频播放结束后，等待 1 秒
        yield return new WaitForSeconds(1f);

        // 检查字幕是否显示完毕
        while (isDisplayingSubtitles)
        {
            // This second check covers subtitle segments that run longer than the clip plus the
            // one-second pause.
            yield return null; // 等待字幕显示完毕
        }

        // 字幕显示完毕后，结束教程
        currentDialogueIndex += 1; 
        // Disabling the component stops Update, so no step check runs once the index reaches 7.
        // Coroutines already running on it carry on.
        this.enabled = false;
    }
}
