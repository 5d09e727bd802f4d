/*
 * Decides each frame which of four cameras renders and which view the player is in, from keyboard
 * and mouse input. Update reads a set of view flags to choose which keys and clicks apply, then
 * changes cameras through ToggleCameras, ZoomingRadio, GoToTimeline or BackToMainCamera. The
 * window view is drawn by ScalingMainScene, which enlarges the room and building and shifts the
 * props away from positions saved in Start, so Start has to run before any scaling. Prop clicks
 * are found with a 2D raycast at the mouse point; while tutorialInteractionLocked is true only the
 * telescope answers, and the phone also needs the GameTimeline to be past its first loop.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public bool inPlayerRoom = true;
    public Camera mainCamera, telescopeCamera, radioCamera, timelineCamera;
    public GameObject playerRoom, building;
    public GameObject telescope;
    private Vector3 telescopeStartPos;
    public GameObject radio;
    private Vector3 radioStartPos;
    public GameObject clock;
    private Vector3 clockStartPos;
    public GameObject table;
    private Vector3 tableStartPos;
    public GameObject phone;
    private Vector3 phoneStartPos;
    /// <summary>
    /// View flags that gate input in Update; more than one can be true at once, and the telescope
    /// and radio branches force the others off every frame while they are active.
    /// </summary>
    public bool viewingWindow, viewingTelescope, viewingRadio, viewingTimeline, viewingPhone;
    /// <summary>
    /// Captured in Start and used by ScalingMainScene as the unscaled reference, so scaling up and
    /// back again never compounds.
    /// </summary>
    private Vector3 originalPlayerRoomScale, originalBuildingScale;
    public GameObject phoneUI;
    /// <summary>
    /// While true, a left click reaches only the telescope.
    /// </summary>
    public bool tutorialInteractionLocked;
    public GameTimeline gameTimeline;

    void Start()
    {
        // Starting locked means the radio and phone ignore clicks until this public flag is set
        // false.
        tutorialInteractionLocked = true;

        if (mainCamera != null)
        {
            // Only the main camera renders at start; the other three are switched on by the view
            // methods.
            mainCamera.enabled = true;
        }

        if (telescopeCamera != null)
        {
            telescopeCamera.enabled = false;
        }

        if (radioCamera != null)
        {
            radioCamera.enabled = false;
        }

        if (timelineCamera != null)
        {
            timelineCamera.enabled = false;
        }

        // 스케일 변경 전 원본 스케일 저장
        if (playerRoom != null)
        {
            originalPlayerRoomScale = playerRoom.transform.localScale;
        }

        if (building != null)
        {
            originalBuildingScale = building.transform.localScale;
        }

        if (telescope != null)
        {
            // Prop start positions are the base that ScalingMainScene offsets from and restores
            // to.
            telescopeStartPos = telescope.transform.position;
        }

        if (radio != null)
        {
            radioStartPos = radio.transform.position;
        }

        if (clock != null)
        {
            clockStartPos = clock.transform.position;
        }

        if (table != null)
        {
            tableStartPos = table.transform.position;
        }

        if (phone != null)
        {
            phoneStartPos = phone.transform.position;
        }
    }

    void Update()
    {
        // 플레이어 방 조작 -> 윈도우 or 타임라인
        if (inPlayerRoom && !viewingPhone)
        {
            // W or Up from the room enters the window view by scaling the scene up; the rendering
            // camera itself does not change.
            if ((Input.GetKeyDown(KeyCode.W)) || (Input.GetKeyDown(KeyCode.UpArrow)))
            {
                inPlayerRoom = false;
                viewingWindow = true;
                ScalingMainScene(true);
                Debug.Log("Viewing window");
            }
            // S or Down from the room switches to the timeline camera; viewingTimeline is set here
            // before GoToTimeline, so it stays true even if that method's guard skips the camera
            // switch.
            if ((Input.GetKeyDown(KeyCode.S)) || (Input.GetKeyDown(KeyCode.DownArrow)))
            {
                inPlayerRoom = false;
                viewingTimeline = true;
                GoToTimeline();
                Debug.Log("Viewing timeline");
            }
        }

        // 윈도우 조작 -> 플레이어 방으로 다시 돌아가기
        if (viewingWindow)
        {
            // Leaving the window restores the saved scales and prop positions.
            if ((Input.GetKeyDown(KeyCode.S)) || (Input.GetKeyDown(KeyCode.DownArrow)))
            {
                viewingWindow = false;
                inPlayerRoom = true;
                ScalingMainScene(false);
                Debug.Log("Player room");
            }
        }

        // 타임라인 조작 -> 플레이어 방
        if (viewingTimeline && !viewingTelescope && !viewingRadio && !viewingPhone)
        {
            // The timeline is left with W or Up, the reverse of how it was entered.
            if ((Input.GetKeyDown(KeyCode.W)) || (Input.GetKeyDown(KeyCode.UpArrow)))
            {
                viewingTimeline = false;
                inPlayerRoom = true;
                BackToMainCamera();
                Debug.Log("Leaving timeline");
            }
        }

        // 클릭 -> 원격 조종기, 라디오, 전화
        if (Input.GetMouseButtonDown(0) && !viewingTelescope && !viewingRadio && !viewingTimeline && !viewingPhone)
        {
            // Left clicks are ignored while the telescope, radio, timeline or phone view is open,
            // but not in the window view.
            if (tutorialInteractionLocked)
            {
                // 튜토리얼 진행중에는 원격 조종기만 조작 가능

                Vector2 mousePosition2D = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                // A ray with zero direction acts as a point test: it hits the collider under the
                // mouse's world position, which is always taken from mainCamera, even in the
                // scaled window view.
                RaycastHit2D hit = Physics2D.Raycast(mousePosition2D, Vector2.zero);

                if (hit.collider != null && hit.collider.gameObject == telescope)
                {
                    mainCamera.enabled = false;
                    // Cameras are set directly first, then ToggleCameras flips viewingTelescope
                    // from false to true and sets the main and telescope cameras again to match.
                    telescopeCamera.enabled = true;
                    radioCamera.enabled = false;
                    timelineCamera.enabled = false;

                    ToggleCameras();
                    Debug.Log("Viewing telescope");
                }
                else
                {
                    Debug.Log("Plaese finish the tutorial.");
                }
            }
            else
            {
                Vector2 mousePosition2D = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                RaycastHit2D hit = Physics2D.Raycast(mousePosition2D, Vector2.zero);

                if (hit.collider != null && hit.collider.gameObject == telescope)
                {
                    mainCamera.enabled = false;
                    telescopeCamera.enabled = true;
                    radioCamera.enabled = false;
                    timelineCamera.enabled = false;

                    ToggleCameras();
                    Debug.Log(viewingTelescope);
                }
                else if (hit.collider != null && hit.collider.gameObject == radio)
                {
                    mainCamera.enabled = false;
                    telescopeCamera.enabled = false;
                    radioCamera.enabled = true;
                    timelineCamera.enabled = false;

                    ZoomingRadio();
                    Debug.Log("Radio clicked");
                }
                else if (hit.collider != null && hit.collider.gameObject == phone && !gameTimeline.isFirstLoop)
                {
                    // The phone opens as a UI panel without changing cameras; it is only clickable
                    // once gameTimeline.isFirstLoop is false, and while viewingPhone is true the
                    // room keys and further clicks are ignored.
                    phoneUI.SetActive(true);
                    viewingPhone = true;
                }
            }
        }

        // 원격 조종기 조작 -> 플레이어 방으로 다시 돌아가기
        if (viewingTelescope)
        {
            // While the telescope view is active the other view flags are cleared on every frame.
            inPlayerRoom = false;
            viewingWindow = false;
            viewingRadio = false;
            viewingTimeline = false;

            if (telescopeCamera != null)
            {
                Vector3 telescopeCameraPosition = telescopeCamera.transform.position;

                // Only one direction is read per frame because of the else-if chain; vertical
                // steps are 15 units and horizontal steps 20.
                if ((Input.GetKeyDown(KeyCode.W)) || (Input.GetKeyDown(KeyCode.UpArrow)))
                {
                    telescopeCameraPosition.y += 15;
                }
                else if ((Input.GetKeyDown(KeyCode.S)) || (Input.GetKeyDown(KeyCode.DownArrow)))
                {
                    telescopeCameraPosition.y -= 15;
                }
                else if ((Input.GetKeyDown(KeyCode.A)) || (Input.GetKeyDown(KeyCode.LeftArrow)))
                {
                    telescopeCameraPosition.x -= 20;
                }
                else if ((Input.GetKeyDown(KeyCode.D)) || (Input.GetKeyDown(KeyCode.RightArrow)))
                {
                    telescopeCameraPosition.x += 20;
                }
                // The clamp runs every frame, not just on key presses, so the camera is held
                // within x 29.98 to 49.98 and y 0.01 to 30.01; e.g. from x 49.98 a D press gives
                // 69.98, which clamps back to 49.98, and stepping up from y 0.01 rests at 15.01
                // and then 30.01.
                telescopeCameraPosition.x = Mathf.Clamp(telescopeCameraPosition.x, 29.98f, 49.98f);
                telescopeCameraPosition.y = Mathf.Clamp(telescopeCameraPosition.y, 0.01f, 30.01f);

                telescopeCamera.transform.position = telescopeCameraPosition;

                // Right click returns to the room; BackToMainCamera clears viewingTelescope, so
                // this branch stops running on the next frame.
                if (Input.GetMouseButtonDown(1) && !viewingTimeline)
                {
                    inPlayerRoom = true;
                    BackToMainCamera();
                    Debug.Log("back");
                }
            }
        }

        if (viewingRadio)
        {
            inPlayerRoom = false;
            viewingWindow = false;
            viewingTelescope = false;
            viewingTimeline = false;
            // Right click is the only input that leaves the radio view.
            if (Input.GetMouseButtonDown(1))
            {
                viewingRadio = false;
                inPlayerRoom = true;
                BackToMainCamera();
                Debug.Log("back");
            }
        }

    }

    /// <summary>
    /// Flips viewingTelescope and sets the main and telescope cameras to opposite states; if either
    /// camera is null the flag still flips.
    /// </summary>
    private void ToggleCameras()
    {
        viewingTelescope = !viewingTelescope;

        if (mainCamera != null && telescopeCamera != null)
        {
            mainCamera.enabled = !viewingTelescope;
            telescopeCamera.enabled = viewingTelescope;
        }
    }

    /// <summary>
    /// Same toggle pattern as ToggleCameras, applied to the radio camera.
    /// </summary>
    private void ZoomingRadio()
    {
        viewingRadio = !viewingRadio;

        if (mainCamera != null && radioCamera != null)
        {
            mainCamera.enabled = !viewingRadio;
            radioCamera.enabled = viewingRadio;
        }
    }

    /// <summary>
    /// Returns rendering to the main camera, clears the telescope and radio flags and always
    /// unscales the scene; inPlayerRoom, viewingWindow and viewingTimeline are left for the caller
    /// to set.
    /// </summary>
    public void BackToMainCamera()
    {
        if (mainCamera != null)
        {
            mainCamera.enabled = true;
        }

        if (telescopeCamera != null)
        {
            telescopeCamera.enabled = false;
        }

        if (radioCamera != null)
        {
            radioCamera.enabled = false;
        }

        if (timelineCamera != null)
        {
            timelineCamera.enabled = false;
        }

        viewingTelescope = false;
        viewingRadio = false;
        ScalingMainScene(false);
    }

    /// <summary>
    /// true gives the window view: room at twice its saved scale, building at 1.1 times, and each
    /// prop moved by a fixed offset from its start, e.g. a telescope starting at (10, 2, 0) goes to
    /// (5, -3, 0); false restores the saved values exactly.
    /// </summary>
    private void ScalingMainScene(bool isScalingUp)
    {
        if (playerRoom != null)
        {
            playerRoom.transform.localScale = isScalingUp ? originalPlayerRoomScale * 2f : originalPlayerRoomScale;
        }
        
        if (building != null)
        {
            building.transform.localScale = isScalingUp ? originalBuildingScale * 1.1f : originalBuildingScale;
        }
        
        if (telescope != null)
        {
            Vector3 offset = new Vector3(-5, -5, 0);
            telescope.transform.position = isScalingUp ? telescopeStartPos + offset : telescopeStartPos;
        }
        
        if (radio != null)
        {
            Vector3 offset = new Vector3(5, -5, 0);
            radio.transform.position = isScalingUp ? radioStartPos + offset : radioStartPos;
        }
        
        if (clock != null)
        {
            Vector3 offset = new Vector3(0, -5, 0);
            clock.transform.position = isScalingUp ? clockStartPos + offset : clockStartPos;
        }
        
        if (table != null)
        {
            Vector3 offset = new Vector3(-5, -5, 0);
            table.transform.position = isScalingUp ? tableStartPos + offset : tableStartPos;
        }
        
        if (phone != null)
        {
            Vector3 offset = new Vector3(5, -5, 0);
            phone.transform.position = isScalingUp ? phoneStartPos + offset : phoneStartPos;
        }
    }

    public void GoToTimeline()
    {
        // Does nothing unless both main and timeline cameras exist and neither the telescope nor
        // the radio view is open.
        if (mainCamera != null && timelineCamera != null && !viewingTelescope && !viewingRadio)
        {
            mainCamera.enabled = false;
            telescopeCamera.enabled = false;
            radioCamera.enabled = false;
            timelineCamera.enabled = true;

            viewingTimeline = true;

            Debug.Log("Viewing timeline");
        }
    }
}
