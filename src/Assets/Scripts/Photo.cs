/*
 * Runs a zoomable telescope photo mode, toggled with Space along with the crosshair. While it is
 * on, the scroll wheel changes the field of view, a mouse ray shows a hint over objects tagged
 * clueTag, and C captures the whole screen. Each capture flashes the screen white and fades the
 * image into the display area. The screen texture is created once at Start at that moment's screen
 * size and overwritten by every capture.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Photo : MonoBehaviour
{
    [Header("Photo Taker")]
    [SerializeField] private Image photoDisplayArea;    // 顯示截圖的區域
    [SerializeField] private Camera telescopeCamera;    // 望遠鏡相機
    [SerializeField] private AudioSource audioSource; // 拍攝音效來源
    [SerializeField] private AudioClip photoSound;    // 拍攝音效
    [SerializeField] private GameObject crosshairUI; // 螢幕上的十字線 UI
    [SerializeField] private Image screenFlashImage; // 螢幕閃光效果的 UI 圖像
    [SerializeField] private Text clueInstructionText;  // 提示按鍵的文字

    private Texture2D screenCapture;
    /// <summary>
    /// This flag alone gates zoom, hints and capture, and all three run every frame while it is
    /// true.
    /// </summary>
    private bool isCameraEnabled = false;

    // 設定變數
    [SerializeField] private float zoomSpeed = 2f;   // 縮放速度
    [SerializeField] private float minZoom = 15f;    // 最小縮放值
    [SerializeField] private float maxZoom = 60f;    // 最大縮放值
    [SerializeField] private string clueTag = "Clue"; // 線索標籤名稱
    [SerializeField] private float fadeDuration = 0.5f; // 淡入效果持續時間

    void Start()
    {
        screenCapture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenFlashImage.color = new Color(1f, 1f, 1f, 0f); // 初始設置為透明
        crosshairUI.SetActive(false);
        clueInstructionText.gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            TogglePhotoCamera();
        }

        if (isCameraEnabled)
        {
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            // Scrolling up lowers the field of view: from 60, a scroll of 0.1 with zoomSpeed 2
            // gives 59.8, and the result stays within [minZoom, maxZoom].
            telescopeCamera.fieldOfView = Mathf.Clamp(telescopeCamera.fieldOfView - scroll * zoomSpeed, minZoom, maxZoom);

            DisplayClueInstructions();

            // Capture is not limited to clues; C works wherever the mouse points.
            if (Input.GetKeyDown(KeyCode.C))
            {
                StartCoroutine(CapturePhoto());
            }
        }
    }

    private void TogglePhotoCamera()
    {
        isCameraEnabled = !isCameraEnabled;
        telescopeCamera.enabled = isCameraEnabled;
        crosshairUI.SetActive(isCameraEnabled);
        // The hint is hidden on each toggle, and DisplayClueInstructions shows it again on the
        // next enabled frame when needed.
        clueInstructionText.gameObject.SetActive(false);

        if (isCameraEnabled)
        {
            // The sound plays only when switching the mode on.
            audioSource.PlayOneShot(photoSound);
        }
    }

    private IEnumerator CapturePhoto()
    {
        // Waiting for end of frame lets rendering finish before ReadPixels. The flash turns the
        // overlay white at once, but the pixels already rendered this frame do not contain it.
        yield return new WaitForEndOfFrame();

        // 開始閃光效果
        StartCoroutine(ScreenFlash());

        // 捕捉當前畫面
        Rect captureRegion = new Rect(0, 0, Screen.width, Screen.height);
        screenCapture.ReadPixels(captureRegion, 0, 0);
        screenCapture.Apply();

        // 顯示捕捉的圖像
        ShowPhotoWithFade();
    }

    private IEnumerator ScreenFlash()
    {
        // 設置為完全白色
        screenFlashImage.color = new Color(1f, 1f, 1f, 1f);
        // The overlay stays fully white for 0.1 s, then returns to transparent with no fade.
        yield return new WaitForSeconds(0.1f); // 保持閃光狀態
        screenFlashImage.color = new Color(1f, 1f, 1f, 0f); // 恢復透明
    }

    private void ShowPhotoWithFade()
    {
        // Each capture makes a new sprite over the same shared texture, so earlier sprites also
        // show the latest capture.
        Sprite sprite = Sprite.Create(screenCapture, new Rect(0, 0, screenCapture.width, screenCapture.height), new Vector2(0.5f, 0.5f), 100f);
        photoDisplayArea.sprite = sprite;
        StartCoroutine(FadeInPhoto());
    }

    private IEnumerator FadeInPhoto()
    {
        float elapsedTime = 0f;
        Color color = photoDisplayArea.color;
        color.a = 0f;
        photoDisplayArea.color = color;

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            color.a = Mathf.Clamp01(elapsedTime / fadeDuration);
            photoDisplayArea.color = color;
            yield return null;
        }
    }

    private void DisplayClueInstructions()
    {
        Ray ray = telescopeCamera.ScreenPointToRay(Input.mousePosition);
        // A miss, or a hit on a collider without the tag, hides the hint, so it stays up only
        // while the mouse is over a clue.
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            if (hit.collider.CompareTag(clueTag))
            {
                clueInstructionText.text = "Press C to capture the clue";
                clueInstructionText.gameObject.SetActive(true);
            }
            else
            {
                clueInstructionText.gameObject.SetActive(false);
            }
        }
        else
        {
            clueInstructionText.gameObject.SetActive(false);
        }
    }

    private void UpdateCrosshairPosition()
    {
        if (crosshairUI != null)
        {
            crosshairUI.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        }
    }
}
