/*
 * Serializable lookup entries pairing a command type with its two block prefabs, and a command
 * action with its button and icon sprites.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
[System.Serializable]
public class CommandTypePrefabMapping
{
    public CommandDetails.CommandType commandType;
    public GameObject actionBlockPrefab;
    public GameObject actionAnswerBlockPrefab;
}

[System.Serializable]
public class CommandUIMapping{
    public CommandDetails.CommandActions commandAction;
    public Sprite actionBlockButtonSprite;
    public Sprite iconSprite;
}
