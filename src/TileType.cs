using System;
using UnityEngine;

/// <summary>
/// An Inspector entry that pairs a tile name with its visual prefab.
/// </summary>
[Serializable]
public class TileType
{
    /// <summary>
    /// Index of an entry in CSGameMapManager.tileTypes: the two checkerboard colours and the start
    /// tile.
    /// </summary>
    public enum TileColorType
    {
        Blue = 0,
        White = 1,
        Player = 2
    }

    public string name;
    public GameObject tileVisualPrefab;
}
