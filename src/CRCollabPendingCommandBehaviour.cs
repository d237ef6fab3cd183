/*
 * Shows one numbered slot in the pending-command list, with an optional command block and a scale
 * animation. InitPendingCommandObject sets the slot number and, for a direction or action command,
 * creates a block from the matching template. It strips the block's physics parts and centres it
 * inside the slot. Afterwards, PlayEnlargeAnimation or PlayDeminishAnimation starts a 0.2 s
 * interpolation that Update drives each frame, scaling both the block and the number text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CRCollabPendingCommandBehaviour : MonoBehaviour
{
    private const float ANIMATION_PLAY_TIME = 0.2f;
    
    /// <summary>
    /// The enlarged values are public because the list controller uses TEXT_SCALE_ENLARGED to reset
    /// its start slot's text directly.
    /// </summary>
    private static readonly Vector3 TEXT_SCALE_NORMAL = new Vector3(0.7f, 0.7f, 0.7f);
    public static readonly Vector3 TEXT_SCALE_ENLARGED = new Vector3(1.0f, 1.0f, 1.0f);
    private static readonly Vector3 OBJECT_SCALE_NORMAL = new Vector3(0.5f, 0.5f, 0.5f);
    public static readonly Vector3 OBJECT_SCALE_ENLARGED = new Vector3(0.6f, 0.6f, 0.6f);

    /// <summary>
    /// Time since the current animation started; divided by ANIMATION_PLAY_TIME, it gives the
    /// interpolation fraction.
    /// </summary>
    private float animationTime;
    private bool isPlayingAnim;
    /// <summary>
    /// Chooses the direction: true goes from normal to enlarged, false from enlarged to normal.
    /// </summary>
    private bool isEnlarge;

    public GameObject directionCmdBlockTemplate;
    public GameObject actionCmdBlockTemplate;
    private GameObject generatedCmdObj;
    public Text cmdIndexText;

    private void Update()
    {
        if (isPlayingAnim)
        {
            animationTime += Time.deltaTime;
            
            // A slot with no command has no block, so only the number text is scaled.
            if (generatedCmdObj != null)
                generatedCmdObj.transform.localScale = Vector3.Lerp( 
                    isEnlarge ? OBJECT_SCALE_NORMAL : OBJECT_SCALE_ENLARGED,  
                    isEnlarge ? OBJECT_SCALE_ENLARGED : OBJECT_SCALE_NORMAL, 
                    animationTime / ANIMATION_PLAY_TIME);
            cmdIndexText.transform.localScale = Vector3.Lerp( 
                isEnlarge ? TEXT_SCALE_NORMAL : TEXT_SCALE_ENLARGED,  
                isEnlarge ? TEXT_SCALE_ENLARGED : TEXT_SCALE_NORMAL, 
                animationTime / ANIMATION_PLAY_TIME);

            if (animationTime >= ANIMATION_PLAY_TIME) isPlayingAnim = false;
        }
    }

    public void InitPendingCommandObject(int index, CommandDetails.CommandActions commandAction)
    {
        cmdIndexText.text = $"{index}";
        
        // Rotations and Forward use the direction template, Jump and Stop use the action template;
        // any other value, such as NotCommand, creates no block.
        switch (commandAction)
        {
            case CommandDetails.CommandActions.RotateLeft:
            case CommandDetails.CommandActions.RotateRight:
            case CommandDetails.CommandActions.Forward:
                generatedCmdObj = Instantiate(directionCmdBlockTemplate);
                break;
            case CommandDetails.CommandActions.Jump:
            case CommandDetails.CommandActions.Stop:
                generatedCmdObj = Instantiate(actionCmdBlockTemplate);
                break;
            default:
                break;
        }
        
        // Slots past the filled commands stop here and show only their number.
        if (generatedCmdObj == null) return;
        
        generatedCmdObj.GetComponent<LCActionBlocksAnswer>().InitBlock(commandAction, null);
        // Removes the block's Collider and Rigidbody, so the copy sitting in the list has no
        // physics components.
        Destroy(generatedCmdObj.GetComponent<Collider>());
        Destroy(generatedCmdObj.GetComponent<Rigidbody>());
        
        var cmdRect = generatedCmdObj.GetComponent<RectTransform>();
        // The parent is set before the anchors, pivot and position, so those values are relative
        // to this slot; the block sits 30 units right of the slot's centre.
        cmdRect.SetParent(transform);
        generatedCmdObj.SetActive(true);
        
        cmdRect.anchorMin = new Vector2(0.5f, 0.5f);
        cmdRect.anchorMax = new Vector2(0.5f, 0.5f);
        cmdRect.pivot = new Vector2(0.5f, 0.5f);
        cmdRect.anchoredPosition = new Vector2(30f, 0f);
        cmdRect.localScale = OBJECT_SCALE_NORMAL;

    }

    /// <summary>
    /// Starting again resets the time to zero, so calling this mid-animation snaps the scale back
    /// to the normal value before it grows again.
    /// </summary>
    public void PlayEnlargeAnimation()
    {
        isPlayingAnim = false;
        animationTime = 0;
        isEnlarge = true;
        isPlayingAnim = true;
    }

    public void PlayDeminishAnimation()
    {
        isPlayingAnim = false;
        animationTime = 0;
        isEnlarge = false;
        isPlayingAnim = true;
    }
    
}
