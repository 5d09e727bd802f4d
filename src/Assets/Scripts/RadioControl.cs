/*
 * Handles a four-channel radio. While the shared CameraController reports the radio view, a left
 * click is cast into 2D physics through the RadioCamera. If it hits a channel object, that channel
 * becomes current and its sprite turns "on" while the others turn "off". On every frame outside
 * the radio view, the channel is reset to -1 and OnChannelReset is raised. ClueStartTime holds the
 * time at Start, and StateDuration exposes a value set in the inspector.
 */
using UnityEngine;
using TMPro; 

public class RadioControl : MonoBehaviour
{
    private float clueStartTime;  
    public float stateDuration;

    public GameObject melanieChannel;
    public GameObject yellowChannel;
    public GameObject blueChannel;
    public GameObject greenChannel;

    private SpriteRenderer melanieSprite;
    private SpriteRenderer yellowSprite;
    private SpriteRenderer blueSprite;
    private SpriteRenderer greenSprite;

    public Sprite melanieOnSprite;
    public Sprite melanieOffSprite;
    public Sprite yellowOnSprite;
    public Sprite yellowOffSprite;
    public Sprite blueOnSprite;
    public Sprite blueOffSprite;
    public Sprite greenOnSprite;
    public Sprite greenOffSprite;

    private bool inMelanieChannel;
    private bool inYellowChannel;
    private bool inBlueChannel;
    private bool inGreenChannel;
    
    /// <summary>
    /// -1 means no channel; 0 to 3 match the cases in SetChannel.
    /// </summary>
    public int CurrentChannel { get; private set; } = -1;
    private Camera radioCamera; 
    private CameraController cameraController;
    private AudioClueSubtitle audioClueSubtitle; // 播音訊的腳本引用
    private AudioSource audioSource; // 用於播放音訊

    public event System.Action OnChannelReset;

    void Start()
    {
        cameraController = FindObjectOfType<CameraController>();
        clueStartTime = Time.time; 
        // Null if no object named RadioCamera exists.
        radioCamera = GameObject.Find("RadioCamera")?.GetComponent<Camera>();

        audioClueSubtitle = FindObjectOfType<AudioClueSubtitle>();
        if (audioClueSubtitle != null)
        {
            audioSource = audioClueSubtitle.GetComponent<AudioSource>();
        }

        // All four channel objects must be assigned, and each needs a SpriteRenderer for its
        // sprite to switch.
        melanieSprite = melanieChannel.GetComponent<SpriteRenderer>();
        yellowSprite = yellowChannel.GetComponent<SpriteRenderer>();
        blueSprite = blueChannel.GetComponent<SpriteRenderer>();
        greenSprite = greenChannel.GetComponent<SpriteRenderer>();
    }
    void Update()
    {
        SwitchingChannel();
        if(!cameraController.viewingRadio)
        {
            ResetChannel();
        }
    }

    private void SwitchingChannel()
    {
        if (Input.GetMouseButtonDown(0) && cameraController.viewingRadio)
        {
            Vector2 mousePos = radioCamera.ScreenToWorldPoint(Input.mousePosition);
            // A zero-length 2D raycast returns the collider lying under the point itself.
            RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero);

            if (hit.collider != null)
            {
                // Clicking the channel that is already on matches none of these branches, so
                // nothing changes.
                if (hit.collider.gameObject == melanieChannel && !inMelanieChannel)
                {
                    SetChannel(0, melanieSprite, melanieOnSprite, melanieOffSprite);
                }
                else if (hit.collider.gameObject == yellowChannel && !inYellowChannel)
                {
                    SetChannel(1, yellowSprite, yellowOnSprite, yellowOffSprite);
                }
                else if (hit.collider.gameObject == blueChannel && !inBlueChannel)
                {
                    SetChannel(2, blueSprite, blueOnSprite, blueOffSprite);
                }
                else if (hit.collider.gameObject == greenChannel && !inGreenChannel)
                {
                    SetChannel(3, greenSprite, greenOnSprite, greenOffSprite);
                }
            }
        }
    }

    public void SetChannel(int channel, SpriteRenderer spriteRenderer, Sprite onSprite, Sprite offSprite)
    {
        // Every channel is turned off first, so afterwards only the renderer passed in shows an
        // "on" sprite. The renderer and sprites come from the caller and are not checked against
        // channel.
        ResetChannelState();
        CurrentChannel = channel;
        spriteRenderer.sprite = onSprite;

        switch (channel)
        {
            // A channel number outside 0–3 still becomes CurrentChannel but sets no flag.
            case 0: inMelanieChannel = true; break;
            case 1: inYellowChannel = true; break;
            case 2: inBlueChannel = true; break;
            case 3: inGreenChannel = true; break;
        }
    }

    private void ResetChannelState()
    {
        inMelanieChannel = false;
        inYellowChannel = false;
        inBlueChannel = false;
        inGreenChannel = false;

        if (melanieSprite != null)
            melanieSprite.sprite = melanieOffSprite;
        if (yellowSprite != null)
            yellowSprite.sprite = yellowOffSprite;
        if (blueSprite != null)
            blueSprite.sprite = blueOffSprite;
        if (greenSprite != null)
            greenSprite.sprite = greenOffSprite;
    }

    public void ResetChannel()
    {
        CurrentChannel = -1;
        // Listeners run while CurrentChannel is already -1 but before the sprites are switched
        // off.
        OnChannelReset?.Invoke();
        ResetChannelState();
    }

    public float ClueStartTime
    {
        get { return clueStartTime; }
    }
    public float StateDuration
    {
        get { return stateDuration; }
    }
}
