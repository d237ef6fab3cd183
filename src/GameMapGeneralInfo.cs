/*
 * Shared grid vocabulary for the map code: the four facing directions, with conversions to and
 * from rotation angles, Unity quaternions and the question JSON's numbering, plus the enums and
 * small records the map manager returns. Directions are numbered clockwise Up=1, Right=2, Down=3,
 * Left=4, and GetRotatedDirection steps through that numbering. The JSON numbering differs
 * (Down=2, Right=4), so the two JSON converters must be kept in step with each other rather than
 * with the enum values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameMapGeneralInfo
{
    /// <summary>
    /// A pose on the grid; Serializable so Unity can store it in serialized fields.
    /// </summary>
    [Serializable]
    public struct PlayerPositionAndDirection
    {
        public Position position;
        public GameMapGeneralInfo.Direction direction;

        public PlayerPositionAndDirection(Position position, GameMapGeneralInfo.Direction direction)
        {
            this.position = position;
            this.direction = direction;
        }

        /// <summary>
        /// Equal only when the other object is also this struct and both the position (compared
        /// with Position's == operator) and the direction match; a null or differently typed object
        /// gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            
            PlayerPositionAndDirection cmp = (PlayerPositionAndDirection)obj;
            bool isPositionSame = this.position == cmp.position;
            if (isPositionSame && this.direction == cmp.direction)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the sum of the coordinates and the direction value, so equal poses hash alike
            // but distinct ones can share a hash: (1,0,0) and (0,1,0) facing Up both sum to 2.
            return (position.x + position.y + position.z + (int)direction).GetHashCode();
        }

        public static bool operator ==(PlayerPositionAndDirection position1, PlayerPositionAndDirection position2)
        {
            return position1.Equals(position2);
        }

        public static bool operator !=(PlayerPositionAndDirection position1, PlayerPositionAndDirection position2)
        {
            return !(position1 == position2);
        }
    }

    public enum Direction
    {
        Up = 1,
        Right,
        Down,
        Left
    }
    
    public static Quaternion GetPlayerRotationQuaternion(Direction direction)
    {
        return Quaternion.AngleAxis(DirectionRotateAngleDict[direction], Vector3.up);
    }

    public static Direction GetDirectionByAngleFloat(float angle)
    {
        // Only angles above 360 are wrapped, e.g. 400 becomes 40 and maps to Up; exactly 360 and
        // negative angles match none of the ranges below and also give Up.
        if (angle > 360f)
        {
            angle %= 360f;
        }

        // Each direction covers a 90-degree sector centred on its angle in
        // DirectionRotateAngleDict, e.g. 100 lies in [45,135) and gives Right.
        if (angle >= 45f && angle < 135f)
        {
            return Direction.Right;
        }
        if (angle >= 135f && angle < 225f)
        {
            return Direction.Down;
        }
        if (angle >= 225f && angle < 315f)
        {
            return Direction.Left;
        }
        return Direction.Up;
    }

    /// <summary>
    /// Steps one place through the clockwise numbering and wraps between 1 and 4: turning left from
    /// Up gives 0, which wraps to 4 (Left); turning right from Left gives 5, which wraps to 1 (Up).
    /// </summary>
    public static Direction GetRotatedDirection(Direction currentDirection, bool isTurnLeft)
    {
        long resultVal = (long)currentDirection;
        
        if (isTurnLeft)
        {
            resultVal -= 1;
        }
        else
        {
            resultVal += 1;
        }

        if (resultVal < 1)
        {
            resultVal = 4;
        }
        else if (resultVal > 4)
        {
            resultVal = 1;
        }

        return (Direction) resultVal;
    }

    /// <summary>
    /// Question JSON numbers directions 1 Up, 2 Down, 3 Left, 4 Right; any other number is treated
    /// as Right.
    /// </summary>
    public static Direction ConvertDirectionFromQuestionJSON(int directionJSONValue)
    {
        switch (directionJSONValue)
        {
            case 1:
                return Direction.Up;
            
            case 2:
                return Direction.Down;
            
            case 3:
                return Direction.Left;
            
            default: // Right
                return Direction.Right;
        }
    }

    /// <summary>
    /// Inverse of ConvertDirectionFromQuestionJSON, so a direction survives a round trip through
    /// the JSON numbering.
    /// </summary>
    public static int ConvertJSONRotationFromDirection(Direction direction)
    {
        switch (direction)
        {
            case Direction.Down:
                return 2;

            case Direction.Left:
                return 3;

            case Direction.Right:
                return 4;

            default: // Up
                return 1;
        }
    }

    public enum PlayerActionSituation
    {
        Forward,
        FallToWater,
        FallToGround,
        HitWall,
        RotateLeft,
        RotateRight,
        JumpUp,
        JumpDown,
        JumpToSameLevel,
        CollectGoodCrystal,
        CollectBadCrystal,
        Idle
    }

    /// <summary>
    /// Degrees about Vector3.up for each facing; each angle lies inside the sector that
    /// GetDirectionByAngleFloat maps back to the same direction.
    /// </summary>
    private static Dictionary<Direction, int> DirectionRotateAngleDict = new Dictionary<Direction, int>()
    {
        {Direction.Up, 0},
        {Direction.Right, 90},
        {Direction.Down, 180},
        {Direction.Left, 270}
    };

    /// <summary>
    /// None is the value reported when a cell holds no collectable.
    /// </summary>
    public enum CollectableType
    {
        GoodCrystal = 1,
        None = 2,
        Fire = 3,
        MagicBox = 4,
        BadCrystal = 5
    }
    
    // Not allow to change these enum values because they are related to JSON files
    public enum TileTypeV2
    {
        /// <summary>
        /// None = -1 is not a tile kind read from JSON here but the value GetTileType returns for a
        /// position with no tile.
        /// </summary>
        None = -1,
        Normal = 1,
        Broken,
        Obstacle,
        SingleModeEndPoint,
        SwitchAndDoor
    }

    /// <summary>
    /// Result of checking a command: the pose the player would end in or move toward, and the
    /// outcome to play.
    /// </summary>
    public class PlayerActionDetails
    {
        public PlayerPositionAndDirection destPos;
        public PlayerActionSituation situation;

        public PlayerActionDetails(PlayerPositionAndDirection destPos,
            PlayerActionSituation situation)
        {
            this.destPos = destPos;
            this.situation = situation;
        }
    }
}
