/*
 * Decides what a command would do to the player on the tile grid, given the current pose, and
 * reports it as a PlayerActionDetails through a callback. CheckCommand dispatches to the rotate,
 * forward, jump and collect checks; movement checks look up the adjacent cell in tileDict and
 * classify it with CheckIsPositionWalkable, which also consults nonWalkableTileList for broken and
 * switch-and-door tiles. When the target cell is empty, the checks search the same x,y column for
 * a tile at another level to choose between falling, hitting a wall or changing level. Subclasses
 * provide coordinate conversion and the possibly deferred collectable lookup. InitMap must load
 * the tiles first, since with an empty tileDict every move resolves to FallToWater.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class GameMapManagerBase : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to whichever instance awoke last.
    /// </summary>
    public static GameMapManagerBase Instance;
    
    /// <summary>
    /// Tile type per grid cell, replaced wholesale by InitMap; lookups rely on how Position
    /// compares as a dictionary key.
    /// </summary>
    protected Dictionary<Position, GameMapGeneralInfo.TileTypeV2> tileDict = new Dictionary<Position, GameMapGeneralInfo.TileTypeV2>();
    
    protected Dictionary<Position, CollectableItem> collectableDict = new Dictionary<Position, CollectableItem>();

    /// <summary>
    /// Broken tiles that PostLeavingActionFromTile tells to break when the player steps off them.
    /// </summary>
    protected Dictionary<Position, LCBrokenTile> brokenTilesDict = new Dictionary<Position, LCBrokenTile>();
    
    /// <summary>
    /// Cells currently blocked; it only matters for Broken and SwitchAndDoor tiles, and
    /// UpdateTileWalkable keeps each position in it at most once.
    /// </summary>
    protected List<Position> nonWalkableTileList = new List<Position>();
    
    /// <summary>
    /// Last map data passed to InitMap; protected, so subclasses can read it.
    /// </summary>
    protected LCMapDataInfo mapDataInfo;

    public abstract Vector3 ConvertToGameBaseCoor(Position position);    
    
    public abstract Position ConvertToGridPosition(Vector3 vector3);
    
    /// <summary>
    /// Reports the collectable type through the callback rather than a return value, so the collect
    /// result reaches CheckCommand's caller only when the subclass invokes it.
    /// </summary>
    protected abstract void CheckCollectableTypeByPlayer(Position position, 
        Action<GameMapGeneralInfo.CollectableType> onFinished);
    
    /// <summary>
    /// NoTile means no entry at that exact position, which is what sends the movement checks to
    /// look at other levels.
    /// </summary>
    protected enum WalkableStatus
    {
        NoTile,
        Walkable,
        NonWalkable
    }
    
    private void Awake()
    {
        Instance = this;
    }
    
    // 检查玩家当前所在tile的下一个状态，以及玩家要举动的方向上的tile的状况来判断是否可以进行该举动
    public void CheckCommand(CommandDetails.CommandActions command, 
        GameMapGeneralInfo.PlayerPositionAndDirection playerCurrentPos, Action<GameMapGeneralInfo.PlayerActionDetails> onFinished)
    {
        // Commands that are not player actions log an error and return without invoking
        // onFinished; the default branch below likewise never calls back, so callers must not wait
        // on the callback for those commands.
        if (!CommandMapping.CheckIsPlayerActionType(command))
        {
            Debug.LogError("Input command is not player action type. Please check.");
            return;
        }
        
        switch (command)
        {
            case CommandDetails.CommandActions.Stop:
                onFinished(new GameMapGeneralInfo.PlayerActionDetails(playerCurrentPos,
                    GameMapGeneralInfo.PlayerActionSituation.Idle));
                break;
                
            case CommandDetails.CommandActions.RotateLeft:
            case CommandDetails.CommandActions.RotateRight:
                onFinished(CheckRotateAction(playerCurrentPos,
                    command == CommandDetails.CommandActions.RotateLeft));
                break;
            
            // Forward follows the facing direction, while Up, Down, Left and Right move in a fixed
            // grid direction and the resulting pose faces that way.
            case CommandDetails.CommandActions.Forward:
                onFinished(CheckForwardAction(playerCurrentPos, playerCurrentPos.direction));
                break;
            
            case CommandDetails.CommandActions.Up:
                onFinished(CheckForwardAction(playerCurrentPos, GameMapGeneralInfo.Direction.Up));
                break;
            
            case CommandDetails.CommandActions.Down:
                onFinished(CheckForwardAction(playerCurrentPos, GameMapGeneralInfo.Direction.Down));
                break;
            
            case CommandDetails.CommandActions.Left:
                onFinished(CheckForwardAction(playerCurrentPos, GameMapGeneralInfo.Direction.Left));
                break;
            
            case CommandDetails.CommandActions.Right:
                onFinished(CheckForwardAction(playerCurrentPos, GameMapGeneralInfo.Direction.Right));
                break;
            
            case CommandDetails.CommandActions.Jump:
                onFinished(CheckJumpAction(playerCurrentPos));
                break;

            // Collect is the only branch whose callback may arrive later, when the subclass's
            // lookup finishes.
            case CommandDetails.CommandActions.Collect:
                CheckCollectAction(playerCurrentPos, onFinished);
                break;
            
            default:
                // loop, if are handled elsewhere. Do not do anything in this case.
                break;
        }
    }
    
    /// <summary>
    /// Up is +y, Right +x, Down -y and Left -x, with z (the level) unchanged: from (2,3,0) Right
    /// gives (3,3,0). A value outside the enum returns the same cell.
    /// </summary>
    protected Position GetAdjacentTilePosition(Position currentTileCoordinates, GameMapGeneralInfo.Direction direction) 
    {
        switch (direction)
        {
            case GameMapGeneralInfo.Direction.Up:
                return Position.Add(currentTileCoordinates, 0, 1, 0);
            
            case GameMapGeneralInfo.Direction.Right:
                return Position.Add(currentTileCoordinates, 1, 0, 0);
            
            case GameMapGeneralInfo.Direction.Down:
                return Position.Add(currentTileCoordinates, 0, -1, 0);
            
            case GameMapGeneralInfo.Direction.Left:
                return Position.Add(currentTileCoordinates, -1, 0, 0);
            
            default:
                return currentTileCoordinates;
        }
    }
    
    /// <summary>
    /// Turning never looks at tiles, so it always succeeds and keeps the position.
    /// </summary>
    protected GameMapGeneralInfo.PlayerActionDetails CheckRotateAction(GameMapGeneralInfo.PlayerPositionAndDirection currentPos, 
        bool isTurnLeft)
    {
        GameMapGeneralInfo.Direction newDirection = GameMapGeneralInfo.GetRotatedDirection(currentPos.direction, isTurnLeft);

        GameMapGeneralInfo.PlayerPositionAndDirection destPos = new GameMapGeneralInfo.PlayerPositionAndDirection();
        destPos.position = currentPos.position;
        destPos.direction = newDirection;

        GameMapGeneralInfo.PlayerActionSituation situation = GameMapGeneralInfo.PlayerActionSituation.RotateLeft;
        if (!isTurnLeft)
        {
            situation = GameMapGeneralInfo.PlayerActionSituation.RotateRight;
        }
        
        return new GameMapGeneralInfo.PlayerActionDetails(destPos, situation);
    }

    /// <summary>
    /// destPos is always the adjacent cell at the current level, even when the outcome is a fall or
    /// a wall hit, so the caller gets the target of the attempted step.
    /// </summary>
    protected GameMapGeneralInfo.PlayerActionDetails CheckForwardAction(GameMapGeneralInfo.PlayerPositionAndDirection currentPos,
        GameMapGeneralInfo.Direction goForwardDirection)
    {
        Position forwardTilePos = GetAdjacentTilePosition(currentPos.position, goForwardDirection);
        
        GameMapGeneralInfo.PlayerPositionAndDirection destPos = new GameMapGeneralInfo.PlayerPositionAndDirection();
        destPos.position = forwardTilePos;
        destPos.direction = goForwardDirection;
        
        WalkableStatus walkableRes = CheckIsPositionWalkable(forwardTilePos);

        switch (walkableRes)
        {
            case WalkableStatus.Walkable:
                return new GameMapGeneralInfo.PlayerActionDetails(destPos, 
                    GameMapGeneralInfo.PlayerActionSituation.Forward);
            
            // A broken or switch-and-door tile that is currently blocked counts as water.
            case WalkableStatus.NonWalkable:
                return new GameMapGeneralInfo.PlayerActionDetails(destPos, 
                    GameMapGeneralInfo.PlayerActionSituation.FallToWater);
            
            case WalkableStatus.NoTile:
                {
                    // Iterate tile dictionary to check whether it exist a position whose x and y are same to forwardTilePos
                    // No walkable tile on same level, then check above and below level
                    Position otherTilePosInSameVerticalLevel = GetTilePositionAboveOrBelow(forwardTilePos);

                    // No more tiles at this vertical axis
                    if (otherTilePosInSameVerticalLevel == null)
                    {
                        return new GameMapGeneralInfo.PlayerActionDetails(destPos, 
                            GameMapGeneralInfo.PlayerActionSituation.FallToWater);
                    }

                    // Only a walkable tile elsewhere in the column decides between wall and
                    // ground: with forward cell (3,3,0), a tile at (3,3,1) gives HitWall and one
                    // at (3,3,-1) gives FallToGround; a blocked tile there still yields
                    // FallToWater.
                    walkableRes = CheckIsPositionWalkable(otherTilePosInSameVerticalLevel);
                    switch (walkableRes)
                    {
                        case WalkableStatus.Walkable:
                            if (otherTilePosInSameVerticalLevel.z > forwardTilePos.z)
                            {
                                return new GameMapGeneralInfo.PlayerActionDetails(destPos,
                                    GameMapGeneralInfo.PlayerActionSituation.HitWall);
                            }
                            return new GameMapGeneralInfo.PlayerActionDetails(destPos,
                                GameMapGeneralInfo.PlayerActionSituation.FallToGround);

                        case WalkableStatus.NoTile:  // Impossible
                        case WalkableStatus.NonWalkable: // Impossible
                        default:
                            return new GameMapGeneralInfo.PlayerActionDetails(destPos, 
                                GameMapGeneralInfo.PlayerActionSituation.FallToWater);
                    }
                }

            default:
                // Impossible
                return new GameMapGeneralInfo.PlayerActionDetails(destPos, 
                    GameMapGeneralInfo.PlayerActionSituation.FallToWater);
        }
    }

    /// <summary>
    /// Jumping always goes in the facing direction, and unlike walking it can move the player one
    /// level up or down.
    /// </summary>
    protected GameMapGeneralInfo.PlayerActionDetails CheckJumpAction(GameMapGeneralInfo.PlayerPositionAndDirection currentPos)
    {
        Position forwardTilePos = GetAdjacentTilePosition(currentPos.position, currentPos.direction);
        
        GameMapGeneralInfo.PlayerPositionAndDirection destPos = new GameMapGeneralInfo.PlayerPositionAndDirection();
        destPos.position = forwardTilePos;
        destPos.direction = currentPos.direction;
        
        // Check whether exist tile on same vertical axis
        if (GetIsTileExist(forwardTilePos))
        {
            // Any tile at the same level counts here, whatever its walkability, because only
            // existence is checked.
            return new GameMapGeneralInfo.PlayerActionDetails(destPos, 
                GameMapGeneralInfo.PlayerActionSituation.JumpToSameLevel);
        }

        // No walkable tile on same level, then check above and below level
        Position otherTilePosInSameVerticalLevel = GetTilePositionAboveOrBelow(forwardTilePos);

        // No more tiles at this vertical axis
        if (otherTilePosInSameVerticalLevel == null)
        {
            return new GameMapGeneralInfo.PlayerActionDetails(destPos, 
                GameMapGeneralInfo.PlayerActionSituation.FallToWater);
        }

        // The column tile is the first one tileDict enumerates with the same x and y, so with
        // several levels in one column the result depends on that order.
        WalkableStatus walkableRes = CheckIsPositionWalkable(otherTilePosInSameVerticalLevel);
        switch (walkableRes)
        {
            case WalkableStatus.Walkable:
                // Compared with forward cell (3,3,0): a tile at z=1 gives JumpUp to (3,3,1), z=-1
                // gives JumpDown to (3,3,-1), z=2 or higher gives HitWall at the same-level cell,
                // and z=-2 or lower reaches FallToGround.
                if (otherTilePosInSameVerticalLevel.z == forwardTilePos.z + 1)
                {
                    GameMapGeneralInfo.PlayerPositionAndDirection destPosWithUpFloor = new GameMapGeneralInfo.PlayerPositionAndDirection();
                    destPosWithUpFloor.position = Position.Add(forwardTilePos, 0, 0, 1);
                    destPosWithUpFloor.direction = currentPos.direction;
                    
                    return new GameMapGeneralInfo.PlayerActionDetails(destPosWithUpFloor,
                        GameMapGeneralInfo.PlayerActionSituation.JumpUp);
                }
                else if (otherTilePosInSameVerticalLevel.z == forwardTilePos.z - 1)
                {
                    GameMapGeneralInfo.PlayerPositionAndDirection destPosWithDownFloor = new GameMapGeneralInfo.PlayerPositionAndDirection();
                    destPosWithDownFloor.position = Position.Add(forwardTilePos, 0, 0, -1);
                    destPosWithDownFloor.direction = currentPos.direction;
                    
                    return new GameMapGeneralInfo.PlayerActionDetails(destPosWithDownFloor,
                        GameMapGeneralInfo.PlayerActionSituation.JumpDown);
                }
                else if (otherTilePosInSameVerticalLevel.z > forwardTilePos.z + 1)
                {
                    return new GameMapGeneralInfo.PlayerActionDetails(destPos,
                        GameMapGeneralInfo.PlayerActionSituation.HitWall);
                }
                
                return new GameMapGeneralInfo.PlayerActionDetails(destPos,
                    GameMapGeneralInfo.PlayerActionSituation.FallToGround);

            case WalkableStatus.NoTile:  // Impossible
            case WalkableStatus.NonWalkable: // Impossible
            default:
                return new GameMapGeneralInfo.PlayerActionDetails(destPos, 
                    GameMapGeneralInfo.PlayerActionSituation.FallToWater);
        }
    }

    /// <summary>
    /// The pose never changes and nothing is removed here; Fire, MagicBox, None or any other type
    /// reported by the subclass ends as Idle.
    /// </summary>
    protected void CheckCollectAction(GameMapGeneralInfo.PlayerPositionAndDirection currentPos, 
        Action<GameMapGeneralInfo.PlayerActionDetails> onFinished)
    {
        Action<GameMapGeneralInfo.CollectableType> onCollectableTypeFinished =
            (GameMapGeneralInfo.CollectableType collectableType) =>
        {
            switch (collectableType)
            {
                case GameMapGeneralInfo.CollectableType.GoodCrystal:
                    onFinished(new GameMapGeneralInfo.PlayerActionDetails(currentPos, 
                        GameMapGeneralInfo.PlayerActionSituation.CollectGoodCrystal));
                    break;
                
                case GameMapGeneralInfo.CollectableType.BadCrystal:
                    onFinished(new GameMapGeneralInfo.PlayerActionDetails(currentPos, 
                        GameMapGeneralInfo.PlayerActionSituation.CollectBadCrystal));
                    break;
                
                default:
                    onFinished(new GameMapGeneralInfo.PlayerActionDetails(currentPos, 
                        GameMapGeneralInfo.PlayerActionSituation.Idle));
                    break;
            }
        };
        
        CheckCollectableTypeByPlayer(currentPos.position, onCollectableTypeFinished);
    }
    
    #region Utils
    
    // switch & Door pass / blocked
    public void UpdateTileWalkable(Position tilePosition, bool isWalkable)
    {
        // Adds or removes only when the state actually changes, so repeated calls with the same
        // flag leave the list unchanged and no position is listed twice.
        if (nonWalkableTileList.Contains(tilePosition))
        {
            if (isWalkable)
            {
                nonWalkableTileList.Remove(tilePosition);
            }
        }
        else
        {
            if (!isWalkable)
            {
                nonWalkableTileList.Add(tilePosition);
            }
        }
    }

    /// <summary>
    /// None maps to NoTile; Broken and SwitchAndDoor depend on nonWalkableTileList; every other
    /// type, Obstacle and SingleModeEndPoint included, counts as Walkable here.
    /// </summary>
    protected WalkableStatus CheckIsPositionWalkable(Position position)
    {
        var tileType = GetTileType(position);
        
        switch (tileType)
        {
            case GameMapGeneralInfo.TileTypeV2.None:
                return WalkableStatus.NoTile;
            
            // For Broken Tile & Switch & Door, need check whether position is in non-walkable list
            case GameMapGeneralInfo.TileTypeV2.Broken:
            case GameMapGeneralInfo.TileTypeV2.SwitchAndDoor:
            {
                bool isNonWalkable = nonWalkableTileList.Contains(position);
                if (isNonWalkable)
                {
                    return WalkableStatus.NonWalkable;
                }
                return WalkableStatus.Walkable;
            }
            
            default:
                return WalkableStatus.Walkable;
        }
    }
    
    /// <summary>
    /// Called with the cell the player leaves; only cells registered in brokenTilesDict react, and
    /// this method does not change nonWalkableTileList.
    /// </summary>
    public void PostLeavingActionFromTile(Position pos)
    {
        bool isBrokenTile = brokenTilesDict.Keys.Contains(pos);
        if (!isBrokenTile)
        {
            return;
        }
        brokenTilesDict[pos].BreakFloor();
    }
    
    /// <summary>
    /// Checks existence only, regardless of tile type or walkability; CheckJumpAction relies on
    /// this where the walking check uses CheckIsPositionWalkable.
    /// </summary>
    protected bool GetIsTileExist(Position position)
    {
        return tileDict.ContainsKey(position);
    }
    
    /// <summary>
    /// Returns the None sentinel instead of throwing when the cell has no tile.
    /// </summary>
    protected GameMapGeneralInfo.TileTypeV2 GetTileType(Position position)
    {
        if (!GetIsTileExist(position))
        {
            return GameMapGeneralInfo.TileTypeV2.None;
        }

        return tileDict[position];
    }

    /// <summary>
    /// Linear scan over all tiles; returns null when no tile shares the x,y, and also when the
    /// first match it meets is at the same z.
    /// </summary>
    protected Position GetTilePositionAboveOrBelow(Position position)
    {
        foreach (var tile in tileDict)
        {
            bool isSameCoorOnXY = Position.CheckIsSameXYCoor(tile.Key, position);
            if (isSameCoorOnXY)
            {
                bool isOnSameVerticalPosition = tile.Key.z == position.z;
                if (isOnSameVerticalPosition)
                {
                    return null;
                }
                return tile.Key;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null when the cell has no collectable.
    /// </summary>
    public CollectableItem GetCollectableItem(Position position)
    {
        if (collectableDict.ContainsKey(position))
        {
            return collectableDict[position];
        }
        return null;
    }
    
    /// <summary>
    /// Does nothing when the cell is empty; otherwise destroys the item's GameObject, drops the
    /// entry so later lookups report None, and asks Unity to unload assets no longer referenced.
    /// </summary>
    public void DestroyCollectable(Position position)
    {
        CollectableItem item = GetCollectableItem(position);
        if (item != null)
        {
            Destroy(item.gameObject);
            collectableDict.Remove(position);
            Resources.UnloadUnusedAssets();
        }
    }
    
    /// <summary>
    /// Synchronous lookup straight from collectableDict, bypassing the subclass's
    /// CheckCollectableTypeByPlayer.
    /// </summary>
    protected GameMapGeneralInfo.CollectableType CheckCollectableTypeImmediate(Position position)
    {
        CollectableItem item = GetCollectableItem(position);
        if (item != null)
        {
            return item.collectableType;
        }
        return GameMapGeneralInfo.CollectableType.None;
    }

    /// <summary>
    /// Only the GoodCrystal case inspects the current cell; the others test the cell beside or
    /// ahead of the player without turning, e.g. facing Up at (2,2,0), CanGoLeft checks (1,2,0) and
    /// CanGoRight checks (3,2,0).
    /// </summary>
    public bool CheckIfCondition(GameMapGeneralInfo.PlayerPositionAndDirection currentPos, CommandDetails.IfTypeEnum ifType)
    {
        Position checkPosition = currentPos.position;
        
        switch (ifType)
        {
            case CommandDetails.IfTypeEnum.GoodCrystal:
            {
                var goodCrystal = CheckCollectableTypeImmediate(checkPosition);
                return goodCrystal == GameMapGeneralInfo.CollectableType.GoodCrystal;
            } 
         
            case CommandDetails.IfTypeEnum.CanGoLeft:
                checkPosition = GetAdjacentTilePosition(currentPos.position, 
                    GameMapGeneralInfo.GetRotatedDirection(currentPos.direction, true));
                break;
            
            case CommandDetails.IfTypeEnum.CanGoRight:
                checkPosition = GetAdjacentTilePosition(currentPos.position, 
                    GameMapGeneralInfo.GetRotatedDirection(currentPos.direction, false));
                break;
            
            // CantGoForward checks the cell ahead, and its result is inverted below.
            case CommandDetails.IfTypeEnum.CantGoForward:
                checkPosition = GetAdjacentTilePosition(currentPos.position, 
                    currentPos.direction);
                break;
            
            default:
            {
                Debug.LogError("Haven't implement logic for this case. Return false.");
                return false;
            }
        }

        // Only Walkable passes, so an empty cell or a blocked tile is not walkable; tiles on other
        // levels are not considered, unlike in the movement checks.
        bool isWalkable = CheckIsPositionWalkable(checkPosition) == WalkableStatus.Walkable;
        // Check can_go_forward
        if (ifType == CommandDetails.IfTypeEnum.CantGoForward)
        {
            return !isWalkable;
        }

        return isWalkable;
    }

    /// <summary>
    /// Uses localPosition, so the result is relative to the object's parent rather than world
    /// space.
    /// </summary>
    public Position GetGameObjectGridPosition(GameObject gameObject)
    {
        return ConvertToGridPosition(gameObject.transform.localPosition);
    }

    #endregion
    
    /// <summary>
    /// Copies the tile entries into a new dictionary, so later changes to the map data's own
    /// dictionary do not reach tileDict; nonWalkableTileList, collectableDict and brokenTilesDict
    /// are left as they were.
    /// </summary>
    public virtual void InitMap(LCMapDataInfo mapDataInfo)
    {
        this.mapDataInfo = mapDataInfo;
        
        tileDict.Clear();
        
        Dictionary<Position, GameMapGeneralInfo.TileTypeV2> dict = mapDataInfo.GetTileDict()
            .ToDictionary(u => u.Key, u => u.Value);
        
        tileDict = dict;
    }
}
