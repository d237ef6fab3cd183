/*
 * Declares an abstract MonoBehaviour base holding a serializable pairing of one tracker type with
 * a player position and direction, so such pairs can be set in the Unity inspector.
 */
using System;
using UnityEngine;
using Vuforia;
using Random = UnityEngine.Random;

public abstract class ARBoardCoreGameManagerBase : MonoBehaviour
{
    [Serializable]
    public class TrackerComponent
    {
        public ARBoardVariable.TrackerType trackerType;
        public GameMapGeneralInfo.PlayerPositionAndDirection position;

        public TrackerComponent(ARBoardVariable.TrackerType trackerType,
            GameMapGeneralInfo.PlayerPositionAndDirection position)
        {
            this.trackerType = trackerType;
            this.position = position;
        }
    }
}
