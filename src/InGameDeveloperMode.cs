/*
 * Switches an in-game scene into developer mode when the shared game-data flag is set at startup.
 * Every child of the players container is activated, and outside single-player the perspective
 * camera is moved to a stored position and rotation. It also holds a default map description as a
 * JSON constant and an input field for previewing question data.
 */
using UnityEngine;
using UnityEngine.UI;
using static InGameManager;

public class InGameDeveloperMode : MonoBehaviour
{
    /// <summary>
    /// Public constant holding a complete map description as one JSON object string, with its
    /// player, stage tile, limitation and preset command sections inline.
    /// </summary>
    public const string MAP_VIEWER_DEFAULT_MAP_DATA_JSON =
        "{\"players\":[{\"startPosX\":7,\"startPosY\":10,\"startPosZ\":0,\"startRotation\":4,\"team\":1,\"endPosX\":7,\"endPosY\":8,\"endPosZ\":0}],\"stageMap\":[{\"posX\":7,\"posY\":7,\"posZ\":1,\"typeId\":1},{\"posX\":7,\"posY\":10,\"posZ\":0,\"typeId\":1},{\"posX\":8,\"posY\":7,\"posZ\":0,\"typeId\":1},{\"posX\":8,\"posY\":9,\"posZ\":0,\"typeId\":1},{\"posX\":8,\"posY\":10,\"posZ\":0,\"typeId\":1},{\"posX\":9,\"posY\":7,\"posZ\":0,\"typeId\":1},{\"posX\":9,\"posY\":10,\"posZ\":0,\"typeId\":1},{\"posX\":10,\"posY\":7,\"posZ\":1,\"typeId\":1},{\"posX\":10,\"posY\":8,\"posZ\":0,\"typeId\":1},{\"posX\":10,\"posY\":9,\"posZ\":0,\"typeId\":1},{\"posX\":10,\"posY\":10,\"posZ\":1,\"typeId\":1}],\"additonal\":[{\"pos1X\":9,\"pos1Y\":10,\"pos1Z\":0,\"pos2X\":0,\"pos2Y\":0,\"pos2Z\":0,\"typeId\":1},{\"pos1X\":10,\"pos1Y\":8,\"pos1Z\":0,\"pos2X\":0,\"pos2Y\":0,\"pos2Z\":0,\"typeId\":1},{\"pos1X\":8,\"pos1Y\":7,\"pos1Z\":0,\"pos2X\":0,\"pos2Y\":0,\"pos2Z\":0,\"typeId\":1}],\"limitation\":[{\"typeId\":13,\"limitCount\":7},{\"typeId\":14,\"limitCount\":-1},{\"typeId\":7,\"limitCount\":-1},{\"typeId\":5,\"limitCount\":-1},{\"typeId\":6,\"limitCount\":-1},{\"typeId\":8,\"limitCount\":-1},{\"typeId\":9,\"limitCount\":-1}],\"presetCommand\":[{\"type\":10,\"isLocked\":true,\"inMain\":true,\"count\":3,\"isCountLocked\":true,\"isConditionLocked\":false,\"condition\":[],\"commands\":[]},{\"type\":14,\"isLocked\":false,\"inMain\":false,\"count\":999,\"isCountLocked\":false,\"isConditionLocked\":false,\"condition\":[],\"commands\":[]},{\"type\":15,\"isLocked\":false,\"inMain\":false,\"count\":999,\"isCountLocked\":false,\"isConditionLocked\":false,\"condition\":[],\"commands\":[]}],\"totalNoOfCrystal\":5}";

    /// <summary>
    /// Parent whose direct children are the player objects; each child is switched on in developer
    /// mode.
    /// </summary>
    public Transform players;
    public Camera perspectiveCamera;
    /// <summary>
    /// Index 0 is used as the camera's local position and index 1 as its local Euler angles, so
    /// outside single-player the array needs at least two entries.
    /// </summary>
    public Vector3[] cameraValues;

    [Header("QuestionPreviewer")]
    public InputField jsonInputField;

    void Start()
    {
        if (GameDataCtx.isDeveloperMode)
        {
            InitDeveloperMode();
        }
    }

    public void InitDeveloperMode()
    {
        // Iterating a Transform visits only its direct children, not deeper descendants.
        foreach (Transform p in players)
        {
            p.gameObject.SetActive(true);
        }
        if (!GameDataCtx.isSinglePlayer)
        {
            perspectiveCamera.transform.localPosition = cameraValues[0];
            perspectiveCamera.transform.localEulerAngles = cameraValues[1];
        }
    }

    public void OnSubmitMapJSONBtnClick()
    {
    }
}
