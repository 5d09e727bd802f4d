/*
 * Handles the phone calls to four characters. Each Call method plays its dialogue only if no
 * dialogue is running, that dialogue has not played yet, and NPCTimeEvent.currentStateName matches
 * its time window. PlayDialogue records the dialogue and starts the PlaySubtitles coroutine. That
 * coroutine plays the audio, steps through the subtitle segments and waits for the audio to end.
 * It then either reveals an audio note (fade-in plus a timeline camera move) or hands off to a
 * video whose end handler, registered in Start, loops the timeline or loads the true ending.
 * isPlayingDialogue and yellowYellingTriggered are shared state that NPCTimeEvent and the Call
 * methods read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using UnityEngine.UI;

public class NPCCallBranches : MonoBehaviour
{
    /// <summary>
    /// Only its currentStateName is read here, to decide which calls are allowed at the current
    /// in-game time.
    /// </summary>
    [SerializeField] private NPCTimeEvent npcTimeEvent; 
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private TextMeshProUGUI subtitle;
    [SerializeField] private GameObject phoneUI;
    [SerializeField] private GameTimeline gameTimeline;
    /// <summary>
    /// Looked up in Start rather than serialized, and used once a dialogue or the Melanie video
    /// ends.
    /// </summary>
    private CameraController cameraController;

    [Header("Audio Clips and Subtitles")]
    public AudioClueSubtitle.Dialogue melanieBadEndingDialogue;
    public AudioClueSubtitle.Dialogue yellowCatDialogue;
    public AudioClueSubtitle.Dialogue yellowYellingDialogue;
    public AudioClueSubtitle.Dialogue blueTrueEndingDialogue;
    public AudioClueSubtitle.Dialogue greenWeedDialogue;

    /// <summary>
    /// Indexed by the clueIndex each call passes: 0 for the cat dialogue, 1 for yelling, 2 for the
    /// green dialogue.
    /// </summary>
    [Header("Audio Notes")]
    [SerializeField] private List<GameObject> audioNotes;

    /// <summary>
    /// Seconds FadeInObject takes to raise a revealed note from alpha 0 to 1.
    /// </summary>
    [SerializeField] private float fadeDuration = 1f;
    [SerializeField] private Camera timelineCamera;
    /// <summary>
    /// Range the timeline camera's x is clamped to when it jumps to a revealed note.
    /// </summary>
    [SerializeField] private float minX;
    [SerializeField] private float maxX = 63f;

    [Header("Video Playback")]
    [SerializeField] private VideoPlayer callMelanieVideo;
    [SerializeField] private VideoPlayer trueEndingVideo;
    [SerializeField] private RawImage videoDisplay; 

    /// <summary>
    /// The set is private and nothing here removes entries, so each dialogue can start at most once
    /// while this component exists.
    /// </summary>
    private HashSet<AudioClueSubtitle.Dialogue> playedDialogues = new HashSet<AudioClueSubtitle.Dialogue>();
    /// <summary>
    /// True from the start of PlaySubtitles until its subtitles and audio finish, and every Call
    /// method refuses to start anything while it is set.
    /// </summary>
    public bool isPlayingDialogue = false;
    /// <summary>
    /// NPCTimeEvent reads this flag to choose the later green and blue sprites.
    /// </summary>
    public bool yellowYellingTriggered = false;
    public bool yellowCatTriggered = false;

    /// <summary>
    /// AllObjectsActive requires all six of these to be active before the blue call can start the
    /// true ending.
    /// </summary>
    [Header("True Ending Key Clues")]
    [SerializeField] private GameObject yellowCatAllergy;
    [SerializeField] private GameObject GreenSinging;
    [SerializeField] private GameObject MelanieCutInCall;
    [SerializeField] private GameObject GreenWeed;
    [SerializeField] private GameObject BlueReadingCard;
    [SerializeField] private GameObject MelanieSinging;

    private void Start()
    {
        cameraController = FindObjectOfType<CameraController>();
        // Notes start inactive and fully transparent so that FadeInObject can later raise their
        // alpha from 0.
        foreach (GameObject note in audioNotes)
        {
            if (note != null)
            {
                note.SetActive(false); 
                SetObjectAlpha(note, 0f);
            }
        }

        if (callMelanieVideo != null)
        {
            // The end handlers continue the flow after a dialogue that hands off to one of these
            // videos.
            callMelanieVideo.loopPointReached += OnMelanieVideoEnd;
        }

        if (trueEndingVideo != null)
        {
            trueEndingVideo.loopPointReached += OnTrueEndingVideoEnd;
        }
    }

    private void Update()
    {

    }

    public void CallMelanie()
{
    // This call has no time condition, and it leads to the Melanie video rather than to a note.
    if (!isPlayingDialogue && !playedDialogues.Contains(melanieBadEndingDialogue))
    {
        PlayDialogue(melanieBadEndingDialogue, callMelanieVideo, -1);
    }
}

public void CallYellow()
{
    if (!isPlayingDialogue && !playedDialogues.Contains(yellowCatDialogue)) {
        // Allowed only during the first hour's three states (13:00 to 13:59 in NPCTimeEvent), and
        // it reveals note 0.
        if (npcTimeEvent.currentStateName == "FirstHourFirstState" || npcTimeEvent.currentStateName == "FirstHourSecondState" || npcTimeEvent.currentStateName == "FirstHourThirdState") {
            PlayDialogue(yellowCatDialogue, null, 0);
            yellowCatTriggered = true;
        }
    } 

    // This check runs in the same call, but PlaySubtitles sets isPlayingDialogue before its first
    // yield, so a call that just started the cat dialogue fails it.
    if (!isPlayingDialogue && !playedDialogues.Contains(yellowYellingDialogue)) {
        if (npcTimeEvent.currentStateName == "FourthHourThirdState") {
            PlayDialogue(yellowYellingDialogue, null, 1);
            yellowYellingTriggered = true;
        }
    }
}

public void CallBlue()
{
    if (!isPlayingDialogue && !playedDialogues.Contains(blueTrueEndingDialogue)) {
        // Allowed only at 16:20 to 16:39 and only with all six key clues active, and it leads to
        // the true ending video.
        if (npcTimeEvent.currentStateName == "FourthHourSecondState" && AllObjectsActive()) {
            PlayDialogue(blueTrueEndingDialogue, trueEndingVideo, -1);
        }
    }
}

public void CallGreen()
{
    if (!isPlayingDialogue && !playedDialogues.Contains(greenWeedDialogue)) {
        // Allowed from 15:40 to 16:19, across two adjacent states, and it reveals note 2.
        if (npcTimeEvent.currentStateName == "ThirdHourThirdState" || npcTimeEvent.currentStateName == "FourthHourFirstState") {
            PlayDialogue(greenWeedDialogue, null, 2);
        }
    }
}

private void PlayDialogue(AudioClueSubtitle.Dialogue dialogue, VideoPlayer videoToPlay = null, int clueIndex = -1)
{
    // A dialogue with no clip or no segments is not added to playedDialogues, so a later call
    // checks it again.
    if (dialogue.audioClip == null || dialogue.subtitleSegments == null || dialogue.subtitleSegments.Length == 0 || playedDialogues.Contains(dialogue))
        return;

    // Marked as played before the coroutine starts, so a repeat call is rejected even while the
    // dialogue is still running.
    playedDialogues.Add(dialogue);
    StartCoroutine(PlaySubtitles(dialogue, videoToPlay, clueIndex));
}

private IEnumerator PlaySubtitles(AudioClueSubtitle.Dialogue dialogue, VideoPlayer videoToPlay = null, int clueIndex = -1)
{
    // Set before the first yield, so a caller later in the same frame already sees a dialogue
    // running.
    isPlayingDialogue = true;

    audioSource.clip = dialogue.audioClip;
    audioSource.Play();

    subtitle.gameObject.SetActive(true);
    // Each segment stays on screen for its displayTime; with segments of 2 s and 3 s, the second
    // text shows from 2 s until 5 s.
    foreach (var segment in dialogue.subtitleSegments)
    {
        subtitle.text = segment.text;
        yield return new WaitForSeconds(segment.displayTime);
    }

    // If the audio runs longer than the segments, the last text stays until the clip stops; if
    // shorter, only the subtitle time is waited.
    while (audioSource.isPlaying)
    {
        yield return null;
    }

    subtitle.text = "";
    subtitle.gameObject.SetActive(false);

    isPlayingDialogue = false;

    // The note appears only after the dialogue has fully finished.
    if (clueIndex >= 0)
    {
        ActivateClueObject(clueIndex);
    }

    // With a video, the video's end handler takes over; otherwise the phone is closed here and the
    // camera returns to the timeline.
    if (videoToPlay != null)
    {
        PlayVideo(videoToPlay);
    } 
    else 
    {
        phoneUI.SetActive(false);
        cameraController.viewingPhone = false;
        cameraController.inPlayerRoom = false;
        cameraController.GoToTimeline();
    }
}

    private void ActivateClueObject(int index)
    {
        // An index out of range, or pointing at a null slot, reveals nothing.
        if (index >= 0 && index < audioNotes.Count && audioNotes[index] != null)
        {
            audioNotes[index].SetActive(true); 
            // The note is activated first because GetComponentsInChildren, called without
            // includeInactive, skips inactive objects.
            StartCoroutine(FadeInObject(audioNotes[index])); 
            MoveTimelineCameraToObject(audioNotes[index]);
        }
    }


    private IEnumerator FadeInObject(GameObject obj)
    {
        float elapsedTime = 0f;
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        CanvasRenderer[] canvasRenderers = obj.GetComponentsInChildren<CanvasRenderer>();

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            // With fadeDuration 1 and frames of 0.25 s, alpha goes 0.25, 0.5, 0.75, 1; if
            // fadeDuration is 0 the loop never runs and the note stays at alpha 0.
            float alpha = Mathf.Clamp01(elapsedTime / fadeDuration);

            foreach (Renderer renderer in renderers)
            {
                // Only materials that have a _Color property are faded, and reading
                // renderer.material gives each renderer its own material instance.
                if (renderer.material.HasProperty("_Color"))
                {
                    Color color = renderer.material.color;
                    color.a = alpha;
                    renderer.material.color = color;
                }
            }

            foreach (CanvasRenderer canvasRenderer in canvasRenderers)
            {
                canvasRenderer.SetAlpha(alpha);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Applies the same alpha rule as FadeInObject, but in one step.
    /// </summary>
    private void SetObjectAlpha(GameObject obj, float alpha)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        CanvasRenderer[] canvasRenderers = obj.GetComponentsInChildren<CanvasRenderer>();

        foreach (Renderer renderer in renderers)
        {
            if (renderer.material.HasProperty("_Color"))
            {
                Color color = renderer.material.color;
                color.a = alpha;
                renderer.material.color = color;
            }
        }

        foreach (CanvasRenderer canvasRenderer in canvasRenderers)
        {
            canvasRenderer.SetAlpha(alpha);
        }
    }

    private void MoveTimelineCameraToObject(GameObject obj)
    {
        if (timelineCamera == null || obj == null)
        {
            return;
        }

        // Only x follows the note, and y and z stay put: with minX 0 and maxX 63, a note at x 80
        // puts the camera at x 63.
        float clampedX = Mathf.Clamp(obj.transform.position.x, minX, maxX);
        Vector3 targetPosition = new Vector3(clampedX, timelineCamera.transform.position.y, timelineCamera.transform.position.z);
        timelineCamera.transform.position = targetPosition;
    }

    private bool AllObjectsActive()
    {
        // Checks each object's own activeSelf flag, not whether its parents are active.
        return yellowCatAllergy.activeSelf &&
               GreenSinging.activeSelf &&
               MelanieCutInCall.activeSelf &&
               GreenWeed.activeSelf &&
               BlueReadingCard.activeSelf &&
               MelanieSinging.activeSelf;
    }

    private void PlayVideo(VideoPlayer videoPlayer)
    {
        if (videoPlayer != null)
        {
            // Shows both the display surface and the player object before playback starts.
            videoDisplay.gameObject.SetActive(true); 
            videoPlayer.gameObject.SetActive(true); 
            videoPlayer.Play(); 
        }
    }

    private void OnMelanieVideoEnd(VideoPlayer videoPlayer)
    {
        // Hides the video, releases the phone view, then calls TimeLoop on the timeline.
        videoDisplay.gameObject.SetActive(false); 
        videoPlayer.gameObject.SetActive(false); 
        cameraController.viewingPhone = false;
        if (gameTimeline != null)
        {
            gameTimeline.TimeLoop();
        }
    }

    private void OnTrueEndingVideoEnd(VideoPlayer videoPlayer)
    {
        videoDisplay.gameObject.SetActive(false); 
        videoPlayer.gameObject.SetActive(false); 
        // Time.timeScale is global and carries over scene loads, so it is restored to 1 before
        // loading TrueEnding.
        Time.timeScale = 1f;
        SceneManager.LoadScene("TrueEnding"); 
    }
}
