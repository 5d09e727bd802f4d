/*
 * At start, links AudioClueSubtitle's OnDialoguePlayed event to
 * AudioClueCollecting.ActivateClueObject, so each played dialogue reveals its note; nothing is
 * linked if either reference is missing.
 */
using UnityEngine;

public class AudioClueManager : MonoBehaviour
{
    [SerializeField] private AudioClueSubtitle audioClueSubtitle; // 對話腳本引用
    [SerializeField] private AudioClueCollecting audioClueCollecting; // 場景物件腳本引用

    void Start()
    {
        if (audioClueSubtitle != null && audioClueCollecting != null)
        {
            // 訂閱對話播放事件
            audioClueSubtitle.OnDialoguePlayed.AddListener(audioClueCollecting.ActivateClueObject);
        }
    }
}
