/*
 * Plans command sequences of forward steps, turns, collects and stops for players moving on a
 * grid, where a position carries x, y and, inside the search, a heading in z. Three planners share
 * the class. FindBestSolutionApprox is a greedy walker that steers toward a target, steps around
 * obstacles and simplifies its commands through a letter-string rewrite. Solve is a best-first
 * search over GridMap cells, one per tile and heading, whose parent chain GetPath turns back into
 * commands. SolveCollab is a two-player tick simulation that keeps choosing targets with
 * FindNearestTarget and feeds greedy command queues to each Player, and the greedy walker also
 * serves as the distance estimate for the search, for crystal order and for target choice. Every
 * search gets a fresh GridMap because Solve writes costs and parents into its cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SolutionSet
{
    /// <summary>
    /// Runtime state of one participant in the two-player mode. Each SolveCollab tick calls
    /// MoveCharater, which moves the front of cmdQueueList into cmdRecordList and updates the
    /// position or heading.
    /// </summary>
    [Serializable]
    public class Player
    {
        /// <summary>
        /// A struct value: the update methods below change a copy and assign it back.
        /// </summary>
        public GameMapGeneralInfo.PlayerPositionAndDirection playerRuntimePosAndDir;
        /// <summary>
        /// Question or answer the player is heading for; null means SolveCollab must pick a new
        /// target for this player.
        /// </summary>
        public QuestionAndAnswer targetQAObj;
        /// <summary>
        /// Every command actually executed, one per simulated tick and Stop for idle ticks;
        /// FindBestSolutionForGame2 returns this list for the player.
        /// </summary>
        public List<CommandDetails.CommandActions> cmdRecordList = new List<CommandDetails.CommandActions>();
        /// <summary>
        /// Pending commands toward targetQAObj; SetBothTarget or SetTarget replaces it with a new
        /// route and MoveCharater consumes it from the front.
        /// </summary>
        public List<CommandDetails.CommandActions> cmdQueueList = new List<CommandDetails.CommandActions>();

        public Player(Position initPos, GameMapGeneralInfo.Direction initDir)
        {
            playerRuntimePosAndDir = default;
            playerRuntimePosAndDir.position = initPos;
            playerRuntimePosAndDir.direction = initDir;
        }
        /// <summary>
        /// Shifts x and y by the deltas and keeps z; MoveCharater passes unit steps such as (0, 1)
        /// for Up.
        /// </summary>
        public void UpdatePlayerRuntimePosition(int deltaX, int deltaY)
        {
            GameMapGeneralInfo.PlayerPositionAndDirection newPos = playerRuntimePosAndDir;
            newPos.position = new Position(newPos.position.x + deltaX, newPos.position.y + deltaY, newPos.position.z);
            playerRuntimePosAndDir = newPos;
        }
        public void UpdatePlayerRuntimeDirection(GameMapGeneralInfo.Direction newDir)
        {
            GameMapGeneralInfo.PlayerPositionAndDirection newPos = playerRuntimePosAndDir;
            newPos.direction = newDir;
            playerRuntimePosAndDir = newPos;
        }
    }


    /// <summary>
    /// Heading the commands assume at the start; FindBestSolutionForGame1 compares results across
    /// every value of it.
    /// </summary>
    private GameMapGeneralInfo.Direction startDirection;
    /// <summary>
    /// Commands in execution order; FindBestSolutionApprox assigns a rebuilt list to this field
    /// after each rewrite pass.
    /// </summary>
    private List<CommandDetails.CommandActions> solutionCmdList;
    /// <summary>
    /// Board markers from the greedy walker: one starting marker, a footstep marker for each
    /// position left behind other than the start, and a goal marker. Search results keep it empty.
    /// </summary>
    private List<ARBoardCoreGameManagerBase.TrackerComponent> solutionTrackerList;

    /// <summary>
    /// Cells of a search result, start first; each cell's z is a heading, which is how
    /// FindSuggestedSolnForCreativeSpace reads the heading on arrival.
    /// </summary>
    private List<Cell> solutionPath;

    /// <summary>
    /// Only the direction-only constructor sets these flags, starting them true; results from the
    /// other constructors report false.
    /// </summary>
    private bool isAllCrystalReachable;
    private bool isEndPointReachable;


    /// <summary>
    /// Used by the greedy walker; the path stays empty.
    /// </summary>
    private SolutionSet(GameMapGeneralInfo.Direction startDirection, List<CommandDetails.CommandActions> solutionCmdList, List<ARBoardCoreGameManagerBase.TrackerComponent> solutionTrackerList)
    {
        this.startDirection = startDirection;
        this.solutionCmdList = solutionCmdList;
        this.solutionTrackerList = solutionTrackerList;

        this.solutionPath = new List<Cell>();
    }
    /// <summary>
    /// Used by GetPath for search results; the tracker list stays empty.
    /// </summary>
    private SolutionSet(GameMapGeneralInfo.Direction startDirection, List<CommandDetails.CommandActions> solutionCmdList, List<Cell> solutionCellList)
    {
        this.startDirection = startDirection;
        this.solutionCmdList = solutionCmdList;

        this.solutionTrackerList = new List<ARBoardCoreGameManagerBase.TrackerComponent>();
        this.solutionPath = solutionCellList;
    }
    /// <summary>
    /// Used to gather the creative-space result; tracker list and path are left null, and the
    /// reachability flags start true until a failed leg clears one.
    /// </summary>
    private SolutionSet(GameMapGeneralInfo.Direction startDirection)
    {
        this.startDirection = startDirection;
        this.solutionCmdList = new List<CommandDetails.CommandActions>();
        this.isAllCrystalReachable = true;
        this.isEndPointReachable = true;
    }

    public GameMapGeneralInfo.Direction GetStartDirection()
    {
        return this.startDirection;
    }
    public List<CommandDetails.CommandActions> GetSolutionCmdList()
    {
        return this.solutionCmdList;
    }
    public List<ARBoardCoreGameManagerBase.TrackerComponent> GetSolutionTrackerList()
    {
        return this.solutionTrackerList;
    }
    public List<Cell> GetSolutionPath()
    {
        return this.solutionPath;
    }
    public bool GetIsAllCrystalReachable()
    {
        return this.isAllCrystalReachable;
    }
    public bool GetIsEndPointReachable()
    {
        return this.isEndPointReachable;
    }


    /// <summary>
    /// Concatenates one leg's commands onto the running result, as the creative-space planner does
    /// for each crystal and for the end point.
    /// </summary>
    private void AppendCommandList(List<CommandDetails.CommandActions> appendCmdList)
    {
        this.solutionCmdList.AddRange(appendCmdList);
    }


    /// <summary>
    /// Runs the greedy walker from each start heading, without obstacles, and keeps one result per
    /// the rule below; on a full tie the heading that comes earlier in enum order stays, because
    /// the comparisons are strict.
    /// </summary>
    public static SolutionSet FindBestSolutionForGame1(Position startPointPos, Position endPointPos)
    {
        SolutionSet finalSolnSet = null;

        foreach (GameMapGeneralInfo.Direction startDirection in System.Enum.GetValues(typeof(GameMapGeneralInfo.Direction)))
        {
            SolutionSet currentSolnSet = FindBestSolutionApprox(startPointPos, endPointPos, startDirection);

            // Fewest trackers wins, then fewest commands. Example: 5 trackers with 9 commands
            // beats 5 trackers with 11 commands, and loses to 4 trackers with any command count.
            if (finalSolnSet == null || currentSolnSet.GetSolutionTrackerList().Count < finalSolnSet.GetSolutionTrackerList().Count || (currentSolnSet.GetSolutionTrackerList().Count == finalSolnSet.GetSolutionTrackerList().Count && currentSolnSet.GetSolutionCmdList().Count < finalSolnSet.GetSolutionCmdList().Count))
            {
                finalSolnSet = currentSolnSet;
            }
        }

        return finalSolnSet;
    }

    /// <summary>
    /// Two-player mode: builds a Board from the per-side question and answer lists, places the
    /// players, simulates the game in SolveCollab and returns each player's per-tick command record
    /// in player order.
    /// </summary>
    public static List<CommandDetails.CommandActions>[] FindBestSolutionForGame2(List<QuestionAndAnswer>[] arrayOfQuestionListBySide, List<QuestionAndAnswer>[] arrayOfAnswerListBySide, GameMapGeneralInfo.PlayerPositionAndDirection[] arrayOfPlayersInitPosAndDir)
    {
        Board board = new Board(arrayOfQuestionListBySide, arrayOfAnswerListBySide);
        // Exactly two slots; initial positions beyond the second are ignored by the loop bound.
        Player[] finalArrayOfPlayers = new Player[2];
        for (int i = 0; i < arrayOfPlayersInitPosAndDir.Length && i < finalArrayOfPlayers.Length; i++)
        {
            finalArrayOfPlayers[i] = new Player(arrayOfPlayersInitPosAndDir[i].position, arrayOfPlayersInitPosAndDir[i].direction);
        }
        // The board dump and the result summary are produced only in debug builds; the simulation
        // runs either way.
        if (Debug.isDebugBuild)
        {
            Debug.Log(board.ToString(finalArrayOfPlayers.Select(u => u.playerRuntimePosAndDir).ToArray()));
        }
        // SolveCollab changes both players and the board's collected lists, which the debug output
        // below reads.
        int steps = SolutionSet.SolveCollab(board, finalArrayOfPlayers);

        if (Debug.isDebugBuild)
        {
            Debug.Log("RESULTS:");
            Debug.Log("Steps: " + steps);
            Debug.Log("P1: " + SolutionSet.GetStringFromCmdList(finalArrayOfPlayers[0].cmdRecordList));
            Debug.Log("P2: " + SolutionSet.GetStringFromCmdList(finalArrayOfPlayers[1].cmdRecordList));
            string questionsCollectedStr = "";
            for (int i = 0; i < board.collectedQuestionList.Count; i++)
            {
                questionsCollectedStr += board.collectedQuestionList[i].id;
                if (i < board.collectedQuestionList.Count - 1)
                    questionsCollectedStr += ", ";
            }
            Debug.Log("Questions collected: [" + questionsCollectedStr + "]");
            string answersCollectedStr = "";
            for (int i = 0; i < board.collectedAnswerList.Count; i++)
            {
                answersCollectedStr += board.collectedAnswerList[i].id;
                if (i < board.collectedAnswerList.Count - 1)
                    answersCollectedStr += ", ";
            }
            Debug.Log("Answers collected: [" + answersCollectedStr + "]");
            Debug.Log(board.ToString(finalArrayOfPlayers.Select(u => u.playerRuntimePosAndDir).ToArray()));
        }

        // Both record lists hold one entry per simulated tick, because each tick calls
        // MoveCharater once per player.
        return finalArrayOfPlayers.Select(u => u.cmdRecordList).ToArray();
    }
    /// <summary>
    /// Derives the grid size from the largest tile coordinates, the start from the first player
    /// start entry and the end from a SingleModeEndPoint tile, then searches a width by height
    /// rectangle with obstacle tiles blocked.
    /// </summary>
    public static SolutionSet FindBestSolutionForGame3(LCMapDataInfo mapDataInfo)
    {
        Dictionary<Position, GameMapGeneralInfo.TileTypeV2> tileDict = mapDataInfo.GetTileDict();


        // Example: tiles with x from 0 to 6 give width 7; coordinates absent from the dictionary
        // still get grid cells, since the rectangle is filled.
        int width = tileDict.Keys.Max((Position pos) => pos.x) + 1;
        int height = tileDict.Keys.Max((Position pos) => pos.y) + 1;

        GameMapGeneralInfo.PlayerPositionAndDirection startPosAndDir = mapDataInfo.GetPlayerStartPosList()[0];

        // FirstOrDefault yields null when there is no end tile, which the null check below
        // catches.
        Position endPointPos = tileDict.Where(pair => pair.Value == GameMapGeneralInfo.TileTypeV2.SingleModeEndPoint).Select(pair => pair.Key).FirstOrDefault();

        // Only Obstacle tiles block movement here; every other tile type, and every gap in the
        // dictionary, is walkable in the rectangular grid.
        List<Position> obstaclePosList = new List<Position>(tileDict.Where(pair => pair.Value == GameMapGeneralInfo.TileTypeV2.Obstacle).Select(pair => pair.Key));

        if (height <1 || width < 1)
        {
            Debug.LogError("invalid width or height");
            return null;
        }
        if (endPointPos == null)
        {
            Debug.LogError("end point position invalid");
            return null;
        }

        // Returns null when no path exists, as Solve does.
        return FindBestSolutionAStarModified(width, height, startPosAndDir.position, endPointPos, startPosAndDir.direction, obstaclePosList);
    }
    /// <summary>
    /// Same search with caller-supplied bounds; a null obstacle list is treated as empty.
    /// </summary>
    public static SolutionSet FindBestSolutionForGame3(int width, int height, Position startPointPos, Position endPointPos, GameMapGeneralInfo.Direction startDirection, List<Position> obstaclePosList)
    {
        return FindBestSolutionAStarModified(width, height, startPointPos, endPointPos, startDirection, obstaclePosList);
    }
    /// <summary>
    /// Gathers walkable tiles, obstacles, good crystal positions, the first start entry and the
    /// first end tile from the map, then hands them to the list-based overload.
    /// </summary>
    public static SolutionSet FindSuggestedSolnForCreativeSpace(LCMapDataInfo mapDataInfo)
    {
        List<Position> tilesPosList = new List<Position>();
        List<Position> obstaclePosList = new List<Position>();
        Dictionary<Position, GameMapGeneralInfo.TileTypeV2> tileDict = mapDataInfo.GetTileDict();
        foreach (KeyValuePair<Position, GameMapGeneralInfo.TileTypeV2> pair in tileDict)
        {
            switch (pair.Value)
            {
                // Only Normal and SingleModeEndPoint tiles become cells of the search grid; any
                // other tile type is absent from it and cannot be entered, unlike the rectangular
                // Game 3 grid.
                case GameMapGeneralInfo.TileTypeV2.Normal:
                case GameMapGeneralInfo.TileTypeV2.SingleModeEndPoint:
                    tilesPosList.Add(pair.Key);
                    break;
                case GameMapGeneralInfo.TileTypeV2.Obstacle:
                    obstaclePosList.Add(pair.Key);
                    break;
                default:
                    break;
            }
        }
        // Only GoodCrystal collectables are routed through; other collectable types are ignored.
        List<Position> crystalPosList = mapDataInfo.GetCollectablePosListByType(GameMapGeneralInfo.CollectableType.GoodCrystal);

        GameMapGeneralInfo.PlayerPositionAndDirection startPosAndDir = mapDataInfo.GetPlayerStartPosList()[0];

        Position endPointPos = tileDict.Where(pair => pair.Value == GameMapGeneralInfo.TileTypeV2.SingleModeEndPoint).Select(pair => pair.Key).ToList()[0];
        if(endPointPos == null)
        {
            Debug.LogError("end point position invalid");
            return null;
        }
        return FindSuggestedSolnForCreativeSpace(tilesPosList, startPosAndDir.position, endPointPos, startPosAndDir.direction, obstaclePosList, crystalPosList);
    }
    /// <summary>
    /// Greedy tour: picks the crystal with the smallest obstacle-free estimate from the current
    /// tile and heading, searches an exact path to it on the tile grid, appends that path plus
    /// Collect, and repeats; then it searches a path to the end point. A failed crystal leg stops
    /// the tour and clears isAllCrystalReachable, but the end leg is still tried from where the
    /// tour stopped; a failed end leg clears isEndPointReachable and keeps the commands gathered so
    /// far.
    /// </summary>
    public static SolutionSet FindSuggestedSolnForCreativeSpace(List<Position> tilesPosList, Position startPointPos, Position endPointPos, GameMapGeneralInfo.Direction startDirection, List<Position> obstaclePosList, List<Position> crystalPosList)
    {
        SolutionSet solutionSet = new SolutionSet(startDirection);


        Position currPos = startPointPos;
        GameMapGeneralInfo.Direction currDir = startDirection;

        // The end tile is blocked only during crystal legs, so a route to a crystal cannot pass
        // over the end; the copy leaves the caller's list open for the final leg. The end stays
        // open when it is also the start tile.
        List<Position> obstaclePosListToFind = new List<Position>(obstaclePosList);
        if (endPointPos != startPointPos)
            obstaclePosListToFind.Add(endPointPos);
        // The caller's crystal list is consumed: each reached crystal is removed from it, so it is
        // empty after a full tour.
        while (crystalPosList != null && crystalPosList.Count > 0)
        {
            // Only a crystal whose estimate is below 71 commands can be picked; among equal
            // estimates the earlier one in the list wins.
            int minStepsToCrystal = 71;
            Position nearestCrystalPos = null;

            foreach (Position crystalPos in crystalPosList)
            {
                // The estimate is the greedy walker's command count with no obstacles, so turns
                // count as well as steps. Example: a crystal two tiles straight ahead scores 2
                // (FF), one two tiles directly behind scores 4 (LLFF).
                int stepsToCrystal = ComputeDistance(crystalPos, currPos, currDir);
                if (stepsToCrystal < minStepsToCrystal)
                {
                    minStepsToCrystal = stepsToCrystal;
                    nearestCrystalPos = crystalPos;
                }
            }

            // A fresh grid is built for each leg because Solve writes costs and parents into the
            // cells.
            SolutionSet toCrystalSolnSet = Solve(new GridMap(tilesPosList, obstaclePosListToFind, currDir, currPos, nearestCrystalPos));

            if (toCrystalSolnSet == null)
            {
                Debug.LogError("not accessible to crystal at " + nearestCrystalPos);
                solutionSet.isAllCrystalReachable = false;
                break;
            }

            // Collect is added right after the last move, so it runs on the crystal tile.
            solutionSet.AppendCommandList(toCrystalSolnSet.GetSolutionCmdList());
            solutionSet.AppendCommandList(new List<CommandDetails.CommandActions>() { CommandDetails.CommandActions.Collect });

            currPos = nearestCrystalPos;
            // The heading on arrival comes from the z of the final path cell, so the next leg
            // starts facing the way this one ended.
            currDir = (GameMapGeneralInfo.Direction)toCrystalSolnSet.GetSolutionPath().Last().position.z;


            crystalPosList.Remove(nearestCrystalPos);
        }


        // The final leg uses the caller's obstacle list, so the end tile can be entered.
        SolutionSet toEndPointSolnSet = Solve(new GridMap(tilesPosList, obstaclePosList, currDir, currPos, endPointPos));
        if (toEndPointSolnSet == null)
        {
            Debug.LogError("not accessible end point");
            solutionSet.isEndPointReachable = false;
        }
        else
        {
            solutionSet.AppendCommandList(toEndPointSolnSet.GetSolutionCmdList());
        }

        return solutionSet;
    }
    /// <summary>
    /// Wraps Solve on a rectangular grid; a null obstacle list becomes an empty one.
    /// </summary>
    private static SolutionSet FindBestSolutionAStarModified(int width, int height, Position startPointPos, Position endPointPos, GameMapGeneralInfo.Direction startDirection, List<Position> obstaclePosList = null)
    {
        return Solve(new GridMap(width, height, (obstaclePosList == null ? new List<Position>() : obstaclePosList), startDirection, startPointPos, endPointPos));
    }
    /// <summary>
    /// Greedy walker with no search: it first turns away from facing directly opposite the target,
    /// then loops, lining up with the target's row or column, stepping forward and stepping
    /// sideways when the next tile is an obstacle. After every step it rewrites the command list as
    /// letters to cancel wasted turns. FindCommands and ComputeDistance reuse it as route planner
    /// and cost estimate.
    /// </summary>
    private static SolutionSet FindBestSolutionApprox(Position startPointPos, Position endPointPos, GameMapGeneralInfo.Direction startDirection, List<Position> obstaclePosList = null)
    {
        SolutionSet solutionSet = new SolutionSet(startDirection, new List<CommandDetails.CommandActions>(), new List<ARBoardCoreGameManagerBase.TrackerComponent>()
        {
            { new ARBoardCoreGameManagerBase.TrackerComponent( ARBoardVariable.TrackerType.SpaceWalk_Starting, new GameMapGeneralInfo.PlayerPositionAndDirection(startPointPos, startDirection))}
        });


        GameMapGeneralInfo.PlayerPositionAndDirection currPosAndDir = default;
        currPosAndDir.position = startPointPos;
        currPosAndDir.direction = startDirection;


        // Example: from (1, 1) to (3, 0), deltaX is 2 and deltaY is -1.
        int deltaX = endPointPos.x - startPointPos.x, deltaY = endPointPos.y - startPointPos.y;


        // The four branches handle a start that faces straight away from the target on one axis:
        // one quarter turn toward the target's side on the other axis, or two left turns when the
        // target lies directly behind. Other start headings are left as they are.
        if (deltaX < 0 && currPosAndDir.direction == GameMapGeneralInfo.Direction.Right)
        {
            if (deltaY > 0)
            {
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
            }
            else if (deltaY < 0)
            {
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, false);
            }
            else
            {
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
            }
        }
        else if (deltaX > 0 && currPosAndDir.direction == GameMapGeneralInfo.Direction.Left)
        {
            if (deltaY > 0)
            {
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, false);
            }
            else if (deltaY < 0)
            {
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
            }
            else
            {
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
            }
        }
        else if (deltaY < 0 && currPosAndDir.direction == GameMapGeneralInfo.Direction.Up)
        {
            if (deltaX > 0)
            {
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, false);
            }
            else if (deltaX < 0)
            {
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
            }
            else
            {
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
            }
        }
        else if (deltaY > 0 && currPosAndDir.direction == GameMapGeneralInfo.Direction.Down)
        {
            if (deltaX > 0)
            {
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
            }
            else if (deltaX < 0)
            {
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, false);
            }
            else
            {
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
                currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
            }
        }


        // Runs until the player stands on the end tile or the command cap below is reached.
        while (currPosAndDir.position != endPointPos)
        {
            // Cap: the loop stops once the list holds 100 or more commands, counted after the
            // previous pass's rewrite.
            if (solutionSet.GetSolutionCmdList().Count > 99)
                break;


            deltaX = endPointPos.x - currPosAndDir.position.x;
            deltaY = endPointPos.y - currPosAndDir.position.y;

            // Same column as the target: if an obstacle lies strictly between the player and the
            // target in that column, one forward step in the current heading comes first. It
            // passes the current position as the start, so it records no footstep tracker.
            if (deltaX == 0)
            {
                if (obstaclePosList != null)
                {
                    List<Position> obsPosList = obstaclePosList.FindAll((Position obs) => (obs.x == endPointPos.x));
                    foreach (Position obsPos in obsPosList)
                    {
                        if ((obsPos.y > endPointPos.y && obsPos.y < currPosAndDir.position.y) || (obsPos.y < endPointPos.y && obsPos.y > currPosAndDir.position.y))
                        {
                            currPosAndDir = solutionSet.AddForwardCommand(currPosAndDir, currPosAndDir.position, 1);
                            break;
                        }
                    }
                }

                // A player facing sideways then turns to face along y toward the target; one
                // already facing up or down is not turned here.
                if (deltaY > 0)
                {
                    if (currPosAndDir.direction == GameMapGeneralInfo.Direction.Right)
                    {
                        currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
                    }
                    else if (currPosAndDir.direction == GameMapGeneralInfo.Direction.Left)
                    {
                        currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, false);
                    }
                }
                else if (deltaY < 0)
                {
                    if (currPosAndDir.direction == GameMapGeneralInfo.Direction.Right)
                    {
                        currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, false);
                    }
                    else if (currPosAndDir.direction == GameMapGeneralInfo.Direction.Left)
                    {
                        currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
                    }
                }
            }
            else if (deltaY == 0)
            {
                // Mirror of the column case for the same row: an obstacle strictly between on that
                // row triggers one plain forward step, then a player facing up or down turns to
                // face along x toward the target.
                if (obstaclePosList != null)
                {
                    List<Position> obsPosList = obstaclePosList.FindAll((Position obs) => (obs.y == endPointPos.y));
                    foreach (Position obsPos in obsPosList)
                    {
                        if ((obsPos.x > endPointPos.x && obsPos.x < currPosAndDir.position.x) || (obsPos.x < endPointPos.x && obsPos.x > currPosAndDir.position.x))
                        {
                            currPosAndDir = solutionSet.AddForwardCommand(currPosAndDir, currPosAndDir.position, 1);
                            break;
                        }
                    }
                }

                if (deltaX > 0)
                {
                    if (currPosAndDir.direction == GameMapGeneralInfo.Direction.Up)
                    {
                        currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, false);
                    }
                    else if (currPosAndDir.direction == GameMapGeneralInfo.Direction.Down)
                    {
                        currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
                    }
                }
                else if (deltaX < 0)
                {
                    if (currPosAndDir.direction == GameMapGeneralInfo.Direction.Up)
                    {
                        currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, true);
                    }
                    else if (currPosAndDir.direction == GameMapGeneralInfo.Direction.Down)
                    {
                        currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, false);
                    }
                }
            }


            // The forward step is always recorded. When the next tile is an obstacle the recorded
            // step into the obstacle is taken back, and the player is turned sideways and takes
            // another step.
            GameMapGeneralInfo.PlayerPositionAndDirection nextPosAndDir = solutionSet.AddForwardCommand(currPosAndDir, startPointPos, 1);
            if (obstaclePosList != null && obstaclePosList.Contains(nextPosAndDir.position))
            {
                solutionSet.solutionCmdList.RemoveAt(solutionSet.solutionCmdList.Count - 1);
                // AddForwardCommand adds a footstep only when the pre-move position differs from
                // the start, so the tracker is removed under the same condition and both lists
                // stay in step.
                if (currPosAndDir.position != startPointPos)
                    solutionSet.solutionTrackerList.RemoveAt(solutionSet.solutionTrackerList.Count - 1);
                // The sideways turn aims toward the target's y when it differs and otherwise
                // toward its x; a player already facing along that axis is not turned before the
                // extra step.
                if (deltaY != 0)
                {
                    if (currPosAndDir.direction == GameMapGeneralInfo.Direction.Right)
                    {
                        currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, deltaY > 0);
                    }
                    else if (currPosAndDir.direction == GameMapGeneralInfo.Direction.Left)
                    {
                        currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, deltaY < 0);
                    }
                }
                else if (deltaX != 0)
                {
                    if (currPosAndDir.direction == GameMapGeneralInfo.Direction.Up)
                    {
                        currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, deltaX < 0);
                    }
                    else if (currPosAndDir.direction == GameMapGeneralInfo.Direction.Down)
                    {
                        currPosAndDir = solutionSet.AddTurnCommand(currPosAndDir, deltaX > 0);
                    }
                }

                // This step passes startPointPos as the start, so it records a footstep tracker
                // like a normal step.
                currPosAndDir = solutionSet.AddForwardCommand(currPosAndDir, startPointPos, 1);
            }
            else
            {
                currPosAndDir = nextPosAndDir;
            }

            // Rewrite pass over the letters: two rights become two lefts, a step, a U-turn and a
            // step back collapse to the U-turn, opposite turns cancel, and three lefts become one
            // right. Example: RRL becomes LLL and then R.
            string cmdListStr = GetStringFromCmdList(solutionSet.GetSolutionCmdList());
            cmdListStr = cmdListStr.Replace("RR", "LL");
            // Each while loop repeats its Replace until no match remains, since a replacement can
            // form a new match.
            while (cmdListStr.IndexOf("FLLF") > -1)
            {
                cmdListStr = cmdListStr.Replace("FLLF", "LL");
            }
            while (cmdListStr.IndexOf("LR") > -1)
            {
                cmdListStr = cmdListStr.Replace("LR", "");
            }
            while (cmdListStr.IndexOf("RL") > -1)
            {
                cmdListStr = cmdListStr.Replace("RL", "");
            }
            while (cmdListStr.IndexOf("LLL") > -1)
            {
                cmdListStr = cmdListStr.Replace("LLL", "R");
            }
            // The list is rebuilt from the string, so a command with no letter, such as Collect,
            // would be dropped; this walker adds none.
            solutionSet.solutionCmdList = GetCmdListFromString(cmdListStr);
        }
        // The goal marker is added even when the loop stopped at the cap, and carries the last
        // heading.
        solutionSet.solutionTrackerList.Add(new ARBoardCoreGameManagerBase.TrackerComponent(ARBoardVariable.TrackerType.SpaceWalk_Goal, new GameMapGeneralInfo.PlayerPositionAndDirection(endPointPos, currPosAndDir.direction)));


        return solutionSet;
    }
    /// <summary>
    /// Records one turn and returns a copy of the state with the heading rotated by
    /// GameMapGeneralInfo.GetRotatedDirection; the caller must keep the returned value, since the
    /// argument is a struct copy.
    /// </summary>
    private GameMapGeneralInfo.PlayerPositionAndDirection AddTurnCommand(GameMapGeneralInfo.PlayerPositionAndDirection playerRuntimePosAndDir, bool isRotateLeft)
    {
        this.solutionCmdList.Add(isRotateLeft ? CommandDetails.CommandActions.RotateLeft : CommandDetails.CommandActions.RotateRight);

        playerRuntimePosAndDir.direction = GameMapGeneralInfo.GetRotatedDirection(playerRuntimePosAndDir.direction, isRotateLeft);

        return playerRuntimePosAndDir;
    }
    /// <summary>
    /// Records stepsCount Forward commands and returns the state moved stepsCount tiles along its
    /// heading. Each step adds a footstep tracker at the pre-move position unless it equals
    /// startPos; the position is advanced only after the loop, and every caller passes 1. A count
    /// below 1 logs an error and returns the state unchanged.
    /// </summary>
    private GameMapGeneralInfo.PlayerPositionAndDirection AddForwardCommand(GameMapGeneralInfo.PlayerPositionAndDirection playerRuntimePosAndDir, Position startPos, int stepsCount)
    {
        if (stepsCount < 1)
        {
            Debug.LogError("Invalid number of steps to move forward.");
            return playerRuntimePosAndDir;
        }


        for (int i = 0; i < stepsCount; i++)
        {
            this.solutionCmdList.Add(CommandDetails.CommandActions.Forward);

            if (playerRuntimePosAndDir.position != startPos)
                this.solutionTrackerList.Add(new ARBoardCoreGameManagerBase.TrackerComponent(ARBoardVariable.TrackerType.SpaceWalk_Footstep, new GameMapGeneralInfo.PlayerPositionAndDirection(playerRuntimePosAndDir.position, playerRuntimePosAndDir.direction)));
        }

        // Up adds to y and Down subtracts, as in MoveCharater and GetAdjacentCells.
        switch (playerRuntimePosAndDir.direction)
        {
            case GameMapGeneralInfo.Direction.Up:
                playerRuntimePosAndDir.position = new Position(playerRuntimePosAndDir.position.x, playerRuntimePosAndDir.position.y + stepsCount, playerRuntimePosAndDir.position.z);
                break;
            case GameMapGeneralInfo.Direction.Left:
                playerRuntimePosAndDir.position = new Position(playerRuntimePosAndDir.position.x - stepsCount, playerRuntimePosAndDir.position.y, playerRuntimePosAndDir.position.z);
                break;
            case GameMapGeneralInfo.Direction.Down:
                playerRuntimePosAndDir.position = new Position(playerRuntimePosAndDir.position.x, playerRuntimePosAndDir.position.y - stepsCount, playerRuntimePosAndDir.position.z);
                break;
            case GameMapGeneralInfo.Direction.Right:
                playerRuntimePosAndDir.position = new Position(playerRuntimePosAndDir.position.x + stepsCount, playerRuntimePosAndDir.position.y, playerRuntimePosAndDir.position.z);
                break;
            default:
                break;
        }

        return playerRuntimePosAndDir;
    }
    
    /// <summary>
    /// Takes the target first and the begin point second, the reverse of FindBestSolutionApprox;
    /// callers use the command count as a distance and the command list as a route.
    /// </summary>
    private static SolutionSet FindCommands(Position targetPos, Position beginPos, GameMapGeneralInfo.Direction beginDir, List<Position> obstaclePosList)
    {
        return FindBestSolutionApprox(beginPos, targetPos, beginDir, obstaclePosList);
    }

    // return ARBoardVariable.SpeedMatchError.None if it is ok
    public static ARBoardVariable.SpeedMatchError ValidateLocations(Board board, Player[] players)
    {
        // Checks up to two players and their sides in turn and returns the first failure; on
        // success it stores the question total in board.numberOfQuestions, which SolveCollab
        // compares against to finish. Example: two sides with two questions each store 4.
        int numberOfQuestions = 0;
        for (int i = 0; i < 2 && i < players.Length; i++)
        {
            // A player passes only if x is 0 or 4 and y is 0 or 4, so (0, 4) passes and (2, 0)
            // fails.
            if ((players[i].playerRuntimePosAndDir.position.x != 0 && players[i].playerRuntimePosAndDir.position.x != 4) ||
                (players[i].playerRuntimePosAndDir.position.y != 0 && players[i].playerRuntimePosAndDir.position.y != 4))
            {
                Debug.LogError("some players not at the corners");
                return ARBoardVariable.SpeedMatchError.PlayerNotAtCorners;
            }


            // Summed before the count check, but stored only when every check passes.
            numberOfQuestions += board.arrayOfQuestionListBySide[i].Count;
            // Each side must hold exactly two questions and four answers.
            if (board.arrayOfQuestionListBySide[i].Count != 2 || board.arrayOfAnswerListBySide[i].Count != 4)
            {
                Debug.LogError("question no. != 2 or answer no. != 4");
                return ARBoardVariable.SpeedMatchError.QuestionAndAnswerNumError;
            }


            // Every question and answer id must appear in that side's entry of
            // Board.ARRAY_OF_QUESTION_ID_LIST_BY_SIDE or ARRAY_OF_ANSWER_ID_LIST_BY_SIDE.
            List<int> currQuestionIdList = board.arrayOfQuestionListBySide[i].Select(u => u.id).ToList();
            foreach (int qaId in currQuestionIdList)
            {
                if (!Board.ARRAY_OF_QUESTION_ID_LIST_BY_SIDE[i].Contains(qaId))
                {
                    Debug.LogError("question id on invalid side");
                    return ARBoardVariable.SpeedMatchError.QuestionOnWrongSide;
                }
            }
            List<int> currAnswerIdList = board.arrayOfAnswerListBySide[i].Select(u => u.id).ToList();
            foreach (int qaId in currAnswerIdList)
            {
                if (!Board.ARRAY_OF_ANSWER_ID_LIST_BY_SIDE[i].Contains(qaId))
                {
                    Debug.LogError("answer id on invalid side");
                    return ARBoardVariable.SpeedMatchError.AnswerOnWrongSide;
                }
            }


            // Positions are checked by Board.ValidateQAObjectPosition against the side index.
            foreach (QuestionAndAnswer qaObj in board.arrayOfQuestionListBySide[i])
            {
                if (!Board.ValidateQAObjectPosition(qaObj.position, i))
                {
                    Debug.LogError("question not in marked position");
                    return ARBoardVariable.SpeedMatchError.QuestionOnWrongPos;
                }
            }
            foreach (QuestionAndAnswer qaObj in board.arrayOfAnswerListBySide[i])
            {
                if (!Board.ValidateQAObjectPosition(qaObj.position, i))
                {
                    Debug.LogError("answer not in marked position");
                    return ARBoardVariable.SpeedMatchError.AnswerOnWrongPos;
                }
            }


            // Each question's matching answer, found through GAME2_QUESTIONID_TO_ANSID_DICT, must
            // lie on the other side; (i + 1) % 2 maps side 0 to 1 and 1 to 0. This cross placement
            // is why a question in SolveCollab waits on the partner.
            List<int> answerIdListOfOtherSide = board.arrayOfAnswerListBySide[(i + 1) % 2].Select(u => u.id).ToList();
            foreach (int qaId in currQuestionIdList)
            {
                int correctAnswerId = ARBoardVariable.GAME2_QUESTIONID_TO_ANSID_DICT[qaId];
                if (!answerIdListOfOtherSide.Contains(correctAnswerId))
                {
                    Debug.LogError("question id not included in answer ids of other side");
                    return ARBoardVariable.SpeedMatchError.QuestionAndAnswerMatchFail;
                }
            }
        }


        board.numberOfQuestions = numberOfQuestions;
        return ARBoardVariable.SpeedMatchError.None;
    }
    /// <summary>
    /// One tick for one player: runs the front queued command and appends it to the record, or
    /// records Stop when nothing is queued. Forward moves one tile and turns change the heading;
    /// any other command is recorded without changing the state.
    /// </summary>
    private static void MoveCharater(Player player)
    {
        if (player.cmdQueueList.Count > 0)
        {
            CommandDetails.CommandActions cmd = player.cmdQueueList[0];
            player.cmdRecordList.Add(cmd);
            if (cmd == CommandDetails.CommandActions.Forward)
            {
                switch (player.playerRuntimePosAndDir.direction)
                {
                    case GameMapGeneralInfo.Direction.Up:
                        player.UpdatePlayerRuntimePosition(0, 1);
                        break;
                    case GameMapGeneralInfo.Direction.Left:
                        player.UpdatePlayerRuntimePosition(-1, 0);
                        break;
                    case GameMapGeneralInfo.Direction.Down:
                        player.UpdatePlayerRuntimePosition(0, -1);
                        break;
                    case GameMapGeneralInfo.Direction.Right:
                        player.UpdatePlayerRuntimePosition(1, 0);
                        break;
                    default:
                        break;
                }
            }
            else if (cmd == CommandDetails.CommandActions.RotateLeft || cmd == CommandDetails.CommandActions.RotateRight)
            {
                player.UpdatePlayerRuntimeDirection(GameMapGeneralInfo.GetRotatedDirection(player.playerRuntimePosAndDir.direction, cmd == CommandDetails.CommandActions.RotateLeft));
            }
            player.cmdQueueList.RemoveAt(0);
        }
        else
        {
            player.cmdRecordList.Add(CommandDetails.CommandActions.Stop);
        }
    }
    /// <summary>
    /// Counts players standing on a question tile of their own side; both at once ends the
    /// simulation, since a player at its target question waits there until the matching answer from
    /// the other side is collected.
    /// </summary>
    private static bool CheckIsStuck(Board board, Player[] players)
    {
        int amountOfPlayerStuck = 0;
        for (int side = 0; side < 2; side++)
        {
            if (board.GetQuestionPositionList(side).Contains(players[side].playerRuntimePosAndDir.position))
                amountOfPlayerStuck++;
        }

        return (amountOfPlayerStuck >= 2);
    }
    /// <summary>
    /// Collects an answer of the player's side lying on its tile even when it is not the target, so
    /// answers walked over are picked up, at most one per tick; a player with no target collects
    /// nothing.
    /// </summary>
    private static void CollectAnswer(Board board, Player player, int side)
    {
        if (player.targetQAObj != null)
        {
            foreach (QuestionAndAnswer answerObj in board.arrayOfAnswerListBySide[side])
            {
                if (answerObj.position == player.playerRuntimePosAndDir.position)
                {
                    board.collectedAnswerList.Add(answerObj);
                    board.RemoveAnswerObjById(answerObj.id, side);

                    break;
                }
            }
        }
    }
    /// <summary>
    /// Completes an answer target only once the queue is empty and the player stands on it;
    /// clearing the target makes SolveCollab choose a new one.
    /// </summary>
    private static void CheckTargetAnswer(Board board, Player player, int side)
    {
        if (player.cmdQueueList.Count == 0 && player.targetQAObj != null)
        {
            if (player.playerRuntimePosAndDir.position == player.targetQAObj.position && !player.targetQAObj.isQuestion)
            {
                board.collectedAnswerList.Add(player.targetQAObj);
                board.RemoveAnswerObjById(player.targetQAObj.id, side);

                player.targetQAObj = null;
            }
        }
    }
    /// <summary>
    /// Completes a question target only when its matching answer is already collected; otherwise
    /// the target stays set, the empty queue makes MoveCharater record Stop, and the player waits
    /// on the tile until the partner brings the answer.
    /// </summary>
    private static void CheckTargetQuestion(Board board, Player player, int side)
    {
        if (player.cmdQueueList.Count == 0 && player.targetQAObj != null)
        {
            if (player.playerRuntimePosAndDir.position == player.targetQAObj.position && player.targetQAObj.isQuestion)
            {
                // collectedAnswerList is shared on the board, so an answer either player collected
                // counts.
                int answerId = ARBoardVariable.GAME2_QUESTIONID_TO_ANSID_DICT[player.targetQAObj.id];
                QuestionAndAnswer correctAnswerObj = board.collectedAnswerList.Find(u => (u.id == answerId));
                if (correctAnswerObj != null)
                {
                    board.collectedQuestionList.Add(player.targetQAObj);
                    board.RemoveQuestionObjById(player.targetQAObj.id, side);

                    player.targetQAObj = null;
                }
            }
        }
    }
    /// <summary>
    /// Ticks the simulation until the collected questions reach board.numberOfQuestions, or until
    /// CheckIsStuck reports both players on question tiles, and returns the tick count. Within a
    /// tick both players move first, answers are collected before questions so an answer gathered
    /// this tick unlocks a question reached in the same tick, and players without a target then get
    /// a new one.
    /// </summary>
    private static int SolveCollab(Board board, Player[] players)
    {
        // answersTrim[i] keeps only the answers on side i that match a question on the other side;
        // the rest are never chosen as targets. Example: if side 1's questions map to answer ids 5
        // and 7, side 0 keeps only its answers with ids 5 or 7.
        for (int i = 0; i < 2; i++)
        {
            List<int> listOfMatchedAnsIdOfOtherSide = board.arrayOfQuestionListBySide[(i + 1) % 2].Select(u => u.id).ToList();
            List<int> matchedAnsIds = new List<int>();
            foreach (int ansId in listOfMatchedAnsIdOfOtherSide)
            {
                matchedAnsIds.Add(ARBoardVariable.GAME2_QUESTIONID_TO_ANSID_DICT[ansId]);
            }
            board.answersTrim[i] = board.arrayOfAnswerListBySide[i].Where(u => matchedAnsIds.Contains(u.id)).ToList();
        }


        // Initial targets and command queues for both players.
        SetBothTarget(board, players);


        bool finished = false;
        int totalSteps = 0;
        while (!finished)
        {
            totalSteps++;

            //move character
            MoveCharater(players[0]);
            MoveCharater(players[1]);

            //check whether player move into answer
            CheckTargetAnswer(board, players[0], 0);
            CheckTargetAnswer(board, players[1], 1);

            //character collecting
            CollectAnswer(board, players[0], 0);
            CollectAnswer(board, players[1], 1);

            //check whether player move into question
            CheckTargetQuestion(board, players[0], 0);
            CheckTargetQuestion(board, players[1], 1);


            // Checked before retargeting, so a stuck pair ends the loop with the ticks counted so
            // far.
            if (CheckIsStuck(board, players))
            {
                Debug.LogError("STUCK!");
                break;
            }


            // When both need targets they are chosen together so SetBothTarget can keep both from
            // heading to questions; a single free player goes through SetTarget, which looks at
            // the partner's current target.
            if (players[0].targetQAObj == null && players[1].targetQAObj == null)
            {
                SetBothTarget(board, players);
            }
            else if (players[0].targetQAObj == null)
            {
                SetTarget(board, players, 0);
            }
            else if (players[1].targetQAObj == null)
            {
                SetTarget(board, players, 1);
            }

            // There is no other tick limit, so the loop ends only through completed questions or
            // the stuck check.
            if (board.collectedQuestionList.Count >= board.numberOfQuestions)
            {
                finished = true;
            }
        }


        return totalSteps;
    }
    /// <summary>
    /// Estimates, with the greedy walker, the command count from this player's tile and heading to
    /// each candidate, treating this side's question tiles as obstacles except the one measured.
    /// Returns a dictionary keyed by that count holding at most one answer, the nearest trimmed
    /// one, and at most one question, stored only if strictly nearer than that answer.
    /// SetBothTarget and SetTarget read the last entry as the preferred target and any answer value
    /// as the alternative.
    /// </summary>
    private static Dictionary<int, QuestionAndAnswer> FindNearestTarget(Board board, Player[] players, int side)
    {
        Dictionary<int, QuestionAndAnswer> bestAnswerCmdCountToAnswerDict = new Dictionary<int, QuestionAndAnswer>();

        // Counts of 99 or more are never kept, so a side whose every candidate costs that much
        // gets an empty dictionary.
        int minAnsCmdCount = 99;
        foreach (QuestionAndAnswer aObj in board.answersTrim[side])
        {
            int stepCount = (SolutionSet.FindCommands(aObj.position, players[side].playerRuntimePosAndDir.position, players[side].playerRuntimePosAndDir.direction, board.GetQuestionPositionList(side).ToList())).solutionCmdList.Count;
            if (stepCount < minAnsCmdCount)
            {
                // On a new minimum the previous answer entry is dropped, so only the nearest
                // answer remains; ties keep the first found.
                if (bestAnswerCmdCountToAnswerDict.ContainsKey(minAnsCmdCount) && !bestAnswerCmdCountToAnswerDict[minAnsCmdCount].isQuestion)
                    bestAnswerCmdCountToAnswerDict.Remove(minAnsCmdCount);

                minAnsCmdCount = stepCount;

                bestAnswerCmdCountToAnswerDict.Add(stepCount, aObj);
            }
        }


        int minQuestCmdCount = 99;
        foreach (QuestionAndAnswer qObj in board.arrayOfQuestionListBySide[side])
        {
            int stepCount = (SolutionSet.FindCommands(qObj.position, players[side].playerRuntimePosAndDir.position, players[side].playerRuntimePosAndDir.direction, board.GetQuestionPositionList(side).Where(u => (u != qObj.position)).ToList())).solutionCmdList.Count;

            if (stepCount < minQuestCmdCount)
            {
                // A question nearer than the nearest answer replaces the previous question entry;
                // one not nearer than the answer only lowers minQuestCmdCount and is not stored.
                if (stepCount < minAnsCmdCount)
                {
                    if (bestAnswerCmdCountToAnswerDict.ContainsKey(minQuestCmdCount) && bestAnswerCmdCountToAnswerDict[minQuestCmdCount].isQuestion)
                        bestAnswerCmdCountToAnswerDict.Remove(minQuestCmdCount);

                    bestAnswerCmdCountToAnswerDict.Add(stepCount, qObj);
                }

                minQuestCmdCount = stepCount;
            }
            else if (stepCount == minQuestCmdCount)
            {
                // Tie between two questions at the current minimum: if the stored question's
                // answer is already collected it stays; else the newcomer wins if its answer is
                // collected, or if neither is, when the partner can reach the newcomer's answer
                // with fewer commands.
                if (stepCount < minAnsCmdCount)
                {
                    int existingQuestCorrAnsId = ARBoardVariable.GAME2_QUESTIONID_TO_ANSID_DICT[bestAnswerCmdCountToAnswerDict[minQuestCmdCount].id];
                    int lateComerQuestCorrAnsId = ARBoardVariable.GAME2_QUESTIONID_TO_ANSID_DICT[qObj.id];
                    if (board.collectedAnswerList.Find(u => (u.id == existingQuestCorrAnsId)) == null)
                    {
                        if (board.collectedAnswerList.Find(u => (u.id == lateComerQuestCorrAnsId)) != null)
                        {
                            bestAnswerCmdCountToAnswerDict[minQuestCmdCount] = qObj;
                        }
                        else
                        {
                            // The partner's starting point for that estimate is its target tile
                            // with its current heading turned by every queued rotation, or its
                            // present tile and heading when it has no target.
                            Position otherSideTargetPointPos;
                            GameMapGeneralInfo.Direction otherSideTargetPointDir;
                            if (players[(side + 1) % 2].targetQAObj != null)
                            {
                                otherSideTargetPointPos = players[(side + 1) % 2].targetQAObj.position;


                                otherSideTargetPointDir = players[(side + 1) % 2].playerRuntimePosAndDir.direction;
                                foreach (CommandDetails.CommandActions cmd in players[(side + 1) % 2].cmdQueueList)
                                {
                                    if (cmd == CommandDetails.CommandActions.RotateLeft || cmd == CommandDetails.CommandActions.RotateRight)
                                    {
                                        otherSideTargetPointDir = GameMapGeneralInfo.GetRotatedDirection(otherSideTargetPointDir, cmd == CommandDetails.CommandActions.RotateLeft);
                                    }
                                }
                            }
                            else
                            {
                                otherSideTargetPointPos = players[(side + 1) % 2].playerRuntimePosAndDir.position;
                                otherSideTargetPointDir = players[(side + 1) % 2].playerRuntimePosAndDir.direction;
                            }

                            // Both estimates use the partner's side question tiles as obstacles.
                            int existingQuestMinCmdStep = (SolutionSet.FindCommands(board.GetQAObjectById(existingQuestCorrAnsId, false).position, otherSideTargetPointPos, otherSideTargetPointDir, board.GetQuestionPositionList((side + 1) % 2).ToList())).solutionCmdList.Count;
                            int lateComerQuestMinCmdStep = (SolutionSet.FindCommands(board.GetQAObjectById(lateComerQuestCorrAnsId, false).position, otherSideTargetPointPos, otherSideTargetPointDir, board.GetQuestionPositionList((side + 1) % 2).ToList())).solutionCmdList.Count;

                            if (lateComerQuestMinCmdStep < existingQuestMinCmdStep)
                            {
                                bestAnswerCmdCountToAnswerDict[minQuestCmdCount] = qObj;
                            }
                        }
                    }
                }
            }
        }


        return bestAnswerCmdCountToAnswerDict;
    }
    /// <summary>
    /// Assigns targets to both players and plans their queues. If both last entries are questions,
    /// the player whose question is farther (higher key) goes to its answer entry instead when it
    /// has one; on equal keys player 1 is the one diverted. Example: keys 6 for player 0 and 4 for
    /// player 1 send player 0 to its answer.
    /// </summary>
    private static void SetBothTarget(Board board, Player[] players)
    {
        Dictionary<int, QuestionAndAnswer> nearestTg0 = FindNearestTarget(board, players, 0);
        Dictionary<int, QuestionAndAnswer> nearestTg1 = FindNearestTarget(board, players, 1);


        if (nearestTg0.Count > 0 && nearestTg0.ElementAt(nearestTg0.Count - 1).Value.isQuestion && nearestTg1.Count > 0 && nearestTg1.ElementAt(nearestTg1.Count - 1).Value.isQuestion)
        {
            QuestionAndAnswer tempTarget;
            if (nearestTg1.ElementAt(nearestTg1.Count - 1).Key < nearestTg0.ElementAt(nearestTg0.Count - 1).Key)
            {
                tempTarget = nearestTg0.Values.ToList().Find(u => (!u.isQuestion));
                if (tempTarget != null)
                {
                    players[0].targetQAObj = tempTarget;
                    players[1].targetQAObj = nearestTg1.ElementAt(nearestTg1.Count - 1).Value;
                }
                else
                {
                    players[0].targetQAObj = nearestTg0.ElementAt(nearestTg0.Count - 1).Value;
                    players[1].targetQAObj = nearestTg1.ElementAt(nearestTg1.Count - 1).Value;
                }
            }
            else
            {
                tempTarget = nearestTg1.Values.ToList().Find(u => (!u.isQuestion));
                if (tempTarget != null)
                {
                    players[1].targetQAObj = tempTarget;
                    players[0].targetQAObj = nearestTg0.ElementAt(nearestTg0.Count - 1).Value;
                }
                else
                {
                    players[0].targetQAObj = nearestTg0.ElementAt(nearestTg0.Count - 1).Value;
                    players[1].targetQAObj = nearestTg1.ElementAt(nearestTg1.Count - 1).Value;
                }
            }
        }
        else
        {
            if (nearestTg0.Count > 0)
            {
                players[0].targetQAObj = nearestTg0.ElementAt(nearestTg0.Count - 1).Value;
            }
            if (nearestTg1.Count > 0)
            {
                players[1].targetQAObj = nearestTg1.ElementAt(nearestTg1.Count - 1).Value;
            }
        }


        // Each targeted player gets a fresh greedy route with its side's other question tiles as
        // obstacles, replacing any queued commands; a player left without a target keeps its
        // queue.
        for (int side = 0; side < 2; side++)
        {
            if (players[side].targetQAObj != null)
            {
                List<Position> obstaclePosList = board.GetQuestionPositionList(side).Where(u => (u != players[side].targetQAObj.position)).ToList();

                players[side].cmdQueueList = (SolutionSet.FindCommands(players[side].targetQAObj.position, players[side].playerRuntimePosAndDir.position, players[side].playerRuntimePosAndDir.direction, obstaclePosList)).solutionCmdList;
            }
        }
    }
    /// <summary>
    /// Retargets one player from the last dictionary entry, but when the partner is heading for a
    /// question it takes the answer entry if there is one, so one player fetches answers while the
    /// other waits.
    /// </summary>
    private static void SetTarget(Board board, Player[] players, int side)
    {
        Dictionary<int, QuestionAndAnswer> nearestTg = FindNearestTarget(board, players, side);
        if (nearestTg.Count > 0)
        {
            QuestionAndAnswer temp = players[side].targetQAObj = nearestTg.ElementAt(nearestTg.Count - 1).Value;

            if (players[(side + 1) % 2].targetQAObj != null)
            {
                if (players[(side + 1) % 2].targetQAObj.isQuestion)
                {
                    QuestionAndAnswer tempTarget = nearestTg.Values.ToList().Find(u => (!u.isQuestion));
                    if (tempTarget != null)
                    {
                        players[side].targetQAObj = tempTarget;
                    }
                    else
                    {
                        players[side].targetQAObj = temp;
                    }
                }
                else
                {
                    players[side].targetQAObj = temp;
                }
            }
        }


        // As in SetBothTarget, the queue becomes a greedy route that avoids this side's other
        // question tiles.
        if (players[side].targetQAObj != null)
        {
            List<Position> obstaclePosList = board.GetQuestionPositionList(side).Where(u => (u != players[side].targetQAObj.position)).ToList();

            players[side].cmdQueueList = (SolutionSet.FindCommands(players[side].targetQAObj.position, players[side].playerRuntimePosAndDir.position, players[side].playerRuntimePosAndDir.direction, obstaclePosList)).solutionCmdList;
        }
    }


    /// <summary>
    /// Search node for one tile and heading, with the heading in position z. g is the cost gathered
    /// from the start, f the sum of g and h set by UpdateCell, and parentCell the link GetPath
    /// follows back.
    /// </summary>
    public class Cell
    {
        public Cell parentCell;
        public Position position;
        public bool isReachable;
        public int g;
        public int h;
        public int f;
        /// <summary>
        /// Cost added to g on entering this cell; every cell here is built with 1.
        /// </summary>
        public int cost;

        public Cell(Position position, bool isReachable, int cost = 1)
        {
            this.position = position;
            this.isReachable = isReachable;
            this.cost = cost;

            this.parentCell = null;
            this.g = 0;
            this.h = 0;
            this.f = 0;
        }
    }
    /// <summary>
    /// Search space for Solve: four cells per tile, one per heading with z from 1 to 4. The start
    /// is a separate cell outside gridCellList, and the goal is every heading cell of the target
    /// tile, so arriving with any heading ends the search.
    /// </summary>
    private class GridMap
    {
        public Cell startPointCell;
        public List<Cell> endPointCellList = new List<Cell>();
        public List<Cell> gridCellList = new List<Cell>();

        /// <summary>
        /// Rectangular grid from (0, 0) to (width - 1, height - 1); a tile in obstaclePosList is
        /// unreachable in all four headings. Example: width 3 and height 2 give 24 cells.
        /// </summary>
        public GridMap(int width, int height, List<Position> obstaclePosList, GameMapGeneralInfo.Direction startPointDir, Position startPointPos, Position endPointPos)
        {
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    for (int k = 1; k <= 4; k++)
                    {
                        //x, y are the integer grid coordinates, z represents the direction
                        Position newPos = new Position(i, j, k);

                        //if obstaclePosList.Find(pos => pos.x == i && pos.y == j) != null, then the cell is not reachable, else it is reachable
                        gridCellList.Add(new Cell(newPos, (obstaclePosList.Find(pos => (pos.x == i && pos.y == j)) == null), 1));

                    }
                }
            }

            // The heading value is stored directly as z; turn lookups from the start match grid
            // cells only when that value lies in 1 to 4.
            this.startPointCell = new Cell(new Position(startPointPos.x, startPointPos.y, (int)startPointDir), true, 1);

            this.endPointCellList.AddRange(gridCellList.FindAll(cell => (cell.position.x == endPointPos.x && cell.position.y == endPointPos.y)));
        }

        /// <summary>
        /// Linear search over all cells for every lookup.
        /// </summary>
        public Cell GetCell(Position position)
        {
            // A z of 0 asks only whether the tile exists: it matches that tile's heading-1 cell.
            if (position.z == 0)
            {
                return gridCellList.Find(cell => (cell.position == new Position(position.x, position.y, 1)));
            }
            else
            {
                return gridCellList.Find(cell => (cell.position == position));
            }
        }


        /// <summary>
        /// Grid over the listed tiles only; a position not in tilePosList has no cells, so a move
        /// onto it is never offered.
        /// </summary>
        public GridMap(List<Position> tilePosList, List<Position> obstaclePosList, GameMapGeneralInfo.Direction startPointDir, Position startPointPos, Position targetPos)
        {
            foreach (Position tilePos in tilePosList)
            {
                for (int dir = 1; dir <= 4; dir++)
                {
                    Position newPos = new Position(tilePos.x, tilePos.y, dir);

                    gridCellList.Add(new Cell(newPos, (obstaclePosList.Find(pos => (pos.x == tilePos.x && pos.y == tilePos.y)) == null), 1));
                }
            }


            this.startPointCell = new Cell(new Position(startPointPos.x, startPointPos.y, (int)startPointDir), true, 1);

            this.endPointCellList.AddRange(gridCellList.FindAll(cell => (cell.position.x == targetPos.x && cell.position.y == targetPos.y)));
        }
    }

    /// <summary>
    /// Links adjCell to cell as its parent and recomputes its scores; g grows by the cell's cost,
    /// so with cost 1 each turn and each step counts one.
    /// </summary>
    private static void UpdateCell(Cell adjCell, Cell cell)
    {
        adjCell.g = cell.g + adjCell.cost;
        adjCell.h = SolutionSet.GetHeuristic(adjCell, cell);
        adjCell.parentCell = cell;
        adjCell.f = adjCell.h + adjCell.g;
    }
    /// <summary>
    /// Greedy command count, ignoring obstacles, from the second cell's tile and heading to the
    /// first cell's tile.
    /// </summary>
    private static int GetHeuristic(Cell endPointCell, Cell currentCell)
    {
        return ComputeDistance(endPointCell.position, currentCell.position, (GameMapGeneralInfo.Direction)currentCell.position.z);
    }
    /// <summary>
    /// Neighbours of a cell: the same heading one tile ahead when that tile exists in the grid, and
    /// the same tile turned left and turned right. Obstacle cells are still returned; Solve filters
    /// them by isReachable.
    /// </summary>
    private static List<Cell> GetAdjacentCells(SolutionSet.GridMap map, Cell cell)
    {
        List<Cell> adjactentCellList = new List<Cell>();

        //determine the forward point
        int forwardCellPosX = cell.position.x;
        int forwardCellPosY = cell.position.y;

        switch ((GameMapGeneralInfo.Direction)cell.position.z)
        {
            case GameMapGeneralInfo.Direction.Up:
                forwardCellPosY = cell.position.y + 1;
                break;
            case GameMapGeneralInfo.Direction.Left:
                forwardCellPosX = cell.position.x - 1;
                break;
            case GameMapGeneralInfo.Direction.Down:
                forwardCellPosY = cell.position.y - 1;
                break;
            case GameMapGeneralInfo.Direction.Right:
                forwardCellPosX = cell.position.x + 1;
                break;
            default:
                break;
        }

        //forward
        if (map.GetCell(new Position(forwardCellPosX, forwardCellPosY)) != null)
        {
            adjactentCellList.Add(map.GetCell(new Position(forwardCellPosX, forwardCellPosY, cell.position.z)));
        }

        //turn left
        adjactentCellList.Add(map.GetCell(new Position(cell.position.x, cell.position.y, (int)GameMapGeneralInfo.GetRotatedDirection((GameMapGeneralInfo.Direction)cell.position.z, true))));

        //turn right
        adjactentCellList.Add(map.GetCell(new Position(cell.position.x, cell.position.y, (int)GameMapGeneralInfo.GetRotatedDirection((GameMapGeneralInfo.Direction)cell.position.z, false))));


        return adjactentCellList;
    }
    /// <summary>
    /// Rebuilds the route: follows parents from endCell back to the cell whose parent sits at the
    /// start position, adds the start cell, reverses, and turns each consecutive pair into a
    /// command.
    /// </summary>
    private static SolutionSet GetPath(GridMap map, Cell endCell)
    {
        Cell currentCell = endCell;
        List<Cell> path = new List<Cell>();
        path.Add(endCell);
        // Compares positions rather than cell objects, because the start cell is not in
        // gridCellList while grid cells at the start tile share its position.
        while (currentCell.parentCell.position != map.startPointCell.position)
        {
            currentCell = currentCell.parentCell;
            path.Add(currentCell);
        }
        path.Add(map.startPointCell);
        path.Reverse();
        List<CommandDetails.CommandActions> cmdList = new List<CommandDetails.CommandActions>();
        for (int i = 1; i < path.Count; i++)
        {
            Cell currentPathCell = path[i];
            Cell previousPathCell = path[i - 1];

            if (currentPathCell.position.x != previousPathCell.position.x || currentPathCell.position.y != previousPathCell.position.y) //present position different from previous position, so Forward
            {
                cmdList.Add(CommandDetails.CommandActions.Forward);
            }
            else
            {
                // Heading codes wrap: a z rise of 1, or 4 to 1 (-3), is a right turn, and a drop
                // of 1, or 1 to 4 (+3), is a left turn. Example: z 2 to 3 gives RotateRight.
                if ((currentPathCell.position.z - previousPathCell.position.z == 1) || (currentPathCell.position.z - previousPathCell.position.z == -3))       //which turn
                {
                    cmdList.Add(CommandDetails.CommandActions.RotateRight);
                }
                else if ((currentPathCell.position.z - previousPathCell.position.z == -1) || (currentPathCell.position.z - previousPathCell.position.z == 3))
                {
                    cmdList.Add(CommandDetails.CommandActions.RotateLeft);
                }
            }
        }

        // The result carries the command list and the full cell path, start cell included, with an
        // empty tracker list.
        return new SolutionSet((GameMapGeneralInfo.Direction)map.startPointCell.position.z, cmdList, path);
    }
    /// <summary>
    /// Best-first search over the GridMap from the start cell. Each round removes the first open
    /// cell, closes it, stops if it is a goal cell, and otherwise opens its reachable, unclosed
    /// neighbours with parent links. Returns the route from GetPath, or null when the open list
    /// runs out first. Scores and parents are written into the cells, so a GridMap serves one call.
    /// </summary>
    private static SolutionSet Solve(GridMap map)
    {
        Cell currentCell = null;
        List<Cell> openList = new List<Cell> { { map.startPointCell } };
        List<Cell> closedList = new List<Cell>();
        while (openList.Count > 0)
        {
            openList.OrderBy(cell => cell.f);

            currentCell = openList[0];
            openList.RemoveAt(0);

            closedList.Add(currentCell); //temporarily puts current cell in closed list

            if (map.endPointCellList.Contains(currentCell))
                break;

            List<Cell> adjCellList = GetAdjacentCells(map, currentCell);
            foreach (Cell adjCell in adjCellList)
            {
                if (adjCell.isReachable && !closedList.Contains(adjCell))
                {
                    // An already open neighbour is relinked only when going through the current
                    // cell gives a strictly lower g.
                    if (openList.Contains(adjCell))
                    {
                        if (adjCell.g > currentCell.g + adjCell.cost)
                        {
                            UpdateCell(adjCell, currentCell);
                        }
                    }
                    else
                    {
                        UpdateCell(adjCell, currentCell);
                        openList.Add(adjCell);
                    }
                }
            }
        }

        // currentCell is the last cell taken, so the goal test is repeated to tell a stop on the
        // goal from an exhausted open list.
        if (currentCell != null && map.endPointCellList.Contains(currentCell))
        {
            return GetPath(map, currentCell);
        }
        else
        {
            // way not found
            return null;
        }
    }
    
    /// <summary>
    /// Cost estimate for crystal choice and for GetHeuristic: the command count of the greedy route
    /// with no obstacles, turns included.
    /// </summary>
    private static int ComputeDistance(Position targetPos, Position beginPos, GameMapGeneralInfo.Direction beginDir)
    {
        return FindCommands(targetPos, beginPos, beginDir, new List<Position>()).solutionCmdList.Count;
    }
    /// <summary>
    /// Encodes commands as R, L, F and W for Stop; any other command, such as Collect, produces no
    /// letter.
    /// </summary>
    public static string GetStringFromCmdList(List<CommandDetails.CommandActions> cmdList)
    {
        string resultStr = "";

        foreach (CommandDetails.CommandActions cmd in cmdList)
        {
            switch (cmd)
            {
                case CommandDetails.CommandActions.RotateRight:
                    resultStr += 'R';
                    break;
                case CommandDetails.CommandActions.RotateLeft:
                    resultStr += 'L';
                    break;
                case CommandDetails.CommandActions.Forward:
                    resultStr += 'F';
                    break;
                case CommandDetails.CommandActions.Stop:
                    resultStr += 'W';
                    break;
                default:
                    break;
            }
        }

        return resultStr;
    }
    /// <summary>
    /// Inverse of GetStringFromCmdList; characters other than R, L, F and W are skipped, so an
    /// encode and decode round trip drops commands without a letter.
    /// </summary>
    public static List<CommandDetails.CommandActions> GetCmdListFromString(string cmdListStr)
    {
        List<CommandDetails.CommandActions> resultCmdList = new List<CommandDetails.CommandActions>();

        for (int i = 0; i < cmdListStr.Length; i++)
        {
            switch (cmdListStr[i])
            {
                case 'R':
                    resultCmdList.Add(CommandDetails.CommandActions.RotateRight);
                    break;
                case 'L':
                    resultCmdList.Add(CommandDetails.CommandActions.RotateLeft);
                    break;
                case 'F':
                    resultCmdList.Add(CommandDetails.CommandActions.Forward);
                    break;
                case 'W':
                    resultCmdList.Add(CommandDetails.CommandActions.Stop);
                    break;
                default:
                    break;
            }
        }

        return resultCmdList;
    }
    /// <summary>
    /// Debug text for a search path, one line per cell with its tile and the heading named from z.
    /// </summary>
    public static string GetStringFromPath(List<Cell> path)
    {
        string resultStr = "";

        foreach (Cell cell in path)
        {
            resultStr += "[" + (new Position(cell.position.x, cell.position.y)) + " - " + (GameMapGeneralInfo.Direction)cell.position.z + "]" + "\n";
        }

        return resultStr;
    }
}
