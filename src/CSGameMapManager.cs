/*
 * Builds and queries the 3D scene of a grid puzzle map from the loaded map data. InitMap stores
 * the suggested solution and the first start position, counts the good crystals, then rebuilds the
 * scene. The rebuild clears old tiles and end objects, places one tile per grid cell, then places
 * stars, obstacles and the start tile under their own parent objects. Grid positions and world
 * vectors are converted both ways with one shared scale. Later calls read the end point, the
 * obstacle list and the crystal count that this rebuild fills in.
 */
using Dallatix.Core;
using System.Collections.Generic;
using UnityEngine;

public class CSGameMapManager : GameMapManagerBase
{
    public enum TilePositionAttribute
    {
        Walkable,
        Water,
        Wall,
        Fall,
        JumpInPlaceAndDie,
    }

    public GameObject stageOneBase;

    public Camera perspectiveCamera;
    public CSGameResult gameResult;

    public GameObject mapTilesParent;
    public GameObject collectableParent;
    public GameObject obstacleParent;

    public GameObject endParent;
    public TileType[] tileTypes;

    public GameObject starPrefab;
    int totalGoodCrystalCount;

    public GameObject badCrystalPrefab;

    public GameObject endObjectPrefab;
    public GameObject obstaclePrefab;

    Position mapStartPoint;
    Position mapEndPoint;

    List<CommandDetails.CommandActions> suggestedSolutionCmdList;

    List<Position> obstaclePosList;

    /// <summary>
    /// World units per grid step on both horizontal axes; the two conversions below share it, so
    /// changing it moves every placed object and how world points map back to the grid.
    /// </summary>
    public float posToVectorTranslateScale = 1.13f;
    public override Vector3 ConvertToGameBaseCoor(Position position)
    {
        return new Vector3(position.x * posToVectorTranslateScale, ((float)position.z) / 2, position.y * posToVectorTranslateScale);
    }

    public override Position ConvertToGridPosition(Vector3 vector3)
    {
        // Reverses ConvertToGameBaseCoor by rounding to the nearest cell: (2.26, 2, 3.39) becomes
        // x 2, y 3 and height 4, and a slightly offset point still snaps to the same cell.
        return new Position(
            Mathf.RoundToInt(vector3.x / posToVectorTranslateScale),
            Mathf.RoundToInt(vector3.z / posToVectorTranslateScale),
            Mathf.RoundToInt(vector3.y * 2));
    }

    protected override void CheckCollectableTypeByPlayer(Position position, System.Action<GameMapGeneralInfo.CollectableType> onFinished)
    {
        // Runs the callback at once, in the same call, with the immediate result, so callers get
        // the type before this method returns.
        onFinished(CheckCollectableTypeImmediate(position));
    }

    public override void InitMap(LCMapDataInfo mapDataInfo)
    {
        // The base call comes first; the build below reads the inherited tileDict and mapDataInfo.
        base.InitMap(mapDataInfo);
        suggestedSolutionCmdList = mapDataInfo.GetSuggestedSolutionCmdList();
        ResetBase();

        // Only the first start position is used, so the start list must hold at least one entry or
        // indexing throws.
        mapStartPoint = mapDataInfo.GetPlayerStartPosList()[0].position;
        totalGoodCrystalCount = InitTotalGoodCrystalCountOnMap(mapDataInfo);

        GenerateMapVisual(mapStartPoint);
    }

    void GenerateMapVisual(Position startPos)
    {
        // A fresh dictionary is made on each rebuild, so no broken-tile entries carry over from an
        // earlier map.
        brokenTilesDict = new Dictionary<Position, LCBrokenTile>();

        //Destroy all map tile objects under mapTiles
        for (int i = 0; i < mapTilesParent.transform.childCount; i++)
        {
            // Unity's Destroy is deferred to the end of the frame, so childCount stays the same
            // during the loop and indexing by i reaches every child.
            GameObject.Destroy(mapTilesParent.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < endParent.transform.childCount; i++)
        {
            GameObject.Destroy(endParent.transform.GetChild(i).gameObject);
        }

        //Create Map according to dictionary of tiles
        foreach (KeyValuePair<Position, GameMapGeneralInfo.TileTypeV2> kvp in tileDict)
        {
            // Broken cells get no tile, obstacle cells get their own object in
            // CreateObstacleInMap, and the start cell gets the player tile in
            // CreateStartPointInMap, so all three are skipped here.
            if (kvp.Value == GameMapGeneralInfo.TileTypeV2.Broken || kvp.Value == GameMapGeneralInfo.TileTypeV2.Obstacle || kvp.Key == startPos)
            {
                continue;
            }

            var tileObj = GameObject.Instantiate(GetTemplateFromTileTypeV2(kvp.Value, kvp.Key), ConvertToGameBaseCoor(kvp.Key), Quaternion.identity);
            tileObj.transform.SetParent(mapTilesParent.transform, false);
            tileObj.SetActive(true);

            // Animators on placed tiles are turned off so the tiles stay in their static pose.
            if (tileObj.GetComponent<Animator>())
            {
                tileObj.GetComponent<Animator>().enabled = false;
            }

            // mapEndPoint is set only when an end-point cell is met; if the map has several, the
            // last one enumerated wins.
            if (kvp.Value == GameMapGeneralInfo.TileTypeV2.SingleModeEndPoint)
            {
                this.mapEndPoint = kvp.Key;
                tileObj.transform.localScale = new Vector3(0.577f, 0.577f, 0.577f);
            }
        }

        // Runs after the tile loop, and shows the base and hides the loading screen only when the
        // whole map is placed.
        CreateObjectsInMap(startPos);
        ActiveBase(true);
        // Frees assets that lost their last reference once the old objects above were destroyed.
        Resources.UnloadUnusedAssets();
    }

    GameObject GetTemplateFromTileTypeV2(GameMapGeneralInfo.TileTypeV2 tileTypeV2, Position tilePos = null)
    {
        // None, Broken and Obstacle give no template; the end point has its own prefab, and every
        // other type gets a checkered floor tile chosen by position.
        switch (tileTypeV2)
        {
            case GameMapGeneralInfo.TileTypeV2.None:
            case GameMapGeneralInfo.TileTypeV2.Broken:
            case GameMapGeneralInfo.TileTypeV2.Obstacle:
                return null;

            case GameMapGeneralInfo.TileTypeV2.SingleModeEndPoint:
                return endObjectPrefab;
            default:
                return GetTilePrefabFromPosition(tilePos);
        }
    }

    GameObject GetTilePrefabFromPosition(Position tilePos)
    {
        // Cells with even x + y use the Blue prefab and the rest use White, so neighbouring cells
        // alternate colour.
        if (GetIsLightColorTileBrick(tilePos))
            return tileTypes[(int)TileType.TileColorType.Blue].tileVisualPrefab;
        else
            return tileTypes[(int)TileType.TileColorType.White].tileVisualPrefab;
    }

    public void ResetObjectsInMap()
    {
        // Clearing first is needed because CreateStarsInMap adds entries with Add, which throws on
        // a key already present.
        collectableDict.Clear();

        CreateStarsInMap();
    }

    void CreateObjectsInMap(Position startPos)
    {
        collectableDict.Clear();

        CreateStarsInMap();
        CreateObstacleInMap();
        CreateStartPointInMap(startPos);
    }

    public void ActiveBase(bool isActive)
    {
        stageOneBase.SetActive(isActive);
        // The loading screen is hidden both when activating and when deactivating, so a caller
        // that wants it shown must show it after this call.
        GeneralLoadingScreen.instance.HideLoadingScreen();
    }

    void ResetBase()
    {
    }

    public void CreateStarsInMap()
    {
        for (int i = 0; i < collectableParent.transform.childCount; i++)
        {
            // Same deferred-destroy pattern as for the tiles, so earlier stars are removed before
            // new ones are placed.
            GameObject.Destroy(collectableParent.transform.GetChild(i).gameObject);
        }

        // Only GoodCrystal entries get a prefab; other collectable types are skipped and never
        // enter collectableDict.
        foreach (KeyValuePair<Position, GameMapGeneralInfo.CollectableType> kvp in mapDataInfo.GetCollectablePosTypeDict())
        {
            GameObject template = null;
            GameMapGeneralInfo.CollectableType collectableType = kvp.Value;

            if (collectableType == GameMapGeneralInfo.CollectableType.GoodCrystal)
            {
                template = starPrefab;
            }

            if (template)
            {
                GameObject collectableTemp = GameObject.Instantiate(template);
                collectableTemp.SetActive(true);
                CollectableItem colItemTemp = collectableTemp.GetComponent<CollectableItem>();
                colItemTemp.crystalBox.SetActive(false);

                collectableTemp.transform.SetParent(collectableParent.transform, false);
                // Stars sit 0.1 units above their cell so they do not clip into the tile surface.
                collectableTemp.transform.localPosition = ConvertToGameBaseCoor(kvp.Key) + new Vector3(0, 0.1f, 0);
                collectableTemp.transform.rotation = Quaternion.identity;

                // Keyed by grid position, so the collectable at a cell can be looked up from a
                // player position.
                collectableDict.Add(kvp.Key, colItemTemp);
            }
        }
    }


    void CreateObstacleInMap()
    {
        for (int i = 0; i < obstacleParent.transform.childCount; i++)
        {
            GameObject.Destroy(obstacleParent.transform.GetChild(i).gameObject);
        }

        // Keeps the list so GetIsObstaclePosition can be answered later; until the first map build
        // the field is null.
        obstaclePosList = mapDataInfo.GetObstaclePosList();
        for (var i = 0; i < obstaclePosList.Count; i++)
        {
            var obstacle = GameObject.Instantiate(obstaclePrefab, obstacleParent.transform);

            // Obstacles are raised one unit above their cell's base height.
            obstacle.transform.localPosition = ConvertToGameBaseCoor(obstaclePosList[i]) + new Vector3(0, 1, 0);
            obstacle.transform.rotation = Quaternion.identity;


            obstacle.GetComponent<Animator>().enabled = false;
            obstacle.transform.localScale = new Vector3(0.577f, 0.577f, 0.577f);
        }
    }

    void CreateStartPointInMap(Position startPos)
    {
        // The start cell is given the Player-colour tile, the one cell the tile loop in
        // GenerateMapVisual left empty.
        GameObject tileObj = GameObject.Instantiate(tileTypes[(int)TileType.TileColorType.Player].tileVisualPrefab, mapTilesParent.transform);
        tileObj.transform.localPosition = ConvertToGameBaseCoor(startPos);
        tileObj.transform.rotation = Quaternion.identity;

        tileObj.GetComponent<Animator>().enabled = false;
        tileObj.transform.localScale = new Vector3(0.577f, 0.577f, 0.577f);
    }

    public Position GetEndPointPosition()
    {
        return mapEndPoint;
    }

    public bool GetIsObstaclePosition(Position tilePos)
    {
        // Uses Position equality over the list built in CreateObstacleInMap, so it takes time in
        // proportion to the number of obstacles.
        return obstaclePosList.Contains(tilePos);
    }

    public List<CommandDetails.CommandActions> GetSuggestedSolutionCmdList()
    {
        return suggestedSolutionCmdList;
    }

    int InitTotalGoodCrystalCountOnMap(LCMapDataInfo mapDataInfo)
    {
        int totalGoodCrystalCount = 0;
        // Reads the dictionary from the passed map data, and only GoodCrystal entries count toward
        // the total shown on the result panel.
        foreach (KeyValuePair<Position, GameMapGeneralInfo.CollectableType> kvp in mapDataInfo.collectablesDict)
        {
            if (kvp.Value == GameMapGeneralInfo.CollectableType.GoodCrystal)
            {
                totalGoodCrystalCount++;
            }
        }
        return totalGoodCrystalCount;
    }
    public int GetTotalGoodCrystalCountOnMap()
    {
        return totalGoodCrystalCount;
    }

    /// <summary>
    /// Light colored tile bricks are where the sum of position.x and position.y is a multiple of 2.
    /// </summary>
    /// <param name="position">The tile position we use to determine if it is a light colored tile brick</param>
    /// <returns>True if it is part of the light colored tile bricks from the map</returns>
    public static bool GetIsLightColorTileBrick(Position position)
    {
        // For example (1, 3) sums to 4 and returns true, while (1, 2) sums to 3 and returns false.
        if ((position.x + position.y) % 2 == 0)
        {
            return true;
        }
        return false;
    }
}
