using System;
using UnityEngine;

/// <summary>
/// An Inspector entry that pairs a tile name with its visual prefab.
/// </summary>
[Serializable]
public class TileType
{
    public string name;
    public GameObject tileVisualPrefab;
}
