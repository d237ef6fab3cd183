/*
 * Places notification tags at fixed slot heights and animates them between slots. A tag is
 * parented and set on a slot when it is created. Later it can be slid vertically to a new slot
 * over a short period, and a dictionary tracks at most one slide coroutine per tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClassroomCollaborationAllTagUIManager : MonoBehaviour
{
    public GameObject tapPanel;
    public Transform tapContainer;

    /// <summary>
    /// The local position of element i is the target for slot index i.
    /// </summary>
    public Transform[] heightRefObjects;

    readonly float tagPanelLocalPosY_Obverser = 860f;
    readonly float tagPanelLocalPosY_Player = -148f;

    const float MoveTagPeriod = 0.3f;

    /// <summary>
    /// Holds one running move per tag, and each coroutine removes its own entry when it finishes.
    /// </summary>
    Dictionary<ClassroomCollaborationTagController, Coroutine> workingCoroutineDict = new Dictionary<ClassroomCollaborationTagController, Coroutine>();

    public int GetHeightRefObjectsCount()
    {
        return this.heightRefObjects.Length;
    }

    public void Init()
    {
    }

    public void InitTagController(ClassroomCollaborationTagController instance, int initialIndex)
    {
        instance.transform.SetParent(this.tapContainer);
        instance.transform.localScale = Vector3.one;
        // Uses the slot's full local position, not only its height.
        instance.transform.localPosition = this.GetRefLocalHeight(initialIndex);
    }

    public void MoveTag(ClassroomCollaborationTagController instance, int moveToIndex)
    {
        UnityEngine.Vector3 startingPos = instance.transform.localPosition;
        // Only y changes, and the tag keeps its current x and z.
        float y = this.GetRefLocalHeight(moveToIndex).y;
        UnityEngine.Vector3 destPos = new UnityEngine.Vector3(startingPos.x, y, startingPos.z);

        // A newer move stops the older one, so two coroutines don't fight over the position. The
        // new slide starts from wherever the old one left the tag.
        if(this.workingCoroutineDict.ContainsKey(instance))
        {
            this.StopCoroutine(workingCoroutineDict[instance]);
            this.workingCoroutineDict.Remove(instance);
        }
        var coroutine = this.StartCoroutine(MoveTagCoroutine(instance, startingPos, destPos));
        this.workingCoroutineDict.Add(instance, coroutine);
    }

    Vector3 GetRefLocalHeight(int index)
    {
        // Out-of-range indices fall back to slot 0, so both -1 and Length map to 0. This means the
        // array must not be empty.
        if(index >= this.heightRefObjects.Length || index < 0)
        {
            index = 0;
        }

        return this.heightRefObjects[index].localPosition;
    }

    IEnumerator MoveTagCoroutine(ClassroomCollaborationTagController instance, Vector3 startingPos, Vector3 destPos)
    {
        float startingTime = Time.time;
        for (float currentTime = Time.time; currentTime - startingTime < MoveTagPeriod; currentTime = Time.time) 
        {
            // t runs from 0 toward 1 over 0.3 s; for example, 0.15 s in gives 0.5, the midpoint.
            float t = (currentTime - startingTime) / MoveTagPeriod;

            instance.transform.localPosition = Vector3.Lerp(startingPos, destPos, t);

            yield return new WaitForFixedUpdate();
        }

        // The loop ends before t reaches 1, so the final position is set exactly here.
        instance.transform.localPosition = destPos;

        this.workingCoroutineDict.Remove(instance);
    }
}
