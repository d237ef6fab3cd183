using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Tree node for a command block; children are ordered and each node knows its parent, which is
/// null only for a panel root.
/// </summary>
public abstract class CommandStructureBase : MonoBehaviour
{
	//Parent and Child property
	protected CommandStructureBase parent;
	protected List<CommandStructureBase> orderedChildList = new List<CommandStructureBase>();
	private bool isStructureRemovable = true;//for remove and replace command logic.
	private bool isWithChildStructure = true;

    //-------SetFunction---------
    protected void SetStructureRemovable(bool isRemovable)
    {
        isStructureRemovable = isRemovable;
    }
    protected void SetWithChildStructure(bool isWithChildStructure)
    {
        this.isWithChildStructure = isWithChildStructure;
    }
    private void AddCommandStructureChild(CommandStructureBase child, int childOrderIndex)
	{
		orderedChildList.Insert(childOrderIndex, child);
	}
	private void RemoveCommandStructureChild(CommandStructureBase childToRemove)
	{
		if (orderedChildList.Contains(childToRemove) == true)
		{
			orderedChildList.Remove(childToRemove);
		}
	}
    public void ClearChildStructure()
    {
        orderedChildList.Clear();
    }
    private void SetCommandStructureParent(CommandStructureBase parent)
	{
		this.parent = parent;
	}

    //-----Tree Structure Transfer function-------
    public static int TransferCommandStructure(CommandStructureBase commandToMove, CommandStructureBase moveToParent, int moveToChildIndexBaseOnNoTransferStatus = -1)
    {
        if (commandToMove == null)
        {
            Debug.LogError("commandToMove must not be null. Return.");
            return -1;
        }

        if (moveToParent == null)
        {
            Debug.LogError("moveToParent must not be null. Return.");
            return -1;
        }

        //set default use to parent child count (put child to be the last child in the parent)
        int moveToChildIndex = moveToChildIndexBaseOnNoTransferStatus;

        //remove from original position
        CommandStructureBase commandToMoveOriginalParent = commandToMove.GetCommandStructureParent();
        if (commandToMoveOriginalParent != null)
        {
            //only when re-position in same parent (not across parent move) and index of the command is lower than the expect index, than we need to minus 1 to make the target and remove not conflict.
            if ((commandToMoveOriginalParent == moveToParent) && (commandToMove.GetSelfCommandStructureChildIndex() < moveToChildIndexBaseOnNoTransferStatus))
            {
                moveToChildIndex = moveToChildIndexBaseOnNoTransferStatus - 1;
            }
            commandToMoveOriginalParent.RemoveCommandStructureChild(commandToMove);
        }

        //If moveToChildIndexBaseOnNoTransferStatus == -1, mean just place it to the end of child list of parent
        if (moveToChildIndexBaseOnNoTransferStatus == -1)
        {
            moveToChildIndex = moveToParent.GetCommandStructureChildList().Count;
        }

        //set to new position
        moveToParent.AddCommandStructureChild(commandToMove, moveToChildIndex);
        commandToMove.SetCommandStructureParent(moveToParent);
        return moveToChildIndex;
    }

    public static List<CommandStructureBase> RemoveCommandStructure(CommandStructureBase commandToRemove)
	{
		if (commandToRemove == null)
		{
			Debug.LogError("commandToRemove must not be null. Return.");
			return null;
		}
		List<CommandStructureBase> removeCommandList = new List<CommandStructureBase>();
        RemoveCommandAndChildrenIfRemovable(commandToRemove, removeCommandList);

        return removeCommandList;
    }

    private static void RemoveCommandAndChildrenIfRemovable(CommandStructureBase commandToRemove, List<CommandStructureBase> accumulateRemovedList)
    {
        CommandStructureBase commandToRemoveOriginalParent = commandToRemove.GetCommandStructureParent();
        if (commandToRemoveOriginalParent == null)
        {
            Debug.LogError("No parent to remove from. Return.");
            return;
        }

        //copy the child list because cant modify the list while in loop
        List<CommandStructureBase> commandToRemoveOriginalChildList = new List<CommandStructureBase>(commandToRemove.orderedChildList);

        //store the index of original parent for later insert at same position when successfully remove
        int insertToChildIndex = commandToRemove.GetSelfCommandStructureChildIndex();

        if (commandToRemove.isStructureRemovable == true)
        {
            //remove this command
            commandToRemoveOriginalParent.RemoveCommandStructureChild(commandToRemove);
            commandToRemove.ClearChildStructure();

            //relocate all the child inside the remove command to its grandparent
            foreach (CommandStructureBase child in commandToRemoveOriginalChildList)
            {
                commandToRemoveOriginalParent.AddCommandStructureChild(child, insertToChildIndex);
                child.SetCommandStructureParent(commandToRemoveOriginalParent);
                insertToChildIndex++;
			}

            accumulateRemovedList.Add(commandToRemove);
        }

        //continue check all the child Structure if it is removable
        foreach (CommandStructureBase child in commandToRemoveOriginalChildList)
        {
            RemoveCommandAndChildrenIfRemovable(child, accumulateRemovedList);
        }
    }

    //----Tree Structure Infomation Get--------
    public int GetSelfInLevel()
	{
		// Number of ancestors; a panel root is 0 and its direct children 1.
		return TraceParentLevel(0);
	}
    public int GetSelfContainLevel()
    {
        int selfLevel = 0;
        int maxChildLevel = 0;

		//traverse from root, so this structure will have children list if it isWithChildStructure is truel.
        if (orderedChildList != null && orderedChildList.Count > 0)
        {
			selfLevel++;
            foreach (CommandStructureBase child in orderedChildList)
            {
                if (child.GetSelfContainLevel() > maxChildLevel)
                {
                    maxChildLevel = child.GetSelfContainLevel();
                }
            }
		}
        else if (isWithChildStructure)//send backward from cur level to lastest child, if this node IS command structure append level
        {
			selfLevel++;
        }

        return selfLevel + maxChildLevel;
    }

	//trace upwards on parent
	private int TraceParentLevel(int currentLevel)
	{
		if (parent != null)
		{
			currentLevel++;
			return parent.TraceParentLevel(currentLevel);
		}

		return currentLevel;
	}

    public bool CheckIfExceedMaxLevel(int targetParentInLevel)
    {
        int selfContainLevel = GetSelfContainLevel();

        // Example: target parent at level 1 plus one for the command itself plus a contained level
        // of 1 gives 3, allowed; 4 or more exceeds the three-level limit.
        int totalTreeLevel = targetParentInLevel + 1 + selfContainLevel;

        if (totalTreeLevel > 3)
        {
			return true;
		}

		return false;
    }

    public CommandStructureBase GetCommandStructureParent()
	{
		return parent;
	}
	public List<CommandStructureBase> GetCommandStructureChildList()
	{
		return orderedChildList;
	}
	public int GetAllLevelChildCount()
	{
		if (orderedChildList == null)
		{
			return 0;
		}

		int totalChildCount = orderedChildList.Count;
		foreach (CommandStructureBase child in orderedChildList)
		{
			totalChildCount += child.GetAllLevelChildCount();
		}

		return totalChildCount;
	}
	// return -1 if it is the panel
	public int GetSelfCommandStructureChildIndex()
	{
		// A panel root has no parent, so -1; a node detached from its parent's list also gives -1
		// from IndexOf.
		if (parent == null)
		{
			return -1;
		}
		int childIndex = parent.orderedChildList.IndexOf(this);
		
		return childIndex;
	}

    public CommandStructureBase GetFirstCommandStructureChild()
    {
        if (orderedChildList == null || orderedChildList.Count == 0)
        {
            return null;
        }

        return orderedChildList[0];
    }

    public CommandStructureBase GetNextCommandStructureChild(CommandStructureBase currentChild)
    {
        int currentIndex = orderedChildList.IndexOf(currentChild);

        if (currentIndex == -1)
        {
            Debug.LogError("Cannot find index by this CommandStructure. Please check.");
            return null;
        }

        // The last child has no successor, so null here is expected rather than an error.
        if (currentIndex + 1 >= orderedChildList.Count)
        {
            Debug.Log("Currently is already the last child. Return null.");
            return null;
        }
        return orderedChildList[currentIndex + 1];
    }
}
