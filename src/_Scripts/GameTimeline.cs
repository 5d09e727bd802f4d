/*
 * Runs the in-game clock from 13:00, advancing it each unpaused frame by real time times
 * timeSpeedMultiplier and showing it as 12-hour text. At 18:00 it stops, pauses scene audio and
 * plays the bad-ending video. When that video ends, the first loop plays a second video and only
 * then calls TimeLoop; later loops call TimeLoop directly. TimeLoop resets the clock, the
 * CameraController's view and every NPCTimeEvent and ClueTimeEvent in the scene, the latter
 * reading inGameTime each frame.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class GameTimeline : MonoBehaviour
{
    /// <summary>
    /// Only the time of day matters; the date is the first day DateTime allows.
    /// </summary>
    public DateTime inGameTime = new DateTime(1, 1, 1, 13, 0, 0); // 1 PM (24-hr format)
    /// <summary>
    /// Game seconds per real second; e.g. 60 makes the five hours from 13:00 to 18:00 last 18000 /
    /// 60 = 300 real seconds.
    /// </summary>
    public float timeSpeedMultiplier;
    private bool isPaused;
    public Text inGameTimeText;
    
    public VideoPlayer badEndingVideoPlayer;
    public VideoPlayer secondLoopVideoPlayer;

    public RawImage introRawImage;
    private AudioSource[] canvasAudioSources;
    private CameraController cameraController;
    public GameObject phoneUI;
    /// <summary>
    /// Also read by CameraController to keep the phone unclickable during the first loop.
    /// </summary>
    public bool isFirstLoop;

    private bool isPlayingVideo;

    void Start()
    {
        // Collects every AudioSource present at Start, not only those on a canvas; sources created
        // later are not paused with the rest.
        canvasAudioSources = FindObjectsOfType<AudioSource>(); // 사운드 가져오기
        cameraController = FindObjectOfType<CameraController>();
        UpdateTimeDisplay();

        if (badEndingVideoPlayer != null)
        {
            badEndingVideoPlayer.gameObject.SetActive(false);
            // The bad-ending video stays hidden until needed; its end event continues the loop
            // through BEFinished.
            badEndingVideoPlayer.loopPointReached += BEFinished;
        }

        if (secondLoopVideoPlayer != null)
        {
            secondLoopVideoPlayer.loopPointReached += SecondLoopHintFinished;
        }

        isFirstLoop = true; // 첫 사이클
    }

    void Update()
    {
        if (!isPaused)
        {
            UpdateInGameTime();
            UpdateTimeDisplay();            
        }
    }

    private void UpdateInGameTime()
    {
        float timeIncrement = Time.deltaTime * timeSpeedMultiplier;
        inGameTime = inGameTime.AddSeconds(timeIncrement);

        // 6 PM check
        if (inGameTime.Hour >= 18)
        {
            // Snaps to exactly 18:00 so any overshoot within the last frame is not shown.
            inGameTime = new DateTime(inGameTime.Year, inGameTime.Month, inGameTime.Day, 18, 0, 0); // Clamp to 6 PM
            // Disabling this component stops Update, so BadEnding runs once per loop until
            // TimeLoop enables it again.
            this.enabled = false; // Stop Update()
            BadEnding();
        }
    }

    private void UpdateTimeDisplay()
    {
        if (inGameTimeText != null)
        {
            // e.g. 13:05 shows as 01:05 PM; the AM/PM text follows the current culture.
            inGameTimeText.text = inGameTime.ToString("hh:mm tt"); // 12-hour format with AM/PM
        }
    }

    public void PauseTimeline()
    {
        isPaused = true;
    }

    public void ResumeTimeline()
    {
        isPaused = false;
    }

    public void BadEnding()
    {
        foreach (var audioSource in canvasAudioSources)
        {
            audioSource.Pause();
        }

        if (introRawImage != null)
            introRawImage.gameObject.SetActive(true);

        if (badEndingVideoPlayer != null)
        {
            badEndingVideoPlayer.gameObject.SetActive(true);
            badEndingVideoPlayer.Play();
        }
    }

    private void BEFinished(VideoPlayer vp)
    {
        if (badEndingVideoPlayer != null)
        {
            badEndingVideoPlayer.Stop();
            badEndingVideoPlayer.gameObject.SetActive(false);
        }

        foreach (var audioSource in canvasAudioSources)
        {
            audioSource.UnPause();
        }

        // isFirstLoop is still true after the first 18:00, so the second video plays before the
        // clock restarts.
        if (isFirstLoop)
        {
            // 첫 사이클이면 2차 비디오 호출
            StartCoroutine(SecondLoopStart());
        }
        else
        {
            // 타임 루프 호출
            TimeLoop();
        }        
    }

    public void TimeLoop()
    {
        Debug.Log("Time Loop triggered. Resetting in-game time to 1 PM.");
        inGameTime = new DateTime(1, 1, 1, 13, 0, 0); // Reset to 1 PM
        this.enabled = true; // Re-enable Update()
        isPaused = false;
        // The phone panel is closed to match viewingPhone being cleared below.
        phoneUI.SetActive(false);

        // 플레이어 방으로 로드
        cameraController.inPlayerRoom = true;
        // All view flags are cleared so Update starts from the player room; BackToMainCamera then
        // restores the cameras and the unscaled scene.
        cameraController.viewingRadio = false;
        cameraController.viewingPhone = false;
        cameraController.viewingTelescope = false;
        cameraController.viewingWindow = false;
        cameraController.viewingTimeline = false;

        if (cameraController != null)
        {
            cameraController.BackToMainCamera();
        }

        // 혹시 모를 UI 비활성화
        if (introRawImage != null)
            introRawImage.gameObject.SetActive(false);

        // (덤)NPC & Clue 시간 및 대사 초기화
        ResetNPCAndClueState();
    }

    private void ResetNPCAndClueState()
    {
        // Instances are found by type at reset time, so every one in the scene is reset, including
        // any added after Start.
        var npcs = FindObjectsOfType<NPCTimeEvent>();
        foreach (var npc in npcs)
        {
            npc.ResetState();
        }

        var clues = FindObjectsOfType<ClueTimeEvent>();
        foreach (var clue in clues)
        {
            clue.ResetState();
        }
    }

    /// <summary>
    /// All the work happens before the single yield, so it runs inside the StartCoroutine call and
    /// the coroutine ends on the next frame; the clock stays stopped because this component is
    /// still disabled.
    /// </summary>
    private IEnumerator SecondLoopStart()
    {
        isPlayingVideo = true;

        foreach (var audioSource in canvasAudioSources)
        {
            audioSource.Pause();
        }

        if (introRawImage != null)
            introRawImage.gameObject.SetActive(true);

        if (secondLoopVideoPlayer != null)
        {
            secondLoopVideoPlayer.gameObject.SetActive(true);
            secondLoopVideoPlayer.Play();
        }

        yield return null;
    }

    /// <summary>
    /// Clearing isFirstLoop before TimeLoop sends later 18:00 endings straight to TimeLoop and
    /// makes the phone clickable in CameraController.
    /// </summary>
    private void SecondLoopHintFinished(VideoPlayer vp)
    {
        // 2차 비디오 끝난 시점
        if (secondLoopVideoPlayer != null)
        {
            secondLoopVideoPlayer.Stop();
            secondLoopVideoPlayer.gameObject.SetActive(false);
        }

        // 2차 비디오가 끝났다면 더 이상 첫 사이클이 아니므로 플래그 변경
        isFirstLoop = false;

        // BGM 다시 재생
        foreach (var audioSource in canvasAudioSources)
        {
            audioSource.UnPause();
        }

        // introRawImage 비활성화
        if (introRawImage != null)
            introRawImage.gameObject.SetActive(false);

        // TimeLoop() 호출
        TimeLoop();
    }

}
