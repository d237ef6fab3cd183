/*
 * Serializable record of one map tile: grid position, type id and walkability. Walkability is
 * fixed in the constructor: tile ids 1 and 2 are walkable, any other id is not.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MapTileInfo
{
    public Vector3 position;
    public int tileTypeId;
    public bool isTileWalkable;

    private List<int> walkableTilesArray = new List<int> { 1, 2 };

    public MapTileInfo(int positionX, int positionY, int positionZ, int tileId)
    {
        position = new Vector3(positionX, positionY, positionZ);
        tileTypeId = tileId;
        if (walkableTilesArray.Contains(tileId))
        {
            isTileWalkable = true;
        }
        else
        {
            isTileWalkable = false;
        }
    }
}
