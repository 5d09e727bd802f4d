using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Toggles pause with Escape. On resume it re-places the in-game timer for the current view, using
/// the same values as TimerPosition; keep both in sync.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    public GameObject pauseMenuUI;        // Reference to the Pause Menu UI
    public bool isPaused = false;        // Tracks the pause state

    private GameTimeline gameTimeline;   // Reference to the GameTimeline script
    private TimerPosition timerPosition;
    private CameraController cameraController;
    private TutorialSubtitle tutorialSubtitle;

    public GameObject inGameTimer;             // Reference to the in-game timer text
    private Text timerText;

    private Vector3 timerStartPos = new Vector3(1135, 163, 0);
    private Vector3 timerTelescopePos = new Vector3(243, 850, 0);
    private Vector3 timerRadioPos = new Vector3(270, 295, 0);

    void Start()
    {
        // Ensure the pause menu is hidden at the start
        if (pauseMenuUI != null)
        {
            pauseMenuUI.SetActive(false);
        }

        // Find the GameTimeline component in the scene
        gameTimeline = FindObjectOfType<GameTimeline>();
        timerPosition = FindObjectOfType<TimerPosition>();
        cameraController = FindObjectOfType<CameraController>();
        tutorialSubtitle = FindObjectOfType<TutorialSubtitle>();

        // inGameTimer must carry a legacy UI Text component.
        timerText = inGameTimer.GetComponent<Text>();

        if (gameTimeline == null)
        {
            Debug.LogWarning("GameTimeline not found in the scene.");
        }
    }

    void Update()
    {
        HandlePause();
    }

    void HandlePause()
    {
        // Escape works only once the tutorial index reaches 7. TutorialEnds raises it there from 6
        // after the last tutorial dialogue.
        if (Input.GetKeyDown(KeyCode.Escape) && tutorialSubtitle.currentDialogueIndex >= 7)
        {
            if (isPaused)
            {
                ResumeGame();
            }
            else
            {
                PauseGame();
            }
        }
    }

    public void PauseGame()
    {
        // Ensure pauseMenuUI is not null before trying to set it active
        if (pauseMenuUI != null)
        {
            pauseMenuUI.SetActive(true);
        }

        // Freezes scaled time, including WaitForSeconds in subtitle coroutines. AudioSource
        // playback is not slowed by timeScale, so a clip can end while its subtitle is held.
        Time.timeScale = 0f; // Freeze game time
        isPaused = true;

        if (gameTimeline != null)
        {
            gameTimeline.PauseTimeline(); // Pause the timeline
        }

        Debug.Log("Game Paused");
    }

    public void ResumeGame()
    {
        // Ensure pauseMenuUI is not null before trying to set it inactive
        if (pauseMenuUI != null)
        {
            pauseMenuUI.SetActive(false);
        }

        Time.timeScale = 1f; // Resume game time
        isPaused = false;

        if (gameTimeline != null)
        {
            gameTimeline.ResumeTimeline(); // Resume the timeline
        }

        Debug.Log("Game Resumed");

        // These checks are not exclusive; if several view flags are true, the last matching block
        // wins.
        if (cameraController.inPlayerRoom)
        {
            inGameTimer.SetActive(true);
            inGameTimer.transform.position = timerStartPos;
            // Color takes 0–1 floats, so 8-bit RGB (216, 38, 90) is divided by 255.
            timerText.color = new Color(216f / 255f, 38f / 255f, 90f / 255f);
            inGameTimer.transform.localScale = Vector3.one; // 缩放为原始大小
        }
        if (cameraController.viewingTelescope)
        {
            inGameTimer.SetActive(true);
            inGameTimer.transform.position = timerTelescopePos;
            timerText.color = new Color(150f / 255f, 150f / 255f, 150f / 255f);
            inGameTimer.transform.localScale = new Vector3(0.2f, 0.25f, 1f);
        }
        if (cameraController.viewingRadio)
        {
            inGameTimer.SetActive(true);
            inGameTimer.transform.position = timerRadioPos;
            timerText.color = new Color(216f / 255f, 38f / 255f, 90f / 255f);
            inGameTimer.transform.localScale = Vector3.one * 2f;
        }
    }
}
