/*
 * Names the tracker model kinds used by the SpaceWalk, SpeedMatch and ThunderGo modes. A
 * serializable class pairs one kind with a GameObject so the mapping can be filled in the
 * inspector.
 */
using UnityEngine;

public class ARBoardGameVFXManager : MonoBehaviour
{
    /// <summary>
    /// Unity stores enum fields by integer value, which follows declaration order, so inserting or
    /// reordering members changes which kind already-serialized pairs point to.
    /// </summary>
    public enum TrackerModelType
    {
        SpaceWalk_Starting,
        SpaceWalk_Goal,
        SpaceWalk_Footstep_NotStepped,
        SpaceWalk_Footstep_Stepped,
        SpaceWalk_Footstep_NotChained,

        SpeedMatch_Answer_Blue_Kettle,
        SpeedMatch_Answer_Blue_Charger,
        SpeedMatch_Answer_Blue_Bandage,
        SpeedMatch_Answer_Blue_WaterLung,
        SpeedMatch_Answer_Red_Fuel,
        SpeedMatch_Answer_Red_Mask,
        SpeedMatch_Answer_Red_Pan,
        SpeedMatch_Answer_Red_Key,
        SpeedMatch_Question_Blue_Flower,
        SpeedMatch_Question_Blue_Phone,
        SpeedMatch_Question_Blue_Wound,
        SpeedMatch_Question_Blue_Drown,
        SpeedMatch_Question_Red_Rocket,
        SpeedMatch_Question_Red_Sneeze,
        SpeedMatch_Question_Red_Steak,
        SpeedMatch_Question_Red_Door,
        
        ThunderGo_Obstacle,
        ThunderGo_Starting,
        ThunderGo_Goal,
    }

    [System.Serializable]
    public class GameObjectByTrackerModelTypePair
    {
        public TrackerModelType trackerModelType;
        public GameObject pairedObject;
    }
}
