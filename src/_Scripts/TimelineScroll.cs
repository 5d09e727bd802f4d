/*
 * Scrolls the timeline camera sideways while the CameraController reports the timeline view and
 * the mouse sits near a screen edge, moving scrollSpeed world units per second and keeping x
 * between minX and maxX.
 */
using UnityEngine;

public class TimelineScroll : MonoBehaviour
{
    public Camera timelineCamera;
    public float scrollSpeed = 10f;
    public float timelineEdge = 50f;
    public float minX;
    public float maxX = 63f;
    private CameraController cameraController;

    void Start()
    {
        if (timelineCamera == null)
        {
            Debug.LogError("Timeline camera is not assigned!");
        }

        cameraController = FindObjectOfType<CameraController>();
        if (cameraController == null)
        {
            Debug.LogError("CameraController not found in the scene!");
        }
    }

    void Update()
    {
        if (cameraController != null && cameraController.viewingTimeline)
        {
            Vector3 mousePos = Input.mousePosition;
            // Edge zones are in screen pixels; with a 1920-pixel-wide screen and timelineEdge 50,
            // x at or below 50 scrolls left and x at or above 1870 scrolls right.
            if (mousePos.x <= timelineEdge)
            {
                ScrollCamera(-1);
            }
            else if (mousePos.x >= Screen.width - timelineEdge)
            {
                ScrollCamera(1); 
            }
        }
    }

    void ScrollCamera(int direction)
    {
        if (timelineCamera != null)
        {
            Vector3 pos = timelineCamera.transform.position;
            // Scaled by deltaTime, so at 10 units per second and 60 frames per second each frame
            // moves about 0.17 units.
            pos.x += direction * scrollSpeed * Time.deltaTime;
            pos.x = Mathf.Clamp(pos.x, minX, maxX);
            timelineCamera.transform.position = pos;
        }
    }
}
