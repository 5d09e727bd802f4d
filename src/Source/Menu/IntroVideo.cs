/*
 * Loads the game scene when the assigned intro video reaches its end. Start subscribes to the
 * player's loopPointReached event, the handler calls LoadGameScene, and OnDestroy removes the
 * subscription.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class IntroVideo : MonoBehaviour
{
    [SerializeField] private VideoPlayer introVideoPlayer;
    [SerializeField] private string gameSceneName = "Customized Angel";

    void Start()
    {
        // Register the video player's end event
        introVideoPlayer.loopPointReached += OnVideoFinished;
    }

    private void OnVideoFinished(VideoPlayer vp)
    {
        // Load the game scene when the video finishes
        LoadGameScene();
    }

    private void LoadGameScene()
    {
        // An empty scene name leaves the player on this scene after the video ends.
        if (!string.IsNullOrEmpty(gameSceneName))
        {
            SceneManager.LoadScene(gameSceneName);
        }
    }

    private void OnDestroy()
    {
        if (introVideoPlayer != null)
        {
            introVideoPlayer.loopPointReached -= OnVideoFinished;
        }
    }
}
