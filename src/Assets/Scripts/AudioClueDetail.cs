/*
 * Shows a note-detail panel when this object is clicked and hides it on right-click. While the
 * panel is open, the shared CameraController component is disabled, pausing timeline camera
 * control. Both panel objects start hidden, and the text content is not set here.
 */
using UnityEngine;
using TMPro;

public class AudioClueDetail : MonoBehaviour
{
    [SerializeField] private GameObject noteDetailBG; // 筆記背景
    [SerializeField] private TextMeshProUGUI noteDetailText; // 筆記內容顯示文字
    [SerializeField] private Camera timelineCamera; // 時間軸相機

    private CameraController cameraController;
    /// <summary>
    /// Stops the panel from being shown twice, and lets Update react to right-click only while it
    /// is open.
    /// </summary>
    private bool isViewingNoteDetail = false;

    void Start()
    {
        cameraController = FindAnyObjectByType<CameraController>();
        if (noteDetailBG != null)
        {
            noteDetailBG.SetActive(false);
        }
        else
        {
            Debug.LogError("noteDetailBG is not assigned.");
        }
        if (noteDetailText != null)
        {
            noteDetailText.gameObject.SetActive(false);
        }
        else
        {
            Debug.LogError("noteDetailText is not assigned.");
        }
    }

    /// <summary>
    /// Unity calls this only when the object has a collider under the click.
    /// </summary>
    private void OnMouseDown()
    {
        Debug.Log("Object clicked!");
        if (noteDetailBG != null && noteDetailText != null && !isViewingNoteDetail)
        {
            ShowNoteDetail();
        }
    }

    private void Update()
    {
        // Handle right-click to go back
        if (Input.GetMouseButtonDown(1) && isViewingNoteDetail)
        {
            HideNoteDetail();
        }
    }

    private void ShowNoteDetail()
    {
        Debug.Log("Showing note details for " + gameObject.name + ".");
        noteDetailBG.SetActive(true);
        noteDetailText.gameObject.SetActive(true);
        isViewingNoteDetail = true;

        // 禁用時間軸相機控制
        if (cameraController != null)
        {
            // Disabling the component stops its Update; HideNoteDetail enables it again, so the
            // two calls must stay paired.
            cameraController.enabled = false;
        }
    }

    private void HideNoteDetail()
    {
        Debug.Log("Hiding note details for " + gameObject.name + ".");
        noteDetailBG.SetActive(false);
        noteDetailText.gameObject.SetActive(false);
        isViewingNoteDetail = false;

        // 重新啟用時間軸相機控制
        if (cameraController != null)
        {
            cameraController.enabled = true;
        }
    }
}
