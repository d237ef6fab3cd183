/*
 * Runs a map editor on a square grid of tiles, where the player places start, end, obstacle and
 * crystal objects and then has the layout checked. Start builds one tile per grid position and
 * keys it in posTileBehaviourDict, which every query, count and validation step walks. Each frame,
 * Update either drags the single selected object between tiles, with lastHitTile and
 * isFreezeItemThisFrame shared with the selection methods, or pans the camera when nothing is
 * selected. OnCreateFinishBtnClick starts a delay coroutine that queues the solver on a
 * thread-pool thread; Update then reads the finished SolutionSet and shows an error or the creator
 * info panel. GenerateMapDataInfo separately turns a tile dictionary into an LCMapDataInfo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static GameMapGeneralInfo;

public class CreativeSpaceMapCreationManager : MonoBehaviour
{
    /// <summary>
    /// Kind of object a tile holds; None marks an empty tile and is what the placement and search
    /// methods test for.
    /// </summary>
    public enum Type
    {
        None,
        StartPoint,
        EndPoint,
        Obstacle,
        Crystal
    }

    // Constants
    private const float CAM_MOVEMENT_MIN_X = -3.0f;
    private const float CAM_MOVEMENT_MAX_X = 3.0f;
    private const float CAM_MOVEMENT_MIN_Z = 0.5f;
    private const float CAM_MOVEMENT_MAX_Z = 5.3f;
    /// <summary>
    /// Bit masks for Physics.Raycast: 1 &lt;&lt; 22 hits only layer 22 (tiles), 1 &lt;&lt; 23 only
    /// layer 23 (relocation button UI).
    /// </summary>
    private const int RAYCAST_LAYERMASK_TILE = 1 << 22;
    private const int RAYCAST_LAYERMASK_RELOC_BTN_UI_LAYER = 1 << 23;
    /// <summary>
    /// Plain layer numbers, not masks, written to GameObject.layer when an object is selected or
    /// released.
    /// </summary>
    private const int RENDERING_LAYER_NUM_PLACED_OBJ = 21;
    private const int RENDERING_LAYER_NUM_UI_OBJ = 23;
    private const int RENDERING_LAYER_NUM_SELECTED_OBJ = 24;

    // Static variables
    public static readonly Dictionary<Type, int> OBJTYPE_LIMIT_DICT = new Dictionary<Type, int>()
    {
        { Type.None, 0 },
        { Type.StartPoint, 1 },
        { Type.EndPoint, 1 },
        { Type.Obstacle, 10 },
        { Type.Crystal, 10 }
    };

    [System.Serializable]
    public class TypeTemplatePair
    {
        public Type type;
        public GameObject template;
    }

    [System.Serializable]
    public class TypeButtonPair
    {
        public Type type;
        public CSAdditionalButton button;
    }

    public Camera mapCamera;
    public Transform mapCamMovementParent;
    public GameObject[] tileTemplateArray;
    public List<TypeTemplatePair> typeInGameTemplatePairList = new List<TypeTemplatePair>();
    public Transform tileParent;
    public Transform additionalObjParent;
    public CSRelocationControlButtonManager relocationBtnManager;
    [Header("Common reference")]
    public CreativeSpaceSceneManager scnManager;
    public CSMapEditingSceneUIManager uiManager;
    [Space(10)]
    public static Position tileGenerateStartPos = new Position(5, 5);
    public static Position tileGenerateEndPos = new Position(12, 12);

    [Header("Create item")]
    private CSAdditionalObjectBehaviour selectedAdditionalObj = null;
    /// <summary>
    /// Tile under the finger during the latest drag frame; a release places the object here, so it
    /// must point at a tile before release.
    /// </summary>
    private CSTileBehaviour lastHitTile = null;
    private bool isFreezeItemThisFrame = false;   // Used for preventing settings "nearest tile" be reset to null after finger down the selected additional object in placed array

    [Header("UI components")]
    public List<TypeButtonPair> typeAdditionalBtnPairList = new List<TypeButtonPair>();
    public GameObject placeItemIndicatorObj;
    public Image placeItemIndicatorImg;

    // Private variables
    private Dictionary<Position, CSTileBehaviour> posTileBehaviourDict = new Dictionary<Position, CSTileBehaviour>();
    /// <summary>
    /// World-space x/z bounds for a dragged object: index 0 holds the minimum corner and index 1
    /// the maximum.
    /// </summary>
    private Vector3[] cornerPos = new Vector3[2] { new Vector3(-3.547932f, 0f, 2.660737f), new Vector3(2.452068f, 0f, 8.660736f) };
    private const float CAM_DRAG_SPEED = 4.0f;
    /// <summary>
    /// Starting viewport thresholds that GetNextAvailableVisibleTilePos lowers step by step.
    /// </summary>
    public Vector2 tileToViewportLeftBotPos = new Vector2(0.1f, 0.2f);
    /// <summary>
    /// Indicator tint: index 0 for a free tile, index 1 when another object already occupies the
    /// hovered tile.
    /// </summary>
    public Color[] placeItemIndicatorColors = new Color[] { new Color(0.4745098f, 1.0f, 0.9803922f), new Color(0.8784314f, 0.1882353f, 0.2431373f) };
    private Vector3 dragOrigin = Vector3.zero;
    /// <summary>
    /// isValidatingMap is set by the coroutine and isFinishedMapValidation by the worker thread;
    /// Update acts only when both are true, then clears both.
    /// </summary>
    private bool isValidatingMap = false;
    private bool isFinishedMapValidation = false;
    private SolutionSet validationSolnSet = null;

    // Start is called before the first frame update
    void Start()
    {
        // Generate tiles
        for (int iterY = tileGenerateStartPos.y; iterY < tileGenerateEndPos.y; iterY++)
        {
            // With the default bounds (5,5) to (12,12), both loops run 5..11, building 7 × 7 = 49
            // tiles.
            for (int iterX = tileGenerateStartPos.x; iterX < tileGenerateEndPos.y; iterX++)
            {
                GenerateTile(new Position(iterX, iterY));
            }
        }
    }

    /// <summary>
    /// Creates one tile object at a grid position and registers it; a second call for the same
    /// position only logs a warning.
    /// </summary>
    private void GenerateTile(Position tilePos)
    {
        if (posTileBehaviourDict.ContainsKey(tilePos))
        {
            Debug.LogWarning("tile already created");
            return;
        }

        Vector3 tilePositionVector = GetPositionVectorFromPosition(tilePos);
        // Picks template 0 for a light-coloured brick and template 1 otherwise, so
        // tileTemplateArray needs at least two entries.
        GameObject newTileObj = Instantiate(tileTemplateArray[CSGameMapManager.GetIsLightColorTileBrick(tilePos) ? 0 : 1], tilePositionVector, Quaternion.identity);   // In default, tile type is Normal
        // SetParent with false keeps the local position, so the tile sits at (x, 0, y) relative to
        // tileParent.
        newTileObj.transform.SetParent(tileParent, false);
        newTileObj.SetActive(true);
        posTileBehaviourDict.Add(tilePos, newTileObj.GetComponent<CSTileBehaviour>());
    }

    // Update is called once per frame
    void Update()
    {
        // Map validation done, process error or continue
        if (isValidatingMap && isFinishedMapValidation)
        {
            isValidatingMap = false;
            isFinishedMapValidation = false;

            // The result is handled before the overlay check below, because the validation overlay
            // is still visible at this point and would otherwise make Update return early every
            // frame.
            if (validationSolnSet.GetIsAllCrystalReachable() == false || validationSolnSet.GetIsEndPointReachable() == false)
            {
                // Show error message
                uiManager.SetInvalidSetupMessageByErrorExistence(validationSolnSet.GetIsAllCrystalReachable(), validationSolnSet.GetIsEndPointReachable());
                uiManager.SetInvalidSetupOverlayActive(true);
            }
            else
            {
                // Ask info
                scnManager.creatorInfoInputPanel.InitAndShow(posTileBehaviourDict, validationSolnSet);
            }

            // The validation overlay is hidden in both branches, which lets the overlay check pass
            // again on later frames.
            uiManager.SetValidateSetupOverlayActive(false);
        }

        // Check if any overlay is active
        if (GetIsAnyOverlayActive()) return;

        // Additional object behaviour
        if (selectedAdditionalObj)
        {
            // Still in dragging
            if (Input.GetMouseButton(0))
            {
                // Finger touched additional object button
                if (scnManager.GetIsClickingOverAdditionalObjBtn()) return;

                RaycastHit hit;
                Ray ray = mapCamera.ScreenPointToRay(Input.mousePosition);
                // A hit on the relocation buttons is checked first, so pressing them never moves
                // the object onto a tile underneath.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, RAYCAST_LAYERMASK_RELOC_BTN_UI_LAYER))
                {
                    print("UI touched");
                }
                else if (Physics.Raycast(ray, out hit, Mathf.Infinity, RAYCAST_LAYERMASK_TILE))
                {
                    relocationBtnManager.SetBtnActive(false, true);

                    // Play sound on the first time
                    if (Input.GetMouseButtonDown(0))
                    {
                        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
                    }

                    // If this mode is entered from already placed object, need to remove the object before placing to other tile
                    foreach (CSTileBehaviour iterTileBehaviour in posTileBehaviourDict.Values)
                    {
                        if (iterTileBehaviour.GetPlacedAdditionalObject() == selectedAdditionalObj)
                            iterTileBehaviour.RemoveAdditionalObject();
                    }

                    // Change: position and cannot place with different color
                    CSTileBehaviour hitTileBehaviour = hit.transform.GetComponent<CSTileBehaviour>();
                    if (hitTileBehaviour != null)
                    {
                        lastHitTile = hitTileBehaviour;
                        placeItemIndicatorObj.transform.position = GetPositionVectorXZOnly(lastHitTile.brickTransform.position, placeItemIndicatorObj.transform.position);
                        placeItemIndicatorImg.color = placeItemIndicatorColors[0];

                        // Occupied (Indicator color change)
                        if (lastHitTile.GetPlacedAdditionalObject() != null && lastHitTile.GetPlacedAdditionalObject() != selectedAdditionalObj)
                            placeItemIndicatorImg.color = placeItemIndicatorColors[1];
                    }

                    // Object position change (cannot reach to border)
                    selectedAdditionalObj.transform.position = hit.point;
                    selectedAdditionalObj.transform.localPosition = new Vector3(selectedAdditionalObj.transform.localPosition.x, 0, selectedAdditionalObj.transform.localPosition.z);
                    // Clamps x and z separately to the cornerPos rectangle; e.g. a hit at x = 5
                    // with cornerPos[1].x ≈ 2.45 is pulled back to 2.45.
                    if (selectedAdditionalObj.transform.position.x <= cornerPos[0].x)       // Left border
                        selectedAdditionalObj.transform.position = new Vector3(cornerPos[0].x, selectedAdditionalObj.transform.position.y, selectedAdditionalObj.transform.position.z);
                    else if (selectedAdditionalObj.transform.position.x >= cornerPos[1].x)  // Right border
                        selectedAdditionalObj.transform.position = new Vector3(cornerPos[1].x, selectedAdditionalObj.transform.position.y, selectedAdditionalObj.transform.position.z);
                    if (selectedAdditionalObj.transform.position.z <= cornerPos[0].z)       // Top border
                        selectedAdditionalObj.transform.position = new Vector3(selectedAdditionalObj.transform.position.x, selectedAdditionalObj.transform.position.y, cornerPos[0].z);
                    else if (selectedAdditionalObj.transform.position.z >= cornerPos[1].z)  // Bot border
                        selectedAdditionalObj.transform.position = new Vector3(selectedAdditionalObj.transform.position.x, selectedAdditionalObj.transform.position.y, cornerPos[1].z);
                }
            }

            // Finger release
            if (!isFreezeItemThisFrame && Input.GetMouseButtonUp(0))
            {
                Ray ray = mapCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                bool attachSuccess = false;
                bool isTouchedOutsideBlock = false;

                // Releasing over the relocation buttons skips placement, which falls through to
                // the return to the parent tile below.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, RAYCAST_LAYERMASK_RELOC_BTN_UI_LAYER))
                {
                    print("UI touched");
                    isTouchedOutsideBlock = true;
                }
                else if (lastHitTile)
                {
                    attachSuccess = lastHitTile.TryPlaceAdditionalObject(selectedAdditionalObj);
                }

                // A separate tile raycast decides only whether the release counts as outside the
                // board, which controls the sound and the relocation button state below.
                if (!Physics.Raycast(ray, out hit, Mathf.Infinity, RAYCAST_LAYERMASK_TILE))
                {
                    isTouchedOutsideBlock = true;
                }

                // When placement fails (occupied tile, button hit or no hovered tile), the object
                // goes back to the tile it came from.
                if (!attachSuccess)
                {
                    // Move back to original tile
                        placeItemIndicatorObj.transform.position = GetPositionVectorXZOnly(selectedAdditionalObj.GetParentTile().brickTransform.position, placeItemIndicatorObj.transform.position);
                    selectedAdditionalObj.GetParentTile().TryPlaceAdditionalObject(selectedAdditionalObj);
                }

                // Place error
                placeItemIndicatorImg.color = placeItemIndicatorColors[0];

                // An inside release plays the drop sound and shows the relocation buttons in one
                // state; an outside release shows them in the other state without the sound.
                if (!isTouchedOutsideBlock)
                {
                    Singleton<AudioManager>.Instance.PlayGeneralReleaseDragSFX();
                    relocationBtnManager.SetBtnActive(true, true);
                }
                else
                {
                    relocationBtnManager.SetBtnActive(true, false);
                }

                // Placement may have changed the type counts, so the verify button and the create
                // buttons are refreshed.
                CheckAndSetConfirmBtnDisplayStatus();
                CheckAndUpdateAdditionalBtnStatus();

                return;
            }
        }

        // No additional object selected, camera movement behaviour
        else
        {
            // Every frame behaviour
            if (Input.GetMouseButtonDown(0))
            {
                dragOrigin = Input.mousePosition;
            }
            else if (Input.GetMouseButton(0))
            {
                // Drag is cancelled by additional object button
                if (scnManager.GetIsClickingOverAdditionalObjBtn()) return;

                MoveCamera(Input.mousePosition);
            }
        }

    }

    /// <summary>
    /// LateUpdate runs after every Update, so the freeze flag lasts for the rest of the frame in
    /// which it was set.
    /// </summary>
    private void LateUpdate()
    {
        isFreezeItemThisFrame = false;
    }

    /// <summary>
    /// Pans the camera parent by the per-frame drag delta in viewport units, times CAM_DRAG_SPEED,
    /// opposite to the finger.
    /// </summary>
    private void MoveCamera(Vector3 inputPos)
    {
        // Limit the camera to only a small area
        Vector3 deltaDragPosPerFrame = mapCamera.ScreenToViewportPoint(inputPos - dragOrigin);

        float xComponentValue = 0.0f;
        // An axis moves only if the parent is still inside the bound on that side; e.g. at x = 3.2
        // a move toward +x is blocked but a move toward −x is allowed. A 0.1 viewport drag moves
        // 0.4 units. The check comes before the move, so one step can pass a bound.
        if ((-1.0f * deltaDragPosPerFrame.x < 0 && mapCamMovementParent.transform.localPosition.x > CAM_MOVEMENT_MIN_X) || (-1.0f * deltaDragPosPerFrame.x > 0 && mapCamMovementParent.transform.localPosition.x < CAM_MOVEMENT_MAX_X))
            xComponentValue = -1.0f * deltaDragPosPerFrame.x * CAM_DRAG_SPEED;

        float zComponentValue = 0.0f;
        if ((-1.0f * deltaDragPosPerFrame.y < 0 && mapCamMovementParent.transform.localPosition.z > CAM_MOVEMENT_MIN_Z) || (-1.0f * deltaDragPosPerFrame.y > 0 && mapCamMovementParent.transform.localPosition.z < CAM_MOVEMENT_MAX_Z))
            zComponentValue = -1.0f * deltaDragPosPerFrame.y * CAM_DRAG_SPEED;

        Vector3 actualCamMove = new Vector3(xComponentValue, 0.0f, zComponentValue);

        mapCamMovementParent.Translate(actualCamMove, Space.Self);
        // Resetting the origin each call makes the next delta per-frame and not cumulative from
        // the touch start.
        dragOrigin = inputPos;
    }

    /// <summary>
    /// Spawns an object of the given type on an empty existing tile, selects it at once and readies
    /// the indicator; a missing or occupied tile only logs a warning.
    /// </summary>
    public void CreateAndPlaceAdditionalObject(Position tilePos, Type objType)
    {
        if (!posTileBehaviourDict.ContainsKey(tilePos))
        {
            Debug.LogWarning("tile not exist at position");
            return;
        }

        if (posTileBehaviourDict[tilePos].GetPlacedAdditionalType() != Type.None)
        {
            Debug.LogWarning("already something placed at the destinated tile");
            return;
        }

        // Returns the first matching template from the inspector list, or null when no pair has
        // this type.
        GameObject objTemplate = GetTemplateInGameObjectByType(objType);

        GameObject newAddtionalObj = Instantiate(objTemplate);
        CSAdditionalObjectBehaviour newObjBehaviour = newAddtionalObj.GetComponent<CSAdditionalObjectBehaviour>();
        posTileBehaviourDict[tilePos].TryPlaceAdditionalObject(newObjBehaviour);
        // Freezing here stops the same frame's touch release from being handled as a drop of the
        // new object.
        SetIsFreezeItemThisFrame();
        newObjBehaviour.SelectObject(); // Set this feature will also automatically replace the position of indicator

        CheckAndSetConfirmBtnDisplayStatus();
        CheckAndUpdateAdditionalBtnStatus();

        placeItemIndicatorObj.SetActive(true);
        placeItemIndicatorObj.transform.position = GetPositionVectorXZOnly(posTileBehaviourDict[tilePos].brickTransform.position, placeItemIndicatorObj.transform.position);
        
        // Setting lastHitTile lets a release without any drag place the object back on this same
        // tile.
        lastHitTile = posTileBehaviourDict[tilePos];
    }

    /// <summary>
    /// Detaches the selected object from its tile and refreshes the buttons; selectedAdditionalObj
    /// itself is not cleared here.
    /// </summary>
    public void RemoveSelectedAdditionalObject()
    {
        // Check if object at the corresponding tile is selected
        foreach (CSTileBehaviour iterTileBehavour in posTileBehaviourDict.Values)
        {
            if (iterTileBehavour.GetPlacedAdditionalObject() == selectedAdditionalObj)
            {
                iterTileBehavour.RemoveAdditionalObject();
            }
        }

        CheckAndSetConfirmBtnDisplayStatus();
        CheckAndUpdateAdditionalBtnStatus();
    }

    public void SetIsFreezeItemThisFrame()
    {
        isFreezeItemThisFrame = true;
    }

    /// <summary>
    /// Enters relocation mode for one object; it returns false and changes nothing if another
    /// object is already selected.
    /// </summary>
    public bool TryAssignSelectedAdditionalObjectInstance(CSAdditionalObjectBehaviour objInstance)
    {
        // Check if another additional object is already selected
        if (selectedAdditionalObj)  // != null
        {
            return false;
        }

        relocationBtnManager.SetBtnActive(false, true);

        // Select object
        selectedAdditionalObj = objInstance;

        // Change UI panel
        uiManager.SetRelocatingModeGridObjActive(true);
        uiManager.SetAdditionalObjIntroByType(selectedAdditionalObj.objType);
        uiManager.SetAdditionalObjIntroPanelActive(true);
        CheckAndSetConfirmBtnDisplayStatus();

        // Dim all additional objects (not include selected), push item indicator to selected object
        DimAndUndimAdditionalObjBySelection(true, selectedAdditionalObj);
        SetIsFreezeItemThisFrame();
        placeItemIndicatorObj.SetActive(true);
        placeItemIndicatorObj.transform.position = GetPositionVectorXZOnly(selectedAdditionalObj.GetParentTile().brickTransform.position, placeItemIndicatorObj.transform.position);

        // Moves every child except those on the UI layer to the selected layer, so they render
        // apart from other placed objects; LeaveAdditionalObjectRelocationMode reverses this.
        foreach (UnityEngine.Transform iterTransform in selectedAdditionalObj.GetComponentsInChildren<Transform>())
        {
            if (iterTransform.gameObject.layer != RENDERING_LAYER_NUM_UI_OBJ)
                iterTransform.gameObject.layer = RENDERING_LAYER_NUM_SELECTED_OBJ;
        }

        return true;
    }

    /// <summary>
    /// Expects a selected object, since it reads selectedAdditionalObj before clearing it and
    /// restores its children to the placed-object layer.
    /// </summary>
    public void LeaveAdditionalObjectRelocationMode()
    {
        foreach (UnityEngine.Transform iterTransform in selectedAdditionalObj.GetComponentsInChildren<Transform>())
        {
            if (iterTransform.gameObject.layer != RENDERING_LAYER_NUM_UI_OBJ)
                iterTransform.gameObject.layer = RENDERING_LAYER_NUM_PLACED_OBJ;
        }

        selectedAdditionalObj = null;
        uiManager.SetRelocatingModeGridObjActive(false);
        relocationBtnManager.SetBtnActive(false, true);
        // Re-parents the relocation buttons under additionalObjParent before resetting them,
        // detaching them from the object they were following.
        relocationBtnManager.transform.SetParent(additionalObjParent);
        relocationBtnManager.Reset();
        CheckAndSetConfirmBtnDisplayStatus();
        // Clearing the selection first lets the verify button appear when start and end are both
        // placed.
        SetAllCreateAdditionalObjBtnsActive(true);

        // Undim all additional objects, hide item indicator
        DimAndUndimAdditionalObjBySelection(false);
        placeItemIndicatorObj.SetActive(false);
    }

    /// <summary>
    /// Dims every placed object except notDimObj when isDim is true; when false, it restores every
    /// placed object with no exception.
    /// </summary>
    private void DimAndUndimAdditionalObjBySelection(bool isDim, CSAdditionalObjectBehaviour notDimObj = null)
    {
        foreach (CSTileBehaviour iterTileBehavour in posTileBehaviourDict.Values)
        {
            if (isDim)
            {
                if (notDimObj != null && iterTileBehavour.GetPlacedAdditionalObject() == notDimObj)
                    continue;

                if (iterTileBehavour.GetPlacedAdditionalObject() != null)
                    iterTileBehavour.GetPlacedAdditionalObject().SetObjMaterialColorByIsSelected(false);
            }
            else
            {
                if (iterTileBehavour.GetPlacedAdditionalObject() != null)
                    iterTileBehavour.GetPlacedAdditionalObject().SetObjMaterialColorByIsSelected(true);
            }
        }
    }

    public void OnAdditionalObjectIntroPanelCloseBtnClick()
    {
        uiManager.SetAdditionalObjIntroPanelActive(false);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    /// <summary>
    /// Takes x and z from the target and keeps the original y, so the indicator keeps its own
    /// height when moved onto a brick.
    /// </summary>
    private Vector3 GetPositionVectorXZOnly(Vector3 targetPosition, Vector3 originalPosition)
    {
        return new Vector3(targetPosition.x, originalPosition.y, targetPosition.z);
    }

    /// <summary>
    /// Returns None for a position outside the grid as well as for an empty tile.
    /// </summary>
    public Type GetAdditionalTypeOnTilePos(Position tilePos)
    {
        if (!posTileBehaviourDict.ContainsKey(tilePos))
        {
            Debug.LogWarning("tile not exist at position");
            return Type.None;
        }

        return posTileBehaviourDict[tilePos].GetPlacedAdditionalType();
    }

    private GameObject GetTemplateInGameObjectByType(Type objType)
    {
        foreach (TypeTemplatePair iterPair in typeInGameTemplatePairList)
        {
            if (iterPair.type == objType)
            {
                return iterPair.template;
            }
        }
        return null;
    }

    /// <summary>
    /// Maps grid (x, y) to world (x, 0, y), so grid y becomes world z.
    /// </summary>
    private Vector3 GetPositionVectorFromPosition(Position position)
    {
        return new Vector3(position.x, 0.0f, position.y);
    }

    public bool GetIsStartPointAdded()
    {
        foreach(CSTileBehaviour iterTileBehaviour in posTileBehaviourDict.Values)
        {
            if (iterTileBehaviour.GetPlacedAdditionalType() == Type.StartPoint) return true;
        }

        return false; 
    }

    public bool GetIsEndPointAdded()
    {
        foreach (CSTileBehaviour iterTileBehaviour in posTileBehaviourDict.Values)
        {
            if (iterTileBehaviour.GetPlacedAdditionalType() == Type.EndPoint) return true;
        }

        return false;
    }

    /// <summary>
    /// Counts tiles holding the type; for None this counts empty tiles.
    /// </summary>
    public int GetAdditionalObjCountByType(Type objType)
    {
        int objCountResult = 0;
        foreach (CSTileBehaviour iterTileBehaviour in posTileBehaviourDict.Values)
        {
            if (iterTileBehaviour.GetPlacedAdditionalType() == objType)
            {
                objCountResult += 1;
            }
        }
        return objCountResult;
    }

    /// <summary>
    /// Scans viewport thresholds from tileToViewportLeftBotPos downward in steps of 0.05, x in the
    /// outer loop and y in the inner loop. For each pair, it returns the first empty tile whose
    /// viewport point is at or above both values. With the default (0.1, 0.2), the first pass
    /// accepts only tiles with viewport x ≥ 0.1 and y ≥ 0.2. It returns (-1, -1) when no empty tile
    /// passes any threshold.
    /// </summary>
    public Position GetNextAvailableVisibleTilePos()
    {
        for (float line = tileToViewportLeftBotPos.x; line > -0.145f; line -= 0.05f)
        {
            for (float row = tileToViewportLeftBotPos.y; row > -0.829f; row -= 0.05f)
            {
                // Loop each tile in map
                foreach (KeyValuePair<Position, CSTileBehaviour> iterPosObjPair in posTileBehaviourDict)
                {
                    Vector3 tileViewportPoint = mapCamera.WorldToViewportPoint(iterPosObjPair.Value.transform.position);
                    print("tileViewPortPoint: " + tileViewportPoint.x + ", " + tileViewportPoint.y);

                    if (tileViewportPoint.x >= line && tileViewportPoint.y >= row)
                    {
                        if (iterPosObjPair.Value.GetPlacedAdditionalType() == Type.None)
                            return iterPosObjPair.Key;
                    }
                }
            }
        }

        return new Position(-1, -1);
    }

    public bool GetIsAdditionalObjectSelected()
    {
        return selectedAdditionalObj != null;
    }

    /// <summary>
    /// Turns a tile dictionary into single-player map data and reports the obstacle and crystal
    /// counts through the out parameters.
    /// </summary>
    public static LCMapDataInfo GenerateMapDataInfo(Dictionary<Position, CSTileBehaviour> tileTypeDict, out int obstacleCount, out int goodCrystalCount)
    {
        // Get details
        Position playerStartPos = tileGenerateStartPos;
        Position playerEndPos = tileGenerateEndPos;
        Direction playerStartDir = Direction.Up;

        bool foundStartPos = false;
        bool foundEndPos = false;

        obstacleCount = 0;
        goodCrystalCount = 0;

        Dictionary<Position, TileTypeV2> mapTileInfo = new Dictionary<Position, TileTypeV2>();
        Dictionary<Position, CollectableType> mapCollectableInfo = new Dictionary<Position, CollectableType>();

        foreach (KeyValuePair<Position, CSTileBehaviour> iterTileObjPairs in tileTypeDict)
        {
            Type placedAdditionalType = iterTileObjPairs.Value.GetPlacedAdditionalType();

            // Start
            if (placedAdditionalType == Type.StartPoint)
            {
                // Only the first start and end met during enumeration are used; later ones are
                // ignored.
                if (!foundStartPos)
                {
                    playerStartPos = new Position(iterTileObjPairs.Key.x, iterTileObjPairs.Key.y);
                    mapTileInfo.Add(playerStartPos, TileTypeV2.Normal);
                    // The cast requires the start-point object to carry CSStartPointBehaviour,
                    // which supplies the facing direction.
                    playerStartDir = ((CSStartPointBehaviour)iterTileObjPairs.Value.GetPlacedAdditionalObject()).GetDirection();
                    foundStartPos = true;
                }
            }

            // End
            else if (placedAdditionalType == Type.EndPoint)
            {
                if (!foundEndPos)
                {
                    playerEndPos = new Position(iterTileObjPairs.Key.x, iterTileObjPairs.Key.y);
                    foundEndPos = true;
                }
            }

            // Obstacle
            else if (placedAdditionalType == Type.Obstacle)
            {
                mapTileInfo.Add(new Position(iterTileObjPairs.Key.x, iterTileObjPairs.Key.y), TileTypeV2.Obstacle);
                obstacleCount += 1;
            }

            // Normal
            else if (placedAdditionalType == Type.None)
            {
                mapTileInfo.Add(new Position(iterTileObjPairs.Key.x, iterTileObjPairs.Key.y), TileTypeV2.Normal);
            }

            // Crystal
            else if (placedAdditionalType == Type.Crystal)
            {
                // A crystal tile gets both a collectable entry and a Normal tile entry, so the
                // tile under the crystal is still walkable.
                mapCollectableInfo.Add(new Position(iterTileObjPairs.Key.x, iterTileObjPairs.Key.y), CollectableType.GoodCrystal);

                // Update collectable info
                goodCrystalCount += 1;

                // Add normal tile under it (Not visible)
                mapTileInfo.Add(new Position(iterTileObjPairs.Key.x, iterTileObjPairs.Key.y), TileTypeV2.Normal);
            }
        }

        // Add player info
        List<LCMapDataInfo.MapInfoPlayer> mapPlayerInfoList = new List<LCMapDataInfo.MapInfoPlayer>();
        // Holds exactly one player entry; without a placed start or end, it falls back to
        // tileGenerateStartPos, Direction.Up and tileGenerateEndPos.
        mapPlayerInfoList.Add(new LCMapDataInfo.MapInfoPlayer(new PlayerPositionAndDirection(playerStartPos, playerStartDir), playerEndPos, 1));

        // Setup single map
        return new LCMapDataInfo(mapTileInfo, mapPlayerInfoList, null, null, mapCollectableInfo, null, -1, null, false, goodCrystalCount, "");
    }

    /// <summary>
    /// Clears the old result and shows the overlay, then waits two seconds before handing the tiles
    /// to the thread pool.
    /// </summary>
    private IEnumerator DelayValidateSetupCoroutine()
    {
        validationSolnSet = null;
        uiManager.SetValidateSetupOverlayActive(true);
        yield return new WaitForSeconds(2.0f);   // Immitate validation process

        // The flag is set before queuing, so Update sees both flags as soon as the worker sets its
        // own.
        isValidatingMap = true;

        // Evaluation of solution on map (single path)
        ThreadPool.QueueUserWorkItem(GetCreativeSpaceMapSuggestedSolution, posTileBehaviourDict);
    }

    private void CheckAndSetConfirmBtnDisplayStatus()
    {
        // The verify button shows only when no object is being relocated and both a start and an
        // end point are placed.
        uiManager.SetVerifyQuestionBtnObjActive(selectedAdditionalObj == null && GetIsEndPointAdded() && GetIsStartPointAdded());
    }

    /// <summary>
    /// Each create button recounts its remaining allowance and updates its state.
    /// </summary>
    private void CheckAndUpdateAdditionalBtnStatus()
    {
        foreach (TypeButtonPair iterPair in typeAdditionalBtnPairList)
        {
            iterPair.button.CheckRemainingCountAndUpdateStatus();
        }
    }

    /// <summary>
    /// True while any blocking overlay, panel or alert popup is visible; FindObjectOfType searches
    /// the scene on every call.
    /// </summary>
    private bool GetIsAnyOverlayActive()
    {
        return (uiManager.validatingSetupOverlayObj.activeSelf || uiManager.buildYourMissionOverlayObj.activeSelf || uiManager.invalidSetupOverlayObj.activeSelf || scnManager.creatorInfoInputPanel.gameObject.activeSelf || uiManager.missionCreateSuccessOverlayObj.activeSelf || scnManager.questionDetailPanel.gameObject.activeSelf ||
            FindObjectOfType<LCGeneralAlertPopupViewController>() != null);
    }

    public void SetAllCreateAdditionalObjBtnsActive(bool isActive)
    {
        foreach (TypeButtonPair iterPair in typeAdditionalBtnPairList)
        {
            iterPair.button.SetBtnActive(isActive);
        }
    }

    public void OnCreateFinishBtnClick()
    {
        uiManager.SetTopTextBoxObjActive(false);
        StartCoroutine(DelayValidateSetupCoroutine());
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnResetCamPosBtnClick()
    {
        // Returns the camera parent to its local origin in one step, with no bound check.
        mapCamMovementParent.localPosition = Vector3.zero;
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    // Validation methods
    private void GetCreativeSpaceMapSuggestedSolution(object tileBehaviourDictObj)
    {
        Dictionary<Position, CSTileBehaviour> tileBehaviourDict = (Dictionary<Position, CSTileBehaviour>) tileBehaviourDictObj;

        PlayerPositionAndDirection playerInitPosDir = new PlayerPositionAndDirection();
        // Stays (-1, -1) if no end point is placed; the verify button only appears when one
        // exists.
        Position targetPos = new Position(-1, -1);
        List<Position> crystalPosList = new List<Position>();
        List<Position> obstaclePosList = new List<Position>();

        foreach (KeyValuePair<Position, CSTileBehaviour> iterPosTilePair in tileBehaviourDict)
        {
            switch (iterPosTilePair.Value.GetPlacedAdditionalType())
            {
                // If several start points are present, the last one enumerated wins here, unlike
                // GenerateMapDataInfo, which keeps the first.
                case Type.StartPoint:
                    CSStartPointBehaviour startPointObj = (CSStartPointBehaviour)iterPosTilePair.Value.GetPlacedAdditionalObject();
                    playerInitPosDir = new PlayerPositionAndDirection(iterPosTilePair.Key, startPointObj.GetDirection());
                    break;

                case Type.EndPoint:
                    targetPos = iterPosTilePair.Key;
                    break;

                case Type.Crystal:
                    crystalPosList.Add(iterPosTilePair.Key);
                    break;

                case Type.Obstacle:
                    obstaclePosList.Add(iterPosTilePair.Key);
                    break;

                default:
                    break;
            }
        }

        // Call solver!
        validationSolnSet = SolutionSet.FindSuggestedSolnForCreativeSpace(tileBehaviourDict.Keys.ToList(), playerInitPosDir.position, targetPos, playerInitPosDir.direction, obstaclePosList, crystalPosList);
        // The result is stored before the flag is set, so Update finds validationSolnSet filled
        // once it sees the flag.
        isFinishedMapValidation = true;
    }
}
