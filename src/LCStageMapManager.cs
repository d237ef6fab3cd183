/*
 * Builds and resets the visible stage for a grid map held by the base manager, converting grid
 * positions to world positions and spawning tiles, collectables, magic boxes, switch and door
 * pairs and obstacles under their parent objects. InitMap runs the base setup, then ResetBase,
 * then GenerateMapVisual, which spawns the tiles and then calls CreateObjectsInMap,
 * ResetBreakableTile and ActiveBase in that order. Broken tiles are tracked in brokenTilesDict and
 * collectables in collectableDict, keyed by grid position, so later resets can find and replace
 * them. ActiveBase picks the stage one or stage two scenery from the chosen level key and hides
 * the loading screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class LCStageMapManager : GameMapManagerBase
{
    public enum TilePositionAttribute
    {
        Walkable,
        Water,
        Wall,
        Fall,
        JumpInPlaceAndDie
    }

    private Vector3 acgCameraPosition = new Vector3(8.25f, 13.4f, -6.7f);
    private Vector3 acgCameraRotation = new Vector3(51.6f, 2.1f, 0.7f);

    #region Map visualize stuffs
    public GameObject allBaseObjects;
    public GameObject inGameCanvas;

    public BaseCrystalAndWater baseCrystal1, baseCrystal2;

    public Material levelTwoSkyBoxMaterial;

    public GameObject stageOneBase, stageTwoBase;

    public Text usernameText, missionNumberText;
    public Image userGenderImage;
    public Sprite femaleAstronautSprite;
    public Animator topButtons;

    public Camera perspectiveCamera;

    public Vector3[] cameraPosition, cameraRotation;

    public LCStageResult stageResult;
    public LCARModeManager arModeManager;

    public GameObject mapTilesParent, collectableParent, magicBoxParent, switchAndDoorParent, obstacleParent, fireParent, endParent;
    public TileType[] tileTypes;

    public GameObject starPrefab, badCrystalPrefab, firePrefab, endObjectPrefab;
    public GameObject[] switchAndTargetPrefab;
    public GameObject obstaclePrefab;

    [HideInInspector]
    public bool isItJumpUp = true;
    #endregion

    void Start()
    {
    }

    public override Vector3 ConvertToGameBaseCoor(Position position)
    {
        // The grid z is stored at double resolution, so halving it gives world height, and grid y
        // becomes world depth; for example Position(3, 5, 4) maps to world (3, 2, 5).
        return new Vector3(position.x, position.z / 2f, position.y);
    }
    public override Position ConvertToGridPosition(Vector3 vector3)
    {
        // Reverses ConvertToGameBaseCoor by rounding each axis and doubling the height, so world
        // (3, 2, 5) returns Position(3, 5, 4) and a half-step height such as 1.5 becomes grid z 3.
        return new Position(Mathf.RoundToInt(vector3.x), Mathf.RoundToInt(vector3.z), Mathf.RoundToInt(vector3.y * 2));
    }

    protected override void CheckCollectableTypeByPlayer(Position position, Action<GameMapGeneralInfo.CollectableType> onFinished)
    {
        // The callback runs synchronously with the immediate lookup, so the caller gets its result
        // before this method returns.
        onFinished.Invoke(CheckCollectableTypeImmediate(position));
    }

    public override void InitMap(LCMapDataInfo mapDataInfo)
    {
        base.InitMap(mapDataInfo);
        ResetBase();
        // GenerateMapVisual reads tileDict and mapDataInfo, so it runs after base.InitMap.
        GenerateMapVisual();
    }

    void GenerateMapVisual()
    {
        // A new dictionary is made for each map; the broken tiles of the previous map were
        // children of mapTilesParent and are destroyed just below.
        brokenTilesDict = new Dictionary<Position, LCBrokenTile>();

        foreach (Transform childTransform in mapTilesParent.transform)
            Destroy(childTransform.gameObject);
        foreach (Transform childTransform in endParent.transform)
            Destroy(childTransform.gameObject);

        foreach (KeyValuePair<Position, GameMapGeneralInfo.TileTypeV2> posTilepair in this.tileDict)
        {
            GameObject tileObjectTemplate = GetTemplateFromTileTypeV2(posTilepair.Value);
            GameObject spawnedTileObject = Instantiate(tileObjectTemplate, ConvertToGameBaseCoor(posTilepair.Key), Quaternion.identity);
            spawnedTileObject.transform.SetParent(mapTilesParent.transform, false);
            // Broken tiles are recorded so ResetBreakableTile can later destroy and respawn them.
            if (posTilepair.Value == GameMapGeneralInfo.TileTypeV2.Broken)
            {
                brokenTilesDict.Add(posTilepair.Key, spawnedTileObject.GetComponentInChildren<LCBrokenTile>());
            }
            else if (posTilepair.Value == GameMapGeneralInfo.TileTypeV2.SingleModeEndPoint)
            {
                spawnedTileObject.transform.localScale = Vector3.one;
            }
                
        }

        this.CreateObjectsInMap();
        ResetBreakableTile();

        ActiveBase(true);

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Index 1 of tileTypes holds the broken tile prefab and index 0 the ordinary tile, which
    /// SwitchAndDoor and any unlisted type also use.
    /// </summary>
    GameObject GetTemplateFromTileTypeV2(GameMapGeneralInfo.TileTypeV2 tileTypeV2)
    {
        switch (tileTypeV2)
        {
            case GameMapGeneralInfo.TileTypeV2.None:
                return null;
            case GameMapGeneralInfo.TileTypeV2.Broken:
                return tileTypes[1].tileVisualPrefab;
            case GameMapGeneralInfo.TileTypeV2.SingleModeEndPoint:
                return endObjectPrefab;
            case GameMapGeneralInfo.TileTypeV2.SwitchAndDoor:
            default:
                return tileTypes[0].tileVisualPrefab;
        }
    }

    public void CreateObjectsInMap()
    {
        // Stars and magic boxes both add into collectableDict, so it is cleared once here rather
        // than in either of them.
        this.collectableDict.Clear();
        CreateStarsInMap();
        CreateMagicBoxInMap(); 
        CreateSwitchesInMap();
        if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.CreativeSpace)
        {
            CreateObstacleInMap();
        }
    }

    public void ActiveBase(bool isActive)
    {
        // Level key 1 shows the stage one base; every other key shows stage two and also changes
        // the skybox, ambient light and fog.
        if (Singleton<AccountManager>.instance.ChosenLevelKey == 1)
        {
            stageOneBase.SetActive(isActive);
            stageTwoBase.SetActive(false);
        }
        else
        {
            stageOneBase.SetActive(false);
            stageTwoBase.SetActive(isActive);
            RenderSettings.skybox = levelTwoSkyBoxMaterial;
            RenderSettings.ambientLight = RenderSettings.ambientSkyColor;
            RenderSettings.ambientIntensity = 0.81f;
            var color = new Color();
            ColorUtility.TryParseHtmlString("#4800FFFF", out color);
            RenderSettings.fogColor = color;
            RenderSettings.fog = true;
            // Environment lighting is recomputed so the new skybox and ambient settings take
            // effect.
            DynamicGI.UpdateEnvironment();
            print("i updated fog color :::: " + color);
        }

        // Runs on both branches, so the loading screen is hidden whichever base is shown.
        GeneralLoadingScreen.instance.HideLoadingScreen();
    }

    void ResetBase()
    {
        // Only the crystal of the base that ActiveBase will show has its animation reset, using
        // the same level key test.
        if (Singleton<AccountManager>.instance.ChosenLevelKey == 1)
        {
            baseCrystal1.ResetCrystalAnimation();
            return;
        }
        baseCrystal2.ResetCrystalAnimation();
    }

    public void ResetBreakableTile()
    { 
        //----DestroyPrevTiles--------
        List<Position> brokenTilePos = new List<Position>(brokenTilesDict.Keys);
        foreach (KeyValuePair<Position, LCBrokenTile> posTile in brokenTilesDict)
        {
            // Destroys the parent of the LCBrokenTile component, so the component is expected one
            // level below the spawned prefab root.
            Destroy(posTile.Value.transform.parent.gameObject);
        }
        brokenTilesDict.Clear();

        foreach (Position gridPosTile in brokenTilePos)
        {
            // Each respawned broken tile starts out walkable again.
            UpdateTileWalkable(gridPosTile, true);
            Vector3 positionVector3 = ConvertToGameBaseCoor(gridPosTile);
            GameObject humanBody = Instantiate(tileTypes[1].tileVisualPrefab, positionVector3, Quaternion.identity);
            humanBody.transform.SetParent(mapTilesParent.transform, false);
            brokenTilesDict.Add(gridPosTile, humanBody.GetComponentInChildren<LCBrokenTile>());
        }
    }

    public void CreateStarsInMap()
    {
        //----DestroyPrevStars--------
        foreach (Transform childTransform in collectableParent.transform)
            Destroy(childTransform.gameObject);

        // The star total counts only GoodCrystal entries; any type other than GoodCrystal or
        // BadCrystal leaves prefab null and nothing is spawned for it.
        stageResult.totalStarsInMap = mapDataInfo.GetCollectableCountByType(GameMapGeneralInfo.CollectableType.GoodCrystal);
        foreach (KeyValuePair<Position, GameMapGeneralInfo.CollectableType> posTilepair in mapDataInfo.GetCollectablePosTypeDict())
        {
            GameObject prefab = null;
            switch (posTilepair.Value)
            {
                case GameMapGeneralInfo.CollectableType.GoodCrystal:
                    {
                        prefab = starPrefab;
                        break;
                    }
                case GameMapGeneralInfo.CollectableType.BadCrystal:
                    {
                        prefab = badCrystalPrefab;
                        break;

                    }
            }

            if (prefab)
            {
                Vector3 positionVector3 = ConvertToGameBaseCoor(posTilepair.Key);
                GameObject humanBody = Instantiate(prefab, positionVector3, Quaternion.identity);
                CollectableItem collectableItem = humanBody.GetComponent<CollectableItem>();
                // Plain collectables show their crystal without the box shell that magic boxes
                // use.
                collectableItem.crystalBox.SetActive(false);
                humanBody.transform.SetParent(collectableParent.transform, false);
                //----UpdateStarDictionary--------
                collectableDict.Add(posTilepair.Key, collectableItem);
            }
        }
    }

    public void RemoveMagicBoxBoxes()
    {
        // Hides the box shell of every magic box under magicBoxParent, leaving each crystal
        // object's state as it was.
        foreach (Transform childMagicBox in magicBoxParent.transform)
        {
            CollectableItem collectableItem = childMagicBox.GetComponent<CollectableItem>();
            collectableItem.crystalBox.SetActive(false);
        }
    }

    public void CreateMagicBoxInMap()
    {
        //----DestroyPrevMagicBoxes--------
        foreach (Transform childTransform in magicBoxParent.transform)
            Destroy(childTransform.gameObject);

        List <Position> magicBoxPositions = mapDataInfo.GetCollectablePosListByType(GameMapGeneralInfo.CollectableType.MagicBox);

        // Shuffles the positions by swapping each index with a random index from itself to the
        // end, since Random.Range with int bounds excludes the maximum.
        for (int i = 0; i < magicBoxPositions.Count; i++)
        {
            Position tempPosition = magicBoxPositions[i];
            int randomIndex = UnityEngine.Random.Range(i, magicBoxPositions.Count);
            magicBoxPositions[i] = magicBoxPositions[randomIndex];
            magicBoxPositions[randomIndex] = tempPosition;
        }


        // With four magic boxes and a hidden good crystal count of 2, the first two shuffled
        // positions get stars and the other two get bad crystals.
        int hiddenGoodCrystalCount = mapDataInfo.GetHiddenGoodCrystalCount();
        print("hidden good crystal count::" + hiddenGoodCrystalCount);

        stageResult.SetTotalNumberOfGoodCrystal(hiddenGoodCrystalCount);

        int magicBoxCount = 1;
        foreach (Position magicBoxPosition in magicBoxPositions)
        {
            GameObject prefab = null;
            if (magicBoxCount <= hiddenGoodCrystalCount)
                prefab = starPrefab;
            else
                prefab = badCrystalPrefab;
            
            GameObject humanBody = Instantiate(prefab, ConvertToGameBaseCoor(magicBoxPosition), Quaternion.identity);
            CollectableItem collectableItem = humanBody.GetComponent<CollectableItem>();
            // The box is shown and the crystal inside hidden, so the content stays unseen until
            // something changes these objects.
            collectableItem.crystalBox.SetActive(true);
            collectableItem.crystalObject.SetActive(false);
            humanBody.transform.SetParent(magicBoxParent.transform, false);


            //----UpdateMagicBoxDictionary--------
            collectableDict.Add(magicBoxPosition, collectableItem);
            magicBoxCount++;
        }
    }

    public void CreateSwitchesInMap()
    {
        //----DestroyPrevLock--------
        foreach (Transform childTransform in switchAndDoorParent.transform)
            Destroy(childTransform.gameObject);

        List<Position> switchPositions = mapDataInfo.GetSwitchesPosList();
        List<Position> targetPositions = mapDataInfo.GetDoorsPosList();

        // The i-th switch uses the i-th prefab and is paired with the i-th door position, so the
        // door list and the prefab array must each be at least as long as the switch list.
        for (int i = 0; i < switchPositions.Count; i++)
        {
            GameObject prefab = switchAndTargetPrefab[i];
            Vector3 newPosition = new Vector3(0.047f, 0, -0.021f);
            GameObject humanBody = Instantiate(prefab, newPosition, Quaternion.identity);
            // The switch is spawned at a small fixed offset and then given the grid positions of
            // its switch and its door.
            humanBody.GetComponent<FloorSwitchesAndDoor>().InitObjectPosition(switchPositions[i], targetPositions[i]);
            humanBody.transform.SetParent(switchAndDoorParent.transform, false);
        }
    }

    public void CreateObstacleInMap()
    {
        //----DestroyPrevObstacles--------
        foreach (Transform childTransform in obstacleParent.transform)
            Destroy(childTransform.gameObject);

        List<Position> obstaclePositions = mapDataInfo.GetObstaclePosList();

        for (int i = 0; i < obstaclePositions.Count; i++)
        {
            GameObject prefab = obstaclePrefab;
            // Each obstacle is raised one unit and moved 0.2 forward from its tile position, then
            // scaled to 0.45 with its Animator turned off.
            Vector3 newPosition = ConvertToGameBaseCoor(obstaclePositions[i]) + new Vector3(0, 1f, 0.2f);
            GameObject humanBody = Instantiate(prefab, newPosition, Quaternion.identity, obstacleParent.transform);
            humanBody.GetComponent<Animator>().enabled = false;
            humanBody.transform.localScale = new Vector3(0.45f, 0.45f, 0.45f);
        }
    }

    public void SetAllBaseObjectsVisible(bool isVisiable, bool isExceptPlayerCollider = true)
    {
        // Hiding is skipped outside AR mode, while showing always proceeds.
        if (isVisiable == false && !arModeManager.GetIsARMode())
        {
            // Do not turn off objects because these all are spawned inside Scene.
            return;
        }
        print("SetAllBaseObjectsVisiable : isVisiable = " + isVisiable);

        // The true argument includes components on inactive children, so objects that are switched
        // off are also covered.
        Renderer[] allRendererObjs = allBaseObjects.GetComponentsInChildren<Renderer>(true);
        Collider[] allColliderObjs = allBaseObjects.GetComponentsInChildren<Collider>(true);
        Canvas[] allCavasObjs = allBaseObjects.GetComponentsInChildren<Canvas>(true);

        foreach (Renderer obj in allRendererObjs)
        {
            obj.enabled = isVisiable;
        }

        foreach (Collider obj in allColliderObjs)
        {
            // When isExceptPlayerCollider is true, any collider whose object name contains
            // "Player" keeps its current enabled state.
            bool isSkipped = isExceptPlayerCollider && obj.name.Contains("Player");
            if (!isSkipped)
                obj.enabled = isVisiable;
        }

        foreach (Canvas obj in allCavasObjs)
        {
            obj.enabled = isVisiable;
        }
    }
}
