/*
 * Reveals hidden note objects one at a time as audio clues are played. Start hides every note in
 * the list. ActivateClueObject takes a dialogue index and then switches the shared
 * CameraController to the timeline, turns on the matching note, fades it in and pans the timeline
 * camera to it. Note indices follow the dialogues of the assigned AudioClueSubtitle, so the two
 * counts are compared at start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioClueCollecting : MonoBehaviour
{
    [SerializeField] private AudioClueSubtitle audioClueSubtitle;
    /// <summary>
    /// Entry i is the note shown for dialogue i, and null entries are skipped wherever the list is
    /// used.
    /// </summary>
    [SerializeField] private List<GameObject> audioNotes;
    private CameraController cameraController;
    [SerializeField] private Camera timelineCamera;
    [SerializeField] private float fadeDuration = 1.0f;
    /// <summary>
    /// minX and maxX bound only the timeline camera's X. With minX at 0, a note at x = 80 moves the
    /// camera to 63 and a note at x = -5 moves it to 0.
    /// </summary>
    public float maxX = 63f;  // 最大 X 軸座標限制
    public float minX;   // 最小 X 軸座標限制

    void Start()
    {
        cameraController = FindObjectOfType<CameraController>();
        if (audioClueSubtitle != null)
        {
            // A mismatch is only logged and play goes on; ActivateClueObject later ignores indices
            // past the end of the list.
            if (audioNotes.Count != audioClueSubtitle.DialoguesCount)
            {
                Debug.LogError("audioNotes count does not match the number of dialogues in AudioClueSubtitle.");
            }
        }
        
        foreach (GameObject note in audioNotes)
        {
            if (note != null)
            {
                note.SetActive(false);
                SetObjectAlpha(note, 0f); // 設置為透明
            }
        }
    }

    public void ActivateClueObject(int index)
    {
        // Out-of-range indices and null notes are ignored, and the camera is not changed for them.
        if (index >= 0 && index < audioNotes.Count && audioNotes[index] != null)
        {
            // Clearing viewingRadio also makes RadioControl reset its channel on its next Update.
            cameraController.viewingRadio = false;
            cameraController.GoToTimeline();
            audioNotes[index].SetActive(true);
            StartCoroutine(FadeInObject(audioNotes[index]));
            MoveTimelineCameraToObject(audioNotes[index]);
        }
    }

    private IEnumerator FadeInObject(GameObject obj)
    {
        float elapsedTime = 0f;
    
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        CanvasRenderer[] canvasRenderers = obj.GetComponentsInChildren<CanvasRenderer>();
        
        // Alpha is elapsed time over fadeDuration, clamped to 1. With fadeDuration 1 and 0.25 s
        // frames it goes 0.25, 0.5, 0.75, 1, reaching 1 on the frame that passes fadeDuration.
        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            float alpha = Mathf.Clamp01(elapsedTime / fadeDuration);

            // 處理 3D Renderer
            foreach (var renderer in renderers)
            {
                // Reading renderer.material gives each renderer its own material instance, so only
                // this note changes. Renderers whose shader has no _Color keep their look.
                if (renderer.material.HasProperty("_Color"))
                {
                    Color color = renderer.material.color;
                    color.a = alpha; // 設定透明度
                    renderer.material.color = color;
                }
            }

            // 處理 UI（CanvasRenderer）
            foreach (var canvasRenderer in canvasRenderers)
            {
                canvasRenderer.SetAlpha(alpha);
            }

            yield return null;
        }
    }

    private void SetObjectAlpha(GameObject obj, float alpha)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        CanvasRenderer[] canvasRenderers = obj.GetComponentsInChildren<CanvasRenderer>();

        // 設置 3D 物件的透明度
        foreach (var renderer in renderers)
        {
            if (renderer.material.HasProperty("_Color"))
            {
                Color color = renderer.material.color;
                color.a = alpha; // 設定透明度
                renderer.material.color = color;
            }
        }

        // 設置 UI 的透明度
        foreach (var canvasRenderer in canvasRenderers)
        {
            canvasRenderer.SetAlpha(alpha);
        }
    }

    private void MoveTimelineCameraToObject(GameObject obj)
    {
        if (timelineCamera == null || obj == null) return;

        float targetX = Mathf.Clamp(obj.transform.position.x, minX, maxX);
        timelineCamera.transform.position = new Vector3(targetX, timelineCamera.transform.position.y, timelineCamera.transform.position.z);
    }
}
