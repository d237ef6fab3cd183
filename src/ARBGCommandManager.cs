/*
 * Builds and tracks a row of command answer blocks under one holder object. Awake publishes the
 * component through the static instance field, and Start creates the tracking list, so creating or
 * dimming a block before Start has run throws on a null list. Each created block is appended in
 * order, which is how DimCommandBlock finds a block by index. Clearing destroys the holder's
 * children and empties the list in the same call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ARBGCommandManager : MonoBehaviour
{
    public static ARBGCommandManager instance = null;
    public GameObject commandActionBlockPrefab;
    public GameObject commandBlockHolder;
    /// <summary>
    /// Order is creation order. It stays in step with the holder's children only through the create
    /// and clear methods.
    /// </summary>
    private List<GameObject> placedCommandBlocks = null;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        placedCommandBlocks = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public GameObject CreateCommandActionAnswerBlock(CommandDetails.CommandActions commandActions)
    {
        GameObject commandBlockDragInstance;
        commandBlockDragInstance = Object.Instantiate(commandActionBlockPrefab, commandBlockHolder.transform) as GameObject;
        placedCommandBlocks.Add(commandBlockDragInstance);
        //set details
        commandBlockDragInstance.GetComponent<LCActionBlocksAnswer>().InitBlock(commandActions, null, false);
        return commandBlockDragInstance;
    }

    public void ClearCommandActionAnswerBlock()
    {
        foreach (Transform child in commandBlockHolder.transform)
        {
            try
            {
                Destroy(child.gameObject);
            }
            catch
            {
            }
        }

        // Destroy only takes effect at the end of the frame, but the list is emptied at once, so
        // indices restart from 0 for blocks created afterwards.
        placedCommandBlocks.Clear();
    }

    public void DimCommandBlock(int index)
    {
        GameObject go = placedCommandBlocks[index];
        if (go != null)
        {
            go.GetComponent<Image>().color = Color.gray;
            go.transform.Find("Icon").GetComponent<Image>().color = Color.gray;
            Text text = go.transform.Find("Text").GetComponent<Text>();
            // Multiplying by gray (0.5, 0.5, 0.5, 1) halves RGB and keeps alpha, so white text
            // becomes mid gray, and a second call on the same index darkens it to a quarter.
            text.color *= Color.gray;
        }
    }
}
