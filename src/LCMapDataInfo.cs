/*
 * Holds one puzzle level: a tile grid keyed by Position, the players' start and end points,
 * floor-switch/door pairs, collectables, command limits, star conditions and a few optional mode
 * fields. An instance is built either by parsing level JSON or from collections assembled in code,
 * and GetJSONFromMapDataInfo writes part of it back to JSON. In both constructors each player's
 * end position is added to tileDict as SingleModeEndPoint, and the writer strips those tiles out
 * again so they travel only inside the players array. The getters hand out the internal lists and
 * dictionaries themselves, so changes a caller makes are seen by every other reader of the same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using SimpleJSON;


[Serializable]
public class LCMapDataInfo
{
    private const string KEY_STARTPOS_X = "startPosX";
    private const string KEY_STARTPOS_Y = "startPosY";
    private const string KEY_STARTPOS_Z = "startPosZ";
    private const string KEY_STARTROT = "startRotation";
    private const string KEY_TEAM = "team";
    private const string KEY_ENDPOS_X = "endPosX";
    private const string KEY_ENDPOS_Y = "endPosY";
    private const string KEY_ENDPOS_Z = "endPosZ";
    private const string KEY_STAGEMAPPOS_X = "posX";
    private const string KEY_STAGEMAPPOS_Y = "posY";
    private const string KEY_STAGEMAPPOS_Z = "posZ";
    private const string KEY_TYPE_ID = "typeId";
    private const string KEY_PLAYERS = "players";
    private const string KEY_STAGEMAP = "stageMap";
    private const string KEY_SUGGESTEDSOLUTION = "suggestedSolution";
    private const string KEY_SUGGESTEDANSWER = "suggestedAnswer";
    private const string KEY_ADDITIONAL = "additonal";
    private const string KEY_ADDITIONAL_POS_X_1 = "pos1X";
    private const string KEY_ADDITIONAL_POS_Y_1 = "pos1Y";
    private const string KEY_ADDITIONAL_POS_Z_1 = "pos1Z";
    private const string KEY_ADDITIONAL_POS_X_2 = "pos2X";
    private const string KEY_ADDITIONAL_POS_Y_2 = "pos2Y";
    private const string KEY_ADDITIONAL_POS_Z_2 = "pos2Z";
    private const string KEY_LIMITCOUNT = "limitCount";
    private const string KEY_LIMITATION = "limitation";
    private const string KEY_STAR_CONDITION_1 = "star_1";
    private const string KEY_STAR_CONDITION_2 = "star_2";
    private const string KEY_STAR_CONDITION_3 = "star_3";
    private const string KEY_TOTALCRYSTAL = "totalNoOfCrystal";


    /// <summary>
    /// Groups one player's start cell and facing, goal cell and team; team defaults to 1 when the
    /// caller gives none.
    /// </summary>
    public class MapInfoPlayer
    {
        public GameMapGeneralInfo.PlayerPositionAndDirection startPosDir;
        public Position endPos;
        public int team;


        public MapInfoPlayer(GameMapGeneralInfo.PlayerPositionAndDirection startPosDir, Position endPos, int team = 1)
        {
            this.startPosDir = startPosDir;
            this.endPos = endPos;
            this.team = team;
        }
    }


    /// <summary>
    /// Every known cell and its tile type, including end points and, after JSON parsing, switch and
    /// door cells; Add on this dictionary throws if a position appears twice.
    /// </summary>
    private Dictionary<Position, GameMapGeneralInfo.TileTypeV2> tileDict;
    /// <summary>
    /// Parallel to mapInfoPlayers: entry i is the start of player i.
    /// </summary>
    private List<GameMapGeneralInfo.PlayerPositionAndDirection> playerStartPosList;
    private List<MapInfoPlayer> mapInfoPlayers;
    /// <summary>
    /// Paired by index with doorSwitchPosList: the switch at index i belongs to the door at index
    /// i.
    /// </summary>
    private List<Position> floorSwitchPosList;
    private List<Position> doorSwitchPosList;
    private List<Position> obstaclePosList;
    public Dictionary<Position, GameMapGeneralInfo.CollectableType> collectablesDict;

    #region Creative SpaceV2

    private List<CommandManagerDetails.CommandsAvailable> commandsAvailableList;
    /// <summary>
    /// Overall cap on the command list: -1 means unlimited, and it stays 0 if a limitation array
    /// exists without an entry of type 13.
    /// </summary>
    private int entireCommandsSizeList;
    /// <summary>
    /// Raw JSON text of the star rules, either copied from the level or built from crystal and
    /// answer counts in the JSON constructor.
    /// </summary>
    private string starConditionJson = "";

    #region Preset Commands

    private JSONArray presetCommands;

    #endregion


    #region AR Mode

    private bool isArModeOn = false;

    #endregion
    
    
    #region GoodCrystal

    private int goodCrystalCount;

    #endregion


    #region Suggested Answer

    /// <summary>
    /// Set only by the JSON constructor, and only when the level has a suggestedAnswer node.
    /// </summary>
    private JSONArray suggestedAnswerJsonArry;

    #endregion


    #region Difficulty

    private string difficulty = "";

    #endregion

    #endregion

    /// <summary>
    /// Parses level JSON in a fixed order: stage tiles, then players (whose end cells join
    /// tileDict), star rules, optional fields, switches and collectables, then command limits.
    /// Duplicate positions in stageMap, between end points and tiles, or among collectables make
    /// Dictionary.Add throw.
    /// </summary>
    public LCMapDataInfo(JSONNode jsonString)
    {
        var playersList = jsonString[KEY_PLAYERS].AsArray;
        var mapList = jsonString[KEY_STAGEMAP].AsArray;

        tileDict = new Dictionary<Position, GameMapGeneralInfo.TileTypeV2>();
        obstaclePosList = new List<Position>();
        for (int i = 0; i < mapList.Count; i++)
        {
            var tileJSON = mapList[i];
            var tilePos = new Position(tileJSON[KEY_STAGEMAPPOS_X].AsInt, tileJSON[KEY_STAGEMAPPOS_Y].AsInt,
                tileJSON[KEY_STAGEMAPPOS_Z].AsInt);
            var typeId = tileJSON[KEY_TYPE_ID].AsInt;
            tileDict.Add(tilePos, (GameMapGeneralInfo.TileTypeV2) typeId);
            // Tiles whose raw type id is 3 are also listed as obstacles; the other constructor
            // finds them by comparing with TileTypeV2.Obstacle instead.
            if (typeId == 3)
            {
                obstaclePosList.Add(tilePos);
            }
        }

        playerStartPosList = new List<GameMapGeneralInfo.PlayerPositionAndDirection>();
        mapInfoPlayers = new List<MapInfoPlayer>();
        for (int i = 0; i < playersList.Count; i++)
        {
            var playerJSON = playersList[i];
            var playerInfo = new GameMapGeneralInfo.PlayerPositionAndDirection();
            playerInfo.position = new Position(playerJSON[KEY_STARTPOS_X].AsInt, playerJSON[KEY_STARTPOS_Y].AsInt,
                playerJSON[KEY_STARTPOS_Z].AsInt);
            // The JSON stores rotation as an integer, which is converted to a direction here;
            // GetJSONFromMapDataInfo converts it back.
            playerInfo.direction = GameMapGeneralInfo.ConvertDirectionFromQuestionJSON(playerJSON[KEY_STARTROT].AsInt);
            playerStartPosList.Add(playerInfo);

            var endPos = new Position(playerJSON[KEY_ENDPOS_X].AsInt, playerJSON[KEY_ENDPOS_Y].AsInt,
                playerJSON[KEY_ENDPOS_Z].AsInt);
            tileDict.Add(endPos, GameMapGeneralInfo.TileTypeV2.SingleModeEndPoint);
            mapInfoPlayers.Add(new MapInfoPlayer(playerInfo, endPos, playerJSON[KEY_TEAM].AsInt));
        }

        #region Star condition

        // A starCondition node present in the level wins and is kept verbatim as its JSON text;
        // otherwise default rules are derived below.
        if (jsonString["starCondition"] != null)
        {
            starConditionJson = jsonString["starCondition"].ToString();
        }
        else
        {
            var starJson = new JSONClass();
            // Without a suggested answer, stars 2 and 3 require only collecting totalNoOfCrystal
            // crystals, and star 1 has an empty rule.
            if (jsonString[KEY_SUGGESTEDANSWER] == null)
            {
                starJson.Add(KEY_STAR_CONDITION_1, "");
                starJson.Add(KEY_STAR_CONDITION_2, "no_of_cst>=" + jsonString[KEY_TOTALCRYSTAL]);
                starJson.Add(KEY_STAR_CONDITION_3, "no_of_cst>=" + jsonString[KEY_TOTALCRYSTAL]);
            }
            else
            {
                starJson.Add(KEY_STAR_CONDITION_1, "");
                // The command bound is the length of the suggested answer: an answer of 8 commands
                // yields "no_of_cmds<=8" joined by "&&" to the crystal rule.
                starJson.Add(KEY_STAR_CONDITION_2,
                    "no_of_cmds<=" + jsonString[KEY_SUGGESTEDANSWER]["answer"].AsArray.Count + "&&" + "no_of_cst>=" +
                    jsonString[KEY_TOTALCRYSTAL]);
                starJson.Add(KEY_STAR_CONDITION_3,
                    "no_of_cmds<=" + jsonString[KEY_SUGGESTEDANSWER]["answer"].AsArray.Count + "&&" + "no_of_cst>=" +
                    jsonString[KEY_TOTALCRYSTAL]);
            }

            starConditionJson = starJson.ToString();
        }

        #endregion

        #region Creative Space V2 fields

        // Each optional key is read only when present, so a missing one leaves the field default:
        // null preset commands, AR off, 0 crystals, no suggested answer, empty difficulty.
        if (jsonString["presetCommand"] != null) presetCommands = jsonString["presetCommand"].AsArray;
        // AR mode is on only when the stored integer is exactly 1.
        if (jsonString["isArModeOn"] != null) isArModeOn = jsonString["isArModeOn"].AsInt == 1;
        if (jsonString[KEY_TOTALCRYSTAL] != null) goodCrystalCount = jsonString[KEY_TOTALCRYSTAL].AsInt;
        if (jsonString[KEY_SUGGESTEDANSWER] != null)
            suggestedAnswerJsonArry = jsonString[KEY_SUGGESTEDANSWER]["answer"].AsArray;
        if (jsonString["difficulty"] != null) difficulty = jsonString["difficulty"].Value;

        #endregion

        floorSwitchPosList = new List<Position>();
        doorSwitchPosList = new List<Position>();
        collectablesDict = new Dictionary<Position, GameMapGeneralInfo.CollectableType>();
        if (jsonString[KEY_ADDITIONAL] != null)
        {
            var additionalList = jsonString[KEY_ADDITIONAL].AsArray;
            for (int i = 0; i < additionalList.Count; i++)
            {
                var additionalJSON = additionalList[i];
                // Type 2 entries describe a switch-door pair, with pos1 as the floor switch and
                // pos2 as the door; every other type is a collectable at pos1 and pos2 is ignored.
                if (additionalJSON[KEY_TYPE_ID].AsInt == 2)
                {
                    floorSwitchPosList.Add(new Position(additionalJSON[KEY_ADDITIONAL_POS_X_1].AsInt,
                        additionalJSON[KEY_ADDITIONAL_POS_Y_1].AsInt, additionalJSON[KEY_ADDITIONAL_POS_Z_1].AsInt));
                    doorSwitchPosList.Add(new Position(additionalJSON[KEY_ADDITIONAL_POS_X_2].AsInt,
                        additionalJSON[KEY_ADDITIONAL_POS_Y_2].AsInt, additionalJSON[KEY_ADDITIONAL_POS_Z_2].AsInt));
                }
                else
                {
                    var splitCollectablePos = new Position(additionalJSON[KEY_ADDITIONAL_POS_X_1].AsInt,
                        additionalJSON[KEY_ADDITIONAL_POS_Y_1].AsInt, additionalJSON[KEY_ADDITIONAL_POS_Z_1].AsInt);
                    var splitCollectableType = (GameMapGeneralInfo.CollectableType)additionalJSON[KEY_TYPE_ID].AsInt;
                    collectablesDict.Add(splitCollectablePos, splitCollectableType);
                }
            }

            //Mark switch and door tiles
            foreach (Position pos in floorSwitchPosList)
            {
                // Switch and door cells overwrite whatever type the cell had, end point included;
                // obstaclePosList is not revised, so a position can stay listed as an obstacle.
                if (tileDict.ContainsKey(pos))
                {
                    tileDict[pos] = GameMapGeneralInfo.TileTypeV2.SwitchAndDoor;
                }
                else
                {
                    tileDict.Add(pos, GameMapGeneralInfo.TileTypeV2.SwitchAndDoor);
                }
            }

            foreach (Position pos in doorSwitchPosList)
            {
                if (tileDict.ContainsKey(pos))
                {
                    tileDict[pos] = GameMapGeneralInfo.TileTypeV2.SwitchAndDoor;
                }
                else
                {
                    tileDict.Add(pos, GameMapGeneralInfo.TileTypeV2.SwitchAndDoor);
                }
            }
        }

        commandsAvailableList = new List<CommandManagerDetails.CommandsAvailable>();
        if (jsonString[KEY_LIMITATION] != null)
        {
            var limitationList = jsonString[KEY_LIMITATION].AsArray;
            for (int i = 0; i < limitationList.Count; i++)
            {
                var limitationJSON = limitationList[i];
                // An entry of type 13 sets the overall command cap rather than a per-command
                // limit; every other type id is cast to a command action with its own limitCount.
                if (limitationJSON[KEY_TYPE_ID].AsInt == 13)
                {
                    entireCommandsSizeList = limitationJSON[KEY_LIMITCOUNT].AsInt;
                }
                else
                {
                    var newCommandAvailable = new CommandManagerDetails.CommandsAvailable();
                    newCommandAvailable.commandAction =
                        (CommandDetails.CommandActions) limitationJSON[KEY_TYPE_ID].AsInt;
                    newCommandAvailable.limit = limitationJSON[KEY_LIMITCOUNT].AsInt;
                    commandsAvailableList.Add(newCommandAvailable);
                }
            }
        }
        else
        {
            // With no limitation array the level allows Forward, RotateLeft, RotateRight and
            // Collect, each with limit -1, and no overall cap.
            entireCommandsSizeList = -1;
            commandsAvailableList.Add(new CommandManagerDetails.CommandsAvailable(CommandDetails.CommandActions.Forward,
                -1));
            commandsAvailableList.Add(new CommandManagerDetails.CommandsAvailable(
                CommandDetails.CommandActions.RotateLeft, -1));
            commandsAvailableList.Add(new CommandManagerDetails.CommandsAvailable(
                CommandDetails.CommandActions.RotateRight, -1));
            commandsAvailableList.Add(new CommandManagerDetails.CommandsAvailable(
                CommandDetails.CommandActions.Collect, -1));
        }
    }

    /// <summary>
    /// Builds a level from in-memory collections. Only the tile dictionary is copied; the player
    /// list, switch and door lists, collectables and command list are stored by reference, so later
    /// changes by the caller show through. Difficulty and the suggested answer stay unset, and
    /// switch or door cells are not added to tileDict here.
    /// </summary>
    public LCMapDataInfo(Dictionary<Position, GameMapGeneralInfo.TileTypeV2> tileDictWithoutEndPoint,
        List<MapInfoPlayer> mapInfoPlayers, List<Position> floorSwitchPosList,
        List<Position> doorSwitchPosList, Dictionary<Position, GameMapGeneralInfo.CollectableType> collectablesDict,
        List<CommandManagerDetails.CommandsAvailable> commandsAvailableList, int entireCommandsSizeList = -1,
        JSONArray presetCommands = null, bool isArModeOn = false, int goodCrystalCount = 0, string starConditionJson = "")
    {
        //Initialise playerInfos
        this.mapInfoPlayers = mapInfoPlayers;
        //Add player endPos to tileDict, make copy to not corrupt input
        tileDict = new Dictionary<Position, GameMapGeneralInfo.TileTypeV2>(tileDictWithoutEndPoint);
        // The start list is derived from the players, so both stay in the same order; an end point
        // already in the tile copy, or shared by two players, makes Add throw.
        playerStartPosList = new List<GameMapGeneralInfo.PlayerPositionAndDirection>();
        foreach (MapInfoPlayer mapInfoPlayer in mapInfoPlayers)
        {
            tileDict.Add(mapInfoPlayer.endPos, GameMapGeneralInfo.TileTypeV2.SingleModeEndPoint);
            playerStartPosList.Add(mapInfoPlayer.startPosDir);
        }

        //Extract obstacles
        obstaclePosList = new List<Position>();
        // Obstacles are found after end points are added, so an end point never lands in this
        // list.
        foreach (var tilePair in tileDict)
        {
            if (tilePair.Value == GameMapGeneralInfo.TileTypeV2.Obstacle)
            {
                obstaclePosList.Add(tilePair.Key);
            }
        }

        this.floorSwitchPosList = floorSwitchPosList;
        this.doorSwitchPosList = doorSwitchPosList;
        this.collectablesDict = collectablesDict;

        this.commandsAvailableList = commandsAvailableList;
        this.entireCommandsSizeList = entireCommandsSizeList;

        this.presetCommands = presetCommands;
        this.isArModeOn = isArModeOn;
        this.goodCrystalCount = goodCrystalCount;
        this.starConditionJson = starConditionJson;
    }

    /// <summary>
    /// Writes the level back to JSON. Returns null for a null input.
    /// </summary>
    public static JSONNode GetJSONFromMapDataInfo(LCMapDataInfo mapDataInfo,
        List<CommandDetails.CommandActions> suggestedSolutionCommands = null)
    {
        // Emits players, stageMap, the additonal array, totalNoOfCrystal and, when given,
        // suggestedAnswer; the star rules, limitations, preset commands, AR flag and difficulty
        // are not part of the output. All numbers are written as strings.
        if (mapDataInfo == null) return null;

        JSONNode jsonNode = new JSONClass();
        #region Players

        var playersArray = new JSONArray();
        foreach (MapInfoPlayer mapInfoPlayer in mapDataInfo.mapInfoPlayers)
        {
            var playerJsonNode = new JSONClass();
            playerJsonNode.Add(KEY_STARTPOS_X, mapInfoPlayer.startPosDir.position.x.ToString());
            playerJsonNode.Add(KEY_STARTPOS_Y, mapInfoPlayer.startPosDir.position.y.ToString());
            playerJsonNode.Add(KEY_STARTPOS_Z, mapInfoPlayer.startPosDir.position.z.ToString());
            playerJsonNode.Add(KEY_STARTROT,
                GameMapGeneralInfo.ConvertJSONRotationFromDirection(mapInfoPlayer.startPosDir.direction).ToString());
            playerJsonNode.Add(KEY_TEAM, mapInfoPlayer.team.ToString());
            playerJsonNode.Add(KEY_ENDPOS_X, mapInfoPlayer.endPos.x.ToString());
            playerJsonNode.Add(KEY_ENDPOS_Y, mapInfoPlayer.endPos.y.ToString());
            playerJsonNode.Add(KEY_ENDPOS_Z, mapInfoPlayer.endPos.z.ToString());
            playersArray.Add(playerJsonNode);
        }

        jsonNode.Add(KEY_PLAYERS, playersArray);
        #endregion





        #region Map Grid
        var stageMapArray = new JSONArray();
        foreach (var tile in mapDataInfo.tileDict)
        {
            // Each tile is checked against every player's end cell, so end points are left out of
            // stageMap and appear only as endPos fields in the players array.
            var isEndPos = false;
            foreach (MapInfoPlayer mapInfoPlayer in mapDataInfo.mapInfoPlayers)
            {
                if (tile.Key == mapInfoPlayer.endPos) isEndPos = true;
            }

            if (!isEndPos)
            {
                var stageMapNode = new JSONClass();
                stageMapNode.Add(KEY_STAGEMAPPOS_X, tile.Key.x.ToString());
                stageMapNode.Add(KEY_STAGEMAPPOS_Y, tile.Key.y.ToString());
                stageMapNode.Add(KEY_STAGEMAPPOS_Z, tile.Key.z.ToString());
                // The enum value goes out as its integer, so switch and door cells marked by the
                // JSON constructor are written with the SwitchAndDoor type id.
                stageMapNode.Add(KEY_TYPE_ID, ((int) tile.Value).ToString());
                stageMapArray.Add(stageMapNode);
            }
        }

        jsonNode.Add(KEY_STAGEMAP, stageMapArray);
        #endregion




        #region Collectables/Switches

        #region Additional
        var addtionalArray = new JSONArray();
        // Only collectables are written here; switch-door pairs are not emitted as type 2 entries.
        foreach (var d in mapDataInfo.collectablesDict)
        {
            var addtionalOption = new JSONClass();
            addtionalOption.Add(KEY_ADDITIONAL_POS_X_1, d.Key.x.ToString());
            addtionalOption.Add(KEY_ADDITIONAL_POS_Y_1, d.Key.y.ToString());
            addtionalOption.Add(KEY_ADDITIONAL_POS_Z_1, d.Key.z.ToString());
            // Collectables use only pos1, so the pos2 fields are zero-filled to keep every entry
            // the same shape.
            addtionalOption.Add(KEY_ADDITIONAL_POS_X_2, 0.ToString());
            addtionalOption.Add(KEY_ADDITIONAL_POS_Y_2, 0.ToString());
            addtionalOption.Add(KEY_ADDITIONAL_POS_Z_2, 0.ToString());
            addtionalOption.Add(KEY_TYPE_ID, ((int) d.Value).ToString());
            addtionalArray.Add(addtionalOption);
        }

        jsonNode.Add(KEY_ADDITIONAL, addtionalArray);
        #endregion

        #region Total crystal count
        jsonNode.Add(KEY_TOTALCRYSTAL, mapDataInfo.goodCrystalCount.ToString());
        #endregion

        #endregion

        

        #region Suggested Solution
        // A null or empty solution list leaves out the suggestedAnswer key entirely.
        if (suggestedSolutionCommands != null && suggestedSolutionCommands.Count > 0)
        {
            // The JSON constructor and CheckIfCreativeSpaceQuesitonHasSuggestedAnswer read an
            // "answer" array beneath this key.
            var suggestedSolutionJson = GetJsonFromCommandActionList(suggestedSolutionCommands);
            jsonNode.Add(KEY_SUGGESTEDANSWER, suggestedSolutionJson);
        }
        #endregion
        
        return jsonNode;
    }

    public static JSONNode GetJsonFromCommandActionList(List<CommandDetails.CommandActions> commandActions)
    {
        // Serialises with Unity's JsonUtility to a string, then parses that string with SimpleJSON
        // so it can be added to a JSONNode tree.
        return JSON.Parse(JsonUtility.ToJson(new CommandManagerDetails.EntireAnswerJSON(commandActions)));
    }

    public string GetConditionJson()
    {
        return starConditionJson;
    }

    /// <summary>
    /// Get command size limit in overall list
    /// </summary>
    /// <returns>-1 = no limit, >0 = limited</returns>
    public int GetCommandsSizeLimit()
    {
        return entireCommandsSizeList;
    }

    public List<CommandManagerDetails.CommandsAvailable> GetCommandsAvailableList()
    {
        return commandsAvailableList;
    }

    public JSONArray GetPresetCommands()
    {
        return presetCommands;
    }

    public bool GetIsArModeOn()
    {
        return isArModeOn;
    }

    public string GetDifficulty()
    {
        return difficulty;
    }

    public Dictionary<Position, GameMapGeneralInfo.TileTypeV2> GetTileDict()
    {
        return tileDict;
    }

    public Dictionary<Position, GameMapGeneralInfo.CollectableType> GetCollectablePosTypeDict()
    {
        return collectablesDict;
    }

    /// <summary>
    /// Builds a new list on each call by scanning all collectables, so changing it does not affect
    /// the level.
    /// </summary>
    public List<Position> GetCollectablePosListByType(GameMapGeneralInfo.CollectableType type)
    {
        var returnList = new List<Position>();
        foreach (var posTypePair in collectablesDict)
        {
            if (posTypePair.Value == type) returnList.Add(posTypePair.Key);
        }

        return returnList;
    }

    public int GetCollectableCountByType(GameMapGeneralInfo.CollectableType type)
    {
        // Counts the collectable values equal to the given type, for example 3 when three cells
        // hold GoodCrystal.
        return collectablesDict.Values.ToList().Count(u => u == type);
    }

    public List<GameMapGeneralInfo.PlayerPositionAndDirection> GetPlayerStartPosList()
    {
        return playerStartPosList;
    }

    public List<Position> GetSwitchesPosList()
    {
        return floorSwitchPosList;
    }

    public List<Position> GetDoorsPosList()
    {
        return doorSwitchPosList;
    }

    public List<Position> GetObstaclePosList()
    {
        return obstaclePosList;
    }

    /// <summary>
    /// Crystals that are not visible on the map are counted only when at least one MagicBox exists.
    /// For example, a total of 5 with 3 GoodCrystal cells gives 2, and the result goes negative if
    /// more crystals are placed than the total.
    /// </summary>
    public int GetHiddenGoodCrystalCount()
    {
        if (GetCollectableCountByType(GameMapGeneralInfo.CollectableType.MagicBox) == 0) return 0;
        return goodCrystalCount - GetCollectableCountByType(GameMapGeneralInfo.CollectableType.GoodCrystal);
    }

    public List<CommandDetails.CommandActions> GetSuggestedSolutionCmdList()
    {
        var returnList = new List<CommandDetails.CommandActions>();
        // Each answer element's actionId integer is cast straight to a command action, in the
        // stored order.
        foreach (JSONNode jsonNode in suggestedAnswerJsonArry)
        {
            returnList.Add((CommandDetails.CommandActions) jsonNode["actionId"].AsInt);
        }

        return returnList;
    }

    /// <summary>
    /// Returns false when the suggestedAnswer key is absent or its answer array is empty, and true
    /// otherwise.
    /// </summary>
    public static bool CheckIfCreativeSpaceQuesitonHasSuggestedAnswer(JSONNode qstJson)
    {
        if (qstJson[KEY_SUGGESTEDANSWER] == null) return false;
        if (qstJson[KEY_SUGGESTEDANSWER]["answer"].AsArray.Count == 0) return false;
        return true;
    }


}
