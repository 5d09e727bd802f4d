/*
 * Turns one click on this object into a photo clue. A white flash image fades in and out with a
 * sound, then a screen region centred on the click is read, shrunk to 200 pixels wide and faded in
 * on a sprite. The capture coroutine waits for the flash to end. Afterwards it leaves the
 * telescope view, moves the timeline camera to the photo's X and switches to the timeline. If this
 * object is the coffeeBean, it also starts the tutorial's coffee dialogue.
 */
using UnityEngine;
using System.Collections;

public class ClueCollecting : MonoBehaviour
{
    [Header("Flash Effect")]
    public GameObject flashEffectImage; // 使用 UI 圖像
    private CanvasGroup flashEffectCanvasGroup;
    public AudioClip flashSound;
    private AudioSource audioSource;
    public float fadeDuration = 0.5f;

    [Header("Photo Capture")]
    public SpriteRenderer photoDisplayArea;
    public Camera captureCamera;
    public Camera timelineCamera;
    /// <summary>
    /// Size in screen pixels of the region read from the screen, which is also the captured
    /// texture's size, with fractions cut off by the int cast.
    /// </summary>
    public float captureWidth;  // 綠色框的寬度
    public float captureHeight; // 綠色框的高度
    private Texture2D screenCapture;
    private CameraController cameraController;
    private Vector2 clickPosition;
    /// <summary>
    /// Set on the first accepted click and never cleared, so each object yields one photo.
    /// </summary>
    private bool hasBeenClicked = false; // 是否已經點擊過
    public float maxX = 63f;  // 最大 X 軸座標限制
    public float minX;   // 最小 X 軸座標限制

    // Subtitle
    private TutorialSubtitle tutorialSubtitle;
    public GameObject coffeeBean;

    void Start()
    {
        // The AudioSource is added at runtime, so the flash clip plays from this object.
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = flashSound;
        audioSource.playOnAwake = false;

        cameraController = FindObjectOfType<CameraController>();
        tutorialSubtitle = FindObjectOfType<TutorialSubtitle>();

        if (flashEffectImage != null)
        {
            flashEffectCanvasGroup = flashEffectImage.GetComponent<CanvasGroup>();
            if (flashEffectCanvasGroup == null)
            {
                flashEffectCanvasGroup = flashEffectImage.AddComponent<CanvasGroup>();
            }
            // The flash overlay starts transparent and inactive; CapturePhoto later waits for it
            // to be inactive again.
            flashEffectCanvasGroup.alpha = 0;
            flashEffectImage.SetActive(false);
        }
    }

    void OnMouseDown()
    {
        // Clicks are ignored while tutorial subtitles are showing, and such clicks do not use up
        // the single allowed click.
        if (tutorialSubtitle == null || !tutorialSubtitle.isDisplayingSubtitles) 
        {
            if (hasBeenClicked) return; // 如果已經點擊過則不再處理
            hasBeenClicked = true;

            clickPosition = Input.mousePosition;

            TriggerFlashEffect();
            StartCoroutine(CapturePhoto());
        }
    }

    void TriggerFlashEffect()
    {
        if (flashEffectImage != null)
        {
            flashEffectImage.SetActive(true);
            StartCoroutine(FadeFlashEffect());
        }

        if (flashSound != null)
        {
            audioSource.Play();
        }
    }

    /// <summary>
    /// Fades up over fadeDuration, holds for 0.2 s, fades down over fadeDuration, then deactivates
    /// the image. With the default 0.5 the flash lasts about 1.2 s.
    /// </summary>
    IEnumerator FadeFlashEffect()
    {
        float elapsedTime = 0f;

        // Fade in
        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            flashEffectCanvasGroup.alpha = Mathf.Clamp01(elapsedTime / fadeDuration);
            yield return null;
        }

        // Wait at full brightness before fading out
        yield return new WaitForSeconds(0.2f);

        // Fade out
        elapsedTime = 0f;
        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            flashEffectCanvasGroup.alpha = 1f - Mathf.Clamp01(elapsedTime / fadeDuration);
            yield return null;
        }

        flashEffectImage.SetActive(false);
    }

    IEnumerator CapturePhoto()
    {
        // 確保閃光效果結束後再截圖
        yield return new WaitUntil(() => flashEffectImage == null || !flashEffectImage.activeSelf);
        // Without a flash image the previous wait ends at once. Waiting for end of frame lets the
        // frame finish rendering, so ReadPixels reads a complete screen with the flash already
        // gone.
        yield return new WaitForEndOfFrame();

        // The region is centred on the click and clamped inside the screen. With captureWidth 300
        // on a 1920-wide screen, a click at x = 100 gives 100 − 150 = −50, which is clamped to 0.
        float x = Mathf.Clamp(clickPosition.x - captureWidth / 2, 0, Screen.width - captureWidth);
        float y = Mathf.Clamp(clickPosition.y - captureHeight / 2, 0, Screen.height - captureHeight);

        Rect captureRegion = new Rect(x, y, captureWidth, captureHeight);

        screenCapture = new Texture2D((int)captureWidth, (int)captureHeight, TextureFormat.RGB24, false);
        screenCapture.ReadPixels(captureRegion, 0, 0);
        screenCapture.Apply();

        cameraController.viewingTelescope = false;

        ShowPhotoWithFade();

        MoveTimelineCamera();
        cameraController.GoToTimeline();

        if (tutorialSubtitle != null && gameObject == coffeeBean) {
            tutorialSubtitle.PlayCoffeeDialogue();
        }
    }

    void MoveTimelineCamera()
    {
        if (timelineCamera == null || photoDisplayArea == null)
        {
            return;
        }

        float triggerX = Mathf.Clamp(photoDisplayArea.transform.position.x, minX, maxX);
        Vector3 targetPosition = new Vector3(triggerX, timelineCamera.transform.position.y, timelineCamera.transform.position.z);
        timelineCamera.transform.position = targetPosition;
    }

    void ShowPhotoWithFade()
    {
        int targetWidth = 200;
        // Height keeps the capture's aspect: a 300×150 capture gives 0.5, so the photo is 200×100
        // pixels, shown at 100 pixels per unit as 2×1 world units.
        float aspectRatio = (float)screenCapture.height / screenCapture.width;
        int targetHeight = Mathf.RoundToInt(targetWidth * aspectRatio);

        Texture2D resizedTexture = ResizeTexture(screenCapture, targetWidth, targetHeight);

        Sprite sprite = Sprite.Create(resizedTexture, new Rect(0, 0, resizedTexture.width, resizedTexture.height), new Vector2(0.5f, 0.5f), 100f);
        photoDisplayArea.sprite = sprite;
        
        StartCoroutine(FadeInPhoto());
    }

    Texture2D ResizeTexture(Texture2D originalTexture, int targetWidth, int targetHeight)
    {
        // 創建一個臨時 RenderTexture
        RenderTexture renderTex = RenderTexture.GetTemporary(targetWidth, targetHeight);
        // Blit scales the capture into the smaller RenderTexture. It is made active first because
        // ReadPixels copies from the active RenderTexture.
        RenderTexture.active = renderTex;
        Graphics.Blit(originalTexture, renderTex);

        // 使用 ReadPixels 將 RenderTexture 轉換為 Texture2D
        Texture2D resizedTexture = new Texture2D(targetWidth, targetHeight, TextureFormat.RGBA32, false);
        resizedTexture.ReadPixels(new Rect(0, 0, targetWidth, targetHeight), 0, 0);

        // 確保 alpha 通道不被改變
        Color[] pixels = resizedTexture.GetPixels();
        for (int i = 0; i < pixels.Length; i++)
        {
            // 確保 alpha 值為 1（完全不透明）
            pixels[i].a = 1f; // 強制 alpha 為 1，確保圖像不透明
        }

        resizedTexture.SetPixels(pixels);
        resizedTexture.Apply();

        // 釋放資源
        RenderTexture.active = null;
        // The temporary RenderTexture is unset and released before returning, so only the returned
        // Texture2D holds the resized image.
        RenderTexture.ReleaseTemporary(renderTex);

        return resizedTexture;
    }

    IEnumerator FadeInPhoto()
    {
        float elapsedTime = 0f;
        // The sprite keeps its RGB colour; only alpha goes from 0 to 1 over fadeDuration.
        Color color = photoDisplayArea.color;
        color.a = 0f; // 起始 alpha 为 0
        photoDisplayArea.color = color;

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            color.a = Mathf.Clamp01(elapsedTime / fadeDuration);
            photoDisplayArea.color = color;
            yield return null;
        }
    }
}
