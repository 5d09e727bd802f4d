/*
 * Drives the title, pause and phone buttons and the full-screen videos for the title curtain, the
 * credits and two endings. Start finds the scene's PauseMenu, CameraController, NPCCallBranches
 * and every AudioSource, hides each assigned video object and subscribes its end-of-clip handler.
 * Button handlers switch panels by toggling GameObjects. Each video method pauses the collected
 * audio, shows the shared RawImage and plays its clip, and the matching end handler hides both
 * again and resumes the audio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class UIButtons : MonoBehaviour
{
    PauseMenu pauseMenu;
    public GameObject warningUI;
    public GameObject pauseMenuUI;
    public GameObject phoneUI;
    public GameObject settingsUI;
    public GameObject contorlUI;
    public GameObject titleUI;
    
    public GameObject palyBTN;
    public GameObject controlBTN;
    public GameObject creditsBTN;
    public GameObject settingsBTN;
    public GameObject quitBTN;
    public GameObject resumeBTN;
    public GameObject menuBTN;
    public GameObject warningBTN;
    
    public VideoPlayer creditsVideoPlayer;
    public VideoPlayer curtainVideoPlayer;
    public VideoPlayer badEndingVideoPlayer;
    public VideoPlayer trueEndingVideoPlayer;
    public RawImage creditsRawImage;

    CameraController cameraController;
    NPCCallBranches npcCallBranches;
    /// <summary>
    /// Holds every AudioSource found in Start, not only those on the canvas; sources created after
    /// Start are never paused or resumed here.
    /// </summary>
    AudioSource[] canvasAudioSources;

    void Start()
    {
        pauseMenu = FindObjectOfType<PauseMenu>();
        cameraController = FindObjectOfType<CameraController>();
        npcCallBranches = FindObjectOfType<NPCCallBranches>();
        canvasAudioSources = FindObjectsOfType<AudioSource>();
        
        if (creditsVideoPlayer != null)
        {
            creditsVideoPlayer.gameObject.SetActive(false);
            // loopPointReached fires when the clip reaches its end, so each handler below acts as
            // a finished callback; subscribing only when the field is assigned lets a scene leave
            // any player unset.
            creditsVideoPlayer.loopPointReached += OnCreditsFinished;
        }
        
        if (badEndingVideoPlayer != null)
        {
            badEndingVideoPlayer.gameObject.SetActive(false);
            badEndingVideoPlayer.loopPointReached += BEFinished;
        }
        
        if (trueEndingVideoPlayer != null)
        {
            trueEndingVideoPlayer.gameObject.SetActive(false);
            trueEndingVideoPlayer.loopPointReached += TEFinished;
        }
        
        if (curtainVideoPlayer != null)
        {
            curtainVideoPlayer.gameObject.SetActive(false);
            curtainVideoPlayer.loopPointReached += CurtainEnd;
        }
        
        if (creditsRawImage != null)
        {
            creditsRawImage.gameObject.SetActive(false);
        }
    }

    public void PlayButton()
    {
        SceneManager.LoadScene("Intro");
    }

    /// <summary>
    /// Replaces the pause menu's buttons with the confirmation panel; Cancel undoes exactly these
    /// four changes.
    /// </summary>
    public void MainMenuWarning()
    {
        Debug.Log("clicked");
        resumeBTN.SetActive(false);
        settingsBTN.SetActive(false);
        menuBTN.SetActive(false);
        warningUI.SetActive(true);
    }

    public void MainMenu()
    {
        // timeScale carries over between scenes, so it is set back to 1 here in case the game was
        // paused at 0.
        Time.timeScale = 1f;
        SceneManager.LoadScene("MainMenu");
    }

    public void Cancel()
    {
        warningUI.SetActive(false);
        resumeBTN.SetActive(true);
        settingsBTN.SetActive(true);
        menuBTN.SetActive(true);
    }

    /// <summary>
    /// Used by both menus, so every button field must be assigned or SetActive throws on the
    /// missing one; CloseSettings reactivates the same seven buttons whether or not they were
    /// visible before.
    /// </summary>
    public void Settings()
    {
        settingsUI.SetActive(true);
        palyBTN.SetActive(false);
        controlBTN.SetActive(false);
        creditsBTN.SetActive(false);
        settingsBTN.SetActive(false);
        quitBTN.SetActive(false);
        resumeBTN.SetActive(false);
        warningBTN.SetActive(false);
    }

    public void CloseSettings()
    {
        settingsUI.SetActive(false);
        palyBTN.SetActive(true);
        controlBTN.SetActive(true);
        creditsBTN.SetActive(true);
        settingsBTN.SetActive(true);
        quitBTN.SetActive(true);
        resumeBTN.SetActive(true);
        warningBTN.SetActive(true);
    }
    
    public void Resume()
    {
        // PauseMenu is looked up once in Start, so in a scene without one this button does
        // nothing.
        if (pauseMenu != null)
        {
            pauseMenu.ResumeGame();
        }
    }
    
    /// <summary>
    /// Same hide-everything pattern as Settings, undone by CloseControl.
    /// </summary>
    public void Control()
    {
        contorlUI.SetActive(true);
        palyBTN.SetActive(false);
        controlBTN.SetActive(false);
        creditsBTN.SetActive(false);
        settingsBTN.SetActive(false);
        quitBTN.SetActive(false);
        resumeBTN.SetActive(false);
        warningBTN.SetActive(false);
    }
    
    public void CloseControl()
    {
        contorlUI.SetActive(false);
        palyBTN.SetActive(true);
        controlBTN.SetActive(true);
        creditsBTN.SetActive(true);
        settingsBTN.SetActive(true);
        quitBTN.SetActive(true);
        resumeBTN.SetActive(true);
        warningBTN.SetActive(true);
    }

    public void QuitButton()
    {
        // Application.Quit has no effect in the Editor, so the log line is the only visible result
        // there.
        Application.Quit();
        Debug.Log("The window is now closed.");

    }
    
    public void Credits()
    {
        // Pauses rather than stops, so OnCreditsFinished can UnPause each source and resume it
        // from the same position.
        foreach (var audioSource in canvasAudioSources)
        {
            audioSource.Pause();
        }

        if (creditsRawImage != null)
        {
            creditsRawImage.gameObject.SetActive(true);
        }
        
        if (creditsVideoPlayer != null)
        {
            creditsVideoPlayer.gameObject.SetActive(true);
            creditsVideoPlayer.Play();
            Debug.Log("Roll credits");
        }
    }
    
    /// <summary>
    /// Stop rewinds the player to the start, so a later Credits call plays the whole clip again.
    /// </summary>
    void OnCreditsFinished(VideoPlayer vp)
    {
        if (creditsVideoPlayer != null)
        {
            creditsVideoPlayer.Stop();
            creditsVideoPlayer.gameObject.SetActive(false);
        }
        if (creditsRawImage != null) creditsRawImage.gameObject.SetActive(false);
        
        foreach (var audioSource in canvasAudioSources)
        {
            audioSource.UnPause();
        }
    }
    
    public void ExitPhone()
    {
        // Closing is refused while a call's dialogue is playing; the panel and
        // CameraController.viewingPhone are cleared together so they stay in agreement.
        if (!npcCallBranches.isPlayingDialogue)
        {
            phoneUI.SetActive(false);
            cameraController.viewingPhone = false;
        }
    }
    
    /// <summary>
    /// Both coroutines start in the same frame and each waits 0.5 seconds, so the title is hidden
    /// at the moment the curtain video starts. WaitForSeconds counts scaled time, so with timeScale
    /// at 0 neither would continue.
    /// </summary>
    public void DisableTitle()
    {
        StartCoroutine(EnterMainMenu());
        StartCoroutine(Curtain());
    }

    public IEnumerator EnterMainMenu()
    {
        yield return new WaitForSeconds(0.5f);
        titleUI.SetActive(false);
    }

    /// <summary>
    /// The RawImage and the curtain object appear at once, and Play waits out the same 0.5 seconds
    /// as EnterMainMenu.
    /// </summary>
    public IEnumerator Curtain()
    {
        if (creditsRawImage != null)
        {
            creditsRawImage.gameObject.SetActive(true);
        }
        if (curtainVideoPlayer != null)
        {
            curtainVideoPlayer.gameObject.SetActive(true);
        }
        
        yield return new WaitForSeconds(0.5f);
        
        if (curtainVideoPlayer != null)
        {
            curtainVideoPlayer.Play();
        }
    }
    
    /// <summary>
    /// Unlike the credits and ending handlers, this one leaves the audio sources alone, because
    /// Curtain never paused them.
    /// </summary>
    void CurtainEnd(VideoPlayer vp)
    {
        if (curtainVideoPlayer != null)
        {
            curtainVideoPlayer.Stop();
            curtainVideoPlayer.gameObject.SetActive(false);
        }
        if (creditsRawImage != null) creditsRawImage.gameObject.SetActive(false);
    }

    public void BadEnding()
    {
        // The settings panel is hidden for the clip and shown again by BEFinished, which stays in
        // the current scene.
        settingsUI.SetActive(false);
        foreach (var audioSource in canvasAudioSources)
        {
            audioSource.Pause();
        }
        if (creditsRawImage != null)
        {
            creditsRawImage.gameObject.SetActive(true);
        }
        
        if (badEndingVideoPlayer != null)
        {
            badEndingVideoPlayer.gameObject.SetActive(true);
            badEndingVideoPlayer.Play();
        }
    }
    
    void BEFinished(VideoPlayer vp)
    {
        if (badEndingVideoPlayer != null)
        {
            badEndingVideoPlayer.Stop();
            badEndingVideoPlayer.gameObject.SetActive(false);
        }
        if (creditsRawImage != null) creditsRawImage.gameObject.SetActive(false);
        
        foreach (var audioSource in canvasAudioSources)
        {
            audioSource.UnPause();
        }
        settingsUI.SetActive(true);
    }
    
    public void TrueEnding()
    {
        // Same sequence as BadEnding, but TEFinished loads a new scene instead of restoring the
        // settings panel.
        settingsUI.SetActive(false);
        foreach (var audioSource in canvasAudioSources)
        {
            audioSource.Pause();
        }
        if (creditsRawImage != null)
        {
            creditsRawImage.gameObject.SetActive(true);
        }
        
        if (trueEndingVideoPlayer != null)
        {
            trueEndingVideoPlayer.gameObject.SetActive(true);
            trueEndingVideoPlayer.Play();
        }
    }
    
    void TEFinished(VideoPlayer vp)
    {
        if (trueEndingVideoPlayer != null)
        {
            trueEndingVideoPlayer.Stop();
            trueEndingVideoPlayer.gameObject.SetActive(false);
        }
        if (creditsRawImage != null) creditsRawImage.gameObject.SetActive(false);
        
        foreach (var audioSource in canvasAudioSources)
        {
            audioSource.UnPause();
        }
        
        // Reset before loading, since timeScale carries into the new scene.
        Time.timeScale = 1f;
        SceneManager.LoadScene("TrueEnding");
    }
}
