/*
 * Every frame, positions, colours, scales and shows or hides the in-game timer according to the
 * view flags on the camera controller. The checks run in sequence with no else, so when several
 * view flags are true, the last matching block wins. The hide rules for the timeline, window and
 * phone views and for pause come last and override any layout set above.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerPosition : MonoBehaviour
{
    private CameraController cameraController;
    private PauseMenu pauseMenu;

    public GameObject inGameTimer;
    private Text timerText;

    /// <summary>
    /// These values match the ones PauseMenu applies on resume, so the timer looks the same after
    /// unpausing.
    /// </summary>
    private Vector3 timerStartPos = new Vector3(1135, 163, 0);
    private Vector3 timerTelescopePos = new Vector3(243, 850, 0);
    private Vector3 timerRadioPos = new Vector3(270, 295, 0);

    void Start()
    {
        cameraController = FindObjectOfType<CameraController>();
        pauseMenu = FindObjectOfType<PauseMenu>();

        timerText = inGameTimer.GetComponent<Text>();
    }

    void Update()
    {
        // If no flag is set, the timer keeps whatever state it had on the previous frame.
        if (cameraController.inPlayerRoom)
        {
            inGameTimer.SetActive(true);
            inGameTimer.transform.position = timerStartPos;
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

        if (cameraController.viewingTimeline
            || cameraController.viewingWindow
            || cameraController.viewingPhone)
        {
            inGameTimer.SetActive(false);
        }

        if (pauseMenu.isPaused)
        {
            inGameTimer.SetActive(false);
        }
    }
}
