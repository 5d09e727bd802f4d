/*
 * Runs the ending conversation. Start hooks both videos' end events and plays dialogue 0, and the
 * yes and no buttons appear after it. PlayYesDialogue and PlayNoDialogue set the index to 1 or 2
 * and play that dialogue. They then pause the background loop and show either the try-again video
 * or the credits video over a raw image. When a video ends, OnVideoFinished reloads the current
 * scene or loads the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TrueEndingSubtitle : MonoBehaviour
{
    private AudioSource audioSource;
    /// <summary>
    /// Chooses which entry of dialogues PlayDialogue plays: 0 is the opening, 1 the yes reply and 2
    /// the no reply.
    /// </summary>
    public int currentDialogueIndex = 0;
    public bool isDisplayingSubtitles = false;

    [SerializeField] private TextMeshProUGUI subtitle; // Reference to the TextMeshProUGUI component
    [SerializeField] private Dialogue[] dialogues; // Array to store dialogues

    [SerializeField] private VideoPlayer tryAgainVideo;
    [SerializeField] private VideoPlayer creditsVideo;
    [SerializeField] private RawImage rawImage;
    [SerializeField] private GameObject yesButton;
    [SerializeField] private GameObject noButton;

    [SerializeField] private AudioSource loopBGM;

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

        // Register for the video player's end event
        tryAgainVideo.loopPointReached += OnVideoFinished;
        creditsVideo.loopPointReached += OnVideoFinished;

        // Play the entering dialogue
        StartCoroutine(PlayEnteringDialogue());
    }

    void Update()
    {

    }

    void PlayDialogue()
    {
        // An index past the end plays nothing and leaves isDisplayingSubtitles false, so the
        // waiting coroutine moves on at once.
        if (currentDialogueIndex < dialogues.Length)
        {
            Dialogue dialogue = dialogues[currentDialogueIndex];
            audioSource.clip = dialogue.audioClip;
            audioSource.Play();

            StartCoroutine(DisplaySubtitles(dialogue));
        }
    }

    IEnumerator DisplaySubtitles(Dialogue dialogue)
    {
        // This runs before the first yield, so the flag is already true when PlayDialogue returns
        // and the caller's wait loop begins.
        isDisplayingSubtitles = true;

        if (dialogue.subtitleSegments != null)
        {
            foreach (SubtitleSegment segment in dialogue.subtitleSegments)
            {
                subtitle.text = segment.text;
                // Segment timing is separate from clip length. Text from the last segment stays on
                // screen until the audio also stops.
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
    }

    IEnumerator PlayEnteringDialogue()
    {
        PlayDialogue();

        // Waiting on both conditions covers clips that outlast their segments and segments that
        // outlast their clips.
        while (isDisplayingSubtitles || audioSource.isPlaying)
        {
            yield return null;
        }

        yesButton.SetActive(true);
        noButton.SetActive(true);
    }

    private void HideButtons()
    {
        yesButton.SetActive(false);
        noButton.SetActive(false);
    }

    public void PlayYesDialogue()
    {
        HideButtons();
        currentDialogueIndex = 1; // Set the index to the yes dialogue
        StartCoroutine(PlayYesDialogueCoroutine());
    }

    IEnumerator PlayYesDialogueCoroutine()
    {
        PlayDialogue();

        while (isDisplayingSubtitles || audioSource.isPlaying)
        {
            yield return null;
        }

        rawImage.gameObject.SetActive(true);

        tryAgainVideo.gameObject.SetActive(true);
        loopBGM.Pause();
        tryAgainVideo.Play();
    }

    public void PlayNoDialogue()
    {
        HideButtons();
        currentDialogueIndex = 2; // Set the index to the no dialogue
        StartCoroutine(PlayNoDialogueCoroutine());
    }

    IEnumerator PlayNoDialogueCoroutine()
    {
        PlayDialogue();

        while (isDisplayingSubtitles || audioSource.isPlaying)
        {
            yield return null;
        }

        // The no path adds a one-second pause before the credits, while the yes path goes straight
        // to its video.
        yield return new WaitForSeconds(1f);

        rawImage.gameObject.SetActive(true);

        creditsVideo.gameObject.SetActive(true);
        loopBGM.Pause();
        creditsVideo.Play();
    }

    private void OnVideoFinished(VideoPlayer vp)
    {
        if (vp == tryAgainVideo)
        {
            // Reloading the active scene restarts this sequence from the opening dialogue.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        else if (vp == creditsVideo)
        {
            SceneManager.LoadScene("MainMenu");
        }

        // Resume BGM after the video ends
        ResumeBackgroundMusic();
    }

    private void PauseBackgroundMusic()
    {
        if (loopBGM != null)
        {
            loopBGM.Pause();
        }
    }

    private void ResumeBackgroundMusic()
    {
        if (loopBGM != null)
        {
            loopBGM.UnPause();
        }
    }
}
