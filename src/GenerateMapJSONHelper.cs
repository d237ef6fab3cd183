/*
 * Converts a RawMapInfo into a SimpleJSON object with a "players" array and a "stageMap" array,
 * storing every number as a string. Each player gets start coordinates, a rotation converted from
 * its start direction, its team and its end coordinates. A tile is left out of stageMap when its
 * position equals any player's end position. The nested Raw classes are plain holders that the
 * caller fills before the call.
 */
using System.Collections.Generic;
using UnityEngine;


public class GenerateMapJSONHelper
{
    public static SimpleJSON.JSONNode GenerateJSONFromMap(RawMapInfo rawMapInfo)
    {
        // A null map returns null, but a null players or stageMap list inside it makes the foreach
        // throw.
        if (rawMapInfo == null)
        {
            return null;
        }

        // produce players
        SimpleJSON.JSONArray playerArray = new SimpleJSON.JSONArray();
        foreach (RawPlayer rawPlayer in rawMapInfo.players)
        {
            SimpleJSON.JSONNode player = new SimpleJSON.JSONClass();
            player.Add("startPosX", rawPlayer.startPosDir.position.x.ToString());
            player.Add("startPosY", rawPlayer.startPosDir.position.y.ToString());
            player.Add("startPosZ", rawPlayer.startPosDir.position.z.ToString());
            player.Add("startRotation", GameMapGeneralInfo.ConvertJSONRotationFromDirection(rawPlayer.startPosDir.direction).ToString());
            player.Add("team", rawPlayer.team.ToString());
            player.Add("endPosX", rawPlayer.endPos.x.ToString());
            player.Add("endPosY", rawPlayer.endPos.y.ToString());
            player.Add("endPosZ", rawPlayer.endPos.z.ToString());
            playerArray.Add(player);
        }

        // produce stageMap
        SimpleJSON.JSONArray stageMapArray = new SimpleJSON.JSONArray();
        foreach(RawTile rawTile in rawMapInfo.stageMap)
        {
            // check if theres any player on tile
            bool hasPlayer = false;
            // For example, a tile at (4,0,0) when some player ends at (4,0,0) is dropped, so that
            // cell appears only through the player's end fields.
            foreach (RawPlayer rawPlayer in rawMapInfo.players)
            {
                if (rawTile.tilePos == rawPlayer.endPos)
                {
                    hasPlayer = true;
                }
            }

            if (!hasPlayer)
            {
                SimpleJSON.JSONNode stageMap = new SimpleJSON.JSONClass();
                stageMap.Add("posX", rawTile.tilePos.x.ToString());
                stageMap.Add("posY", rawTile.tilePos.y.ToString());
                stageMap.Add("posZ", rawTile.tilePos.z.ToString());
                // The tile type is written as its enum's integer value.
                stageMap.Add("typeId", ((int)rawTile.tileType).ToString());
                stageMapArray.Add(stageMap);
            }
        }

        // concatenate two arrays into one object
        SimpleJSON.JSONClass resultMapJSON = new SimpleJSON.JSONClass();
        resultMapJSON.Add("players", playerArray);
        resultMapJSON.Add("stageMap", stageMapArray);

        return resultMapJSON;
    }

    public class RawPlayer
    {
        public GameMapGeneralInfo.PlayerPositionAndDirection startPosDir;
        public Position endPos;
        public int team;

        /// <summary>
        /// team defaults to 1 when it is not passed.
        /// </summary>
        public RawPlayer(GameMapGeneralInfo.PlayerPositionAndDirection startPosDir, Position endPos, int team = 1)
        {
            this.startPosDir = startPosDir;
            this.endPos = endPos;
            this.team = team;
        }
    }

    public class RawTile
    {
        public Position tilePos;
        public GameMapGeneralInfo.TileTypeV2 tileType;

        public RawTile(Position tilePos, GameMapGeneralInfo.TileTypeV2 tileType = GameMapGeneralInfo.TileTypeV2.Normal)
        {
            this.tilePos = tilePos;
            this.tileType = tileType;
        }
    }

    public class RawMapInfo
    {
        public List<RawPlayer> players;
        public List<RawTile> stageMap;

        /// <summary>
        /// The lists are kept by reference, so changes the caller makes later appear in the
        /// generated JSON.
        /// </summary>
        public RawMapInfo(List<RawPlayer> players, List<RawTile> stageMap)
        {
            this.players = players;
            this.stageMap = stageMap;
        }
    }

}
