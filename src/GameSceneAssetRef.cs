/*
 * Looks up scene assets for coding-game commands: the camera used for interaction, and the prefabs
 * and sprites for each command action. Prefabs are found in two steps, from action to command type
 * through a shared dictionary and then from type to a prefab mapping. Sprites are matched on the
 * action itself. Any lookup that finds no mapping returns null instead of throwing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSceneAssetRef : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so if several instances exist the last one to wake is the one
    /// referenced.
    /// </summary>
    public static GameSceneAssetRef Instance; 

    public Camera cameraForInteraction;
    public List<CommandTypePrefabMapping> commandTypePrefabMappingList;
    public List<CommandUIMapping> commandUIMappingList;    

    void Awake()
    {
        Instance = this;
    }

    #region ---- CodingGameManagerBase Calls ----

    public Camera GetCameraForInteraction()
    {
        return cameraForInteraction;
    }

    CommandTypePrefabMapping GetCommandTypeMapping(CommandDetails.CommandActions commandAction)
    {
        // The dictionary indexer throws KeyNotFoundException when the action has no entry, so
        // every action passed in must be listed there.
        CommandDetails.CommandType commandType = CommandMapping.CommandTypeActionsDict[commandAction];
        // A linear scan where the first mapping with the matching type wins, so a duplicate type
        // entry later in the list is never reached.
        foreach (CommandTypePrefabMapping mapping in commandTypePrefabMappingList)
        {
            if(commandType == mapping.commandType)
            {
                return mapping;
            }
        }

        return null;
    }

    public GameObject GetActionBlockPrefab(CommandDetails.CommandActions commandAction)
    {
        CommandTypePrefabMapping mapping = GetCommandTypeMapping(commandAction);
        if(mapping != null)
        {
            return mapping.actionBlockPrefab;
        }

        return null;
    }

    public GameObject GetActionAnswerBlockPrefab(CommandDetails.CommandActions commandAction)
    {
        CommandTypePrefabMapping mapping = GetCommandTypeMapping(commandAction);
        if (mapping != null)
        {
            return mapping.actionAnswerBlockPrefab;
        }

        return null;
    }

    CommandUIMapping GetCommandDetails(CommandDetails.CommandActions commandAction)
    {
        // This matches on the action itself rather than its type, so actions that share a type can
        // still have different sprites.
        foreach (CommandUIMapping mapping in commandUIMappingList)
        {
            if(commandAction == mapping.commandAction)
            {
                return mapping;
            }
        }

        return null;
    }

    public Sprite GetActionBlockSprite(CommandDetails.CommandActions commandAction)
    {        
        CommandUIMapping command = GetCommandDetails(commandAction);
        if (command != null)
        {
            return command.actionBlockButtonSprite;
        }

        return null;
    }    

    public Sprite GetActionAnswerBlockIconSprite(CommandDetails.CommandActions commandAction)
    {
        CommandUIMapping command = GetCommandDetails(commandAction);
        if (command != null)
        {
            return command.iconSprite;
        }

        return null;
    }
    #endregion
}
