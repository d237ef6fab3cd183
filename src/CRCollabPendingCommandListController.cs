/*
 * Builds a vertical list of pending-command slots and scrolls it so the current command slides
 * into focus. SetPendingCommandList creates one slot per allowed command and fills the first ones
 * from the given actions. LerpAndEnlargePendingCommandByIndex moves the list up by one slot pitch
 * over 0.2 s, shrinks the previous slot (or the start slot for index 1) and enlarges the current
 * one. ResetPendingCommandList destroys the slots and returns the list to its head offset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CRCollabPendingCommandListController : MonoBehaviour
{
    /// <summary>
    /// Y position of the list when it shows the start slot, before any command index is reached.
    /// </summary>
    private const float PENDING_CMD_LIST_HEAD_OFFSET = 72f;
    
    /// <summary>
    /// The height and spacing add up to a 134-unit pitch, the distance the list moves for each
    /// command.
    /// </summary>
    private const float PENDING_CMD_OBJ_HEIGHT = 120f;
    private const float PENDING_CMD_LIST_SPACING = 14f;
    
    private bool isPlayingAnim;
    private float animationTime;
    private float lerpStartingPosY;
    private float lerpTargetPosY;
    
    public GameObject pendingCmdObjTemplate;
    public CRCollabPendingCommandBehaviour startCmdObj;
    public Text moveCountText;

    private List<CRCollabPendingCommandBehaviour> pendingCmdList = new List<CRCollabPendingCommandBehaviour>();

    private void Update()
    {
        if (isPlayingAnim)
        {
            animationTime += Time.deltaTime;
            GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(
                new Vector2(GetComponent<RectTransform>().anchoredPosition.x, lerpStartingPosY),
                new Vector2(GetComponent<RectTransform>().anchoredPosition.x, lerpTargetPosY),
                animationTime / 0.2f);
            // Both the x value and the interpolation keep the current x, so only y changes; the
            // fraction is clamped at 1 once 0.2 s have passed.
            if (animationTime >= 0.2f) isPlayingAnim = false;
        }
    }
    
    public void SetPendingCommandList(int maxCmdCount, List<CommandDetails.CommandActions> commandActionList)
    {
        moveCountText.text = $"{commandActionList.Count}";
        
        // Creates maxCmdCount slots even when fewer actions are given; with 5 slots and 3 actions,
        // slots 4 and 5 get NotCommand and show only their numbers.
        for (var i = 0; i < maxCmdCount; i++)
        {
            var cmdObj = Instantiate(pendingCmdObjTemplate);
            
            cmdObj.GetComponent<CRCollabPendingCommandBehaviour>()
                .InitPendingCommandObject(i + 1, i < commandActionList.Count ? 
                    commandActionList[i] : CommandDetails.CommandActions.NotCommand);
            cmdObj.transform.SetParent(transform);
            cmdObj.transform.localPosition = Vector3.one;
            cmdObj.transform.localScale = Vector3.one;
            
            pendingCmdList.Add(cmdObj.GetComponent<CRCollabPendingCommandBehaviour>());
            cmdObj.SetActive(true);
        }
    }

    public void ResetPendingCommandList()
    {
        // Destroys each slot's GameObject, and a new list replaces the old one so stale references
        // are not kept.
        for (int i = pendingCmdList.Count - 1; i >= 0; i--)
        {
            Destroy(pendingCmdList[i].gameObject);
        }

        pendingCmdList = new List<CRCollabPendingCommandBehaviour>();
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, PENDING_CMD_LIST_HEAD_OFFSET) ;
        
        // Puts the start slot's number text back at full size, matching its focused state before
        // the first command.
        startCmdObj.cmdIndexText.transform.localScale = CRCollabPendingCommandBehaviour.TEXT_SCALE_ENLARGED;
    
    }

    public void LerpAndEnlargePendingCommandByIndex(int cmdIndex)
    {
        // cmdIndex is 1-based against pendingCmdList; anything past the last slot is ignored.
        if (cmdIndex > pendingCmdList.Count) return;
        
        animationTime = 0;
        
        // For cmdIndex 2, the start is 1×134+72 = 206 and the target is 2×134+72 = 340.
        lerpStartingPosY = (cmdIndex - 1) * (PENDING_CMD_OBJ_HEIGHT + PENDING_CMD_LIST_SPACING) + PENDING_CMD_LIST_HEAD_OFFSET;
        lerpTargetPosY = cmdIndex * (PENDING_CMD_OBJ_HEIGHT + PENDING_CMD_LIST_SPACING) + PENDING_CMD_LIST_HEAD_OFFSET;

        isPlayingAnim = true;
        
        // Shrinks the slot that had focus: the start slot for index 1, otherwise the slot one
        // before the current one.
        if (cmdIndex > 1)
            pendingCmdList[cmdIndex - 2].GetComponent<CRCollabPendingCommandBehaviour>().PlayDeminishAnimation();
        else if (cmdIndex == 1)
            startCmdObj.PlayDeminishAnimation();
        
        if (cmdIndex > 0) 
            pendingCmdList[cmdIndex - 1].GetComponent<CRCollabPendingCommandBehaviour>().PlayEnlargeAnimation();
    }
    
}
