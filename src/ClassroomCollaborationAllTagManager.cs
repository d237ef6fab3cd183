/*
 * Shows short-lived notification tags in a fixed set of UI slots and keeps only a few of them on
 * screen at once. Each pop-up request builds a localized string and instantiates the tag template.
 * The tag is enqueued to get its stack order, that order is mapped to a slot index, and the UI
 * manager places the tag before its timed display starts. The queue is shared state and holds the
 * oldest tag first: adding a tag past the limit evicts and fades the oldest ones, a tag that fades
 * on its own is removed through a callback, and every change moves the remaining tags into their
 * new slots. Init must run before any pop-up, because it creates the queue and sets the slot
 * limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ClassroomCollaborationAllTagManager : MonoBehaviour
{
    public ClassroomCollaborationAllTagUIManager uiManager;
    public ClassroomCollaborationTagController tagControllerTemplate;

    readonly int maxNoOfTag_Observer = 4;
    readonly int maxNoOfTag_Player = 3;

    readonly ShowStyle showStyle_Observer = ShowStyle.TopToBottom;
    readonly ShowStyle showStyle_Player = ShowStyle.BottomToTop;

    const float ShowPeriod = 3.5f;

    int totalNoOfUITagRef;

    int runtimeMaxNoOfTag;
    ShowStyle runtimeShowStyle;

    System.Collections.Queue currentTagControllerQueue;

    object lockObj = new object();

    enum ShowStyle
    {
        TopToBottom,
        BottomToTop,
    }

    public void Init()
    {
        // The slot count comes from the UI manager's height reference list, and it also caps the
        // tag limit below.
        this.totalNoOfUITagRef = this.uiManager.GetHeightRefObjectsCount();

        // With a player limit of 3 and 4 reference slots the limit is 3, and with only 2 slots it
        // drops to 2. At least one slot is required, because with a limit of 0 AddTagToQueue would
        // dequeue from an empty queue.
        this.runtimeMaxNoOfTag = Mathf.Min(maxNoOfTag_Player, totalNoOfUITagRef);
        this.runtimeShowStyle = ShowStyle.TopToBottom;

        this.currentTagControllerQueue = new Queue(this.runtimeMaxNoOfTag);
        this.currentTagControllerQueue.TrimToSize();
    }

    public void PopUpPlanningCommandTag()
    {
        string tagString = Singleton<LanguageManager>.Instance.GetWord("CR_EVENT_PLANNING_CMD", null, false);
        // Team -1 marks a tag that belongs to no player.
        this.PopUpTag(true, -1, tagString);
    }

    public void PopUpPlayerIsReadyTag(int playerNum)
    {
        // The shown number is one-based, so player 0 appears as 1.
        string tagString = Singleton<LanguageManager>.Instance.GetWord("CR_EVENT_IS_READY", new string[]{ (playerNum + 1) + ""}, false);
        this.PopUpTag(false, playerNum, tagString);
    }

    void PopUpTag(bool isSystemTag, int playerTeam, string tagString)
    {
        print("PopUpTag: isSystemTag = " + isSystemTag + ", playerTeam = " + playerTeam + ", tagString = " + tagString);

        // Only one live system tag may be shown. A queued system tag that has begun fading no
        // longer counts, so a new one can appear while the old one leaves.
        if(isSystemTag)
        {
            foreach(var tagController in this.currentTagControllerQueue)
            {
                if(((ClassroomCollaborationTagController)tagController).GetIsConcreteSystemTag())
                {
                    print("already a system tag exist");
                    return;
                }
            }
        }

        var newInstance = Instantiate(this.tagControllerTemplate);
        // The tag is enqueued before its slot is chosen, because enqueueing may evict older tags
        // and so changes the order the new tag gets.
        int tagOrder = this.AddTagToQueue(newInstance);
        int uiIndex = this.GetTagUIIndex(tagOrder);
        this.uiManager.InitTagController(newInstance, uiIndex);
        // These callbacks tie the tag's lifecycle back to this manager: the first removes it from
        // the queue when it times out, and the second runs after its object is destroyed.
        newInstance.PopUpTag(ShowPeriod, isSystemTag, playerTeam, tagString, OnStartedFadeOut, OnOneTagDestroyed);
    }

    int AddTagToQueue(ClassroomCollaborationTagController instance)
    {
        // OnStartedFadeOut takes the same lock, so removals and insertions on the queue don't
        // interleave.
        lock(this.lockObj)
        {
            bool isRmTag = false;        

            // Keep the tag that can be simultaneously displayed in queue under limitation.
            while (this.currentTagControllerQueue.Count >= this.runtimeMaxNoOfTag)
            {
                ClassroomCollaborationTagController removedTagController = ((ClassroomCollaborationTagController)this.currentTagControllerQueue.Dequeue());
                // Passing false keeps the tag from calling OnStartedFadeOut, which would look for
                // it in the queue it was just taken out of.
                removedTagController.StartFadeOutAnim(false);
                isRmTag = true;
            }

            // Update allt tag if some old tag removed from queue
            if(isRmTag)
            {
                this.UpdateAllTags();
            }

            // The order is the count before enqueueing. For example, with a limit of 3 and 3 tags
            // queued, one is evicted and 2 remain, so the new tag gets order 2, the newest
            // position.
            int order = this.currentTagControllerQueue.Count;

            this.currentTagControllerQueue.Enqueue(instance);

            return order;
        }
    }

    void UpdateAllTags()
    {
        int index = 0;
        foreach(var tagController in this.currentTagControllerQueue)
        {
            int uiIndex = this.GetTagUIIndex(index);
            this.uiManager.MoveTag((ClassroomCollaborationTagController)tagController, uiIndex);
            index++;
        }
    }

    int GetTagUIIndex(int tagOrder)
    {
        switch(this.runtimeShowStyle)
        {
            case ShowStyle.BottomToTop:
            {
                // This reverses the slot, so the oldest tag sits at the bottom: with 4 slots,
                // order 0 gives slot 3.
                return this.totalNoOfUITagRef - 1 - tagOrder;                                                                                  
            }
            default:
            {
                // For TopToBottom the order is the slot index, so the oldest tag is in slot 0.
                return tagOrder;
            }                               
        }
    }

    void OnStartedFadeOut(ClassroomCollaborationTagController tagController)
    {        
        lock(this.lockObj)
        {            
            // A tag that AddTagToQueue already evicted is no longer queued, so there is nothing to
            // remove.
            if(!this.currentTagControllerQueue.Contains(tagController))
            {
                print("The queue do not contain the target tag. Cannot do anything.");
                return;
            }

            ClassroomCollaborationTagController currentMostIndexTag = null;

            // This dequeues from the front up to and including the fading tag. Any older tags
            // still ahead of it leave the queue too, without being told to fade here.
            while(currentMostIndexTag != tagController)
            {
                currentMostIndexTag = ((ClassroomCollaborationTagController)this.currentTagControllerQueue.Dequeue());
            }
                        
            // The remaining tags shift forward; for example, the tag at order 2 moves to slot 1.
            this.UpdateAllTags();
        }
    }

    void OnOneTagDestroyed()
    {
        // Runs after each tag is destroyed and releases assets that nothing references anymore.
        Resources.UnloadUnusedAssets();
    }
}
