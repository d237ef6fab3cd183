using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Root of a command tree for one panel: it has no parent and cannot be removed.
/// </summary>
public class CommandPanelStructure : CommandStructureBase
{

	public CommandPanelStructure() : base()
	{
		parent = null;
		orderedChildList = new List<CommandStructureBase>();

        //keep it non removable, if not will generate bug
        SetStructureRemovable(false);
	}
}
