/*
 * A start-point marker in the map editor that keeps a facing direction and turns its player model
 * to match. It connects its rotate, confirm and remove handlers to the shared relocation buttons.
 */
using UnityEngine;

public class CSStartPointBehaviour : CSAdditionalObjectBehaviour
{

    /// <summary>
    /// Starts facing Up. Each rotation steps it one turn left or right through GetRotatedDirection,
    /// and the model's local rotation follows it.
    /// </summary>
    private GameMapGeneralInfo.Direction direction = GameMapGeneralInfo.Direction.Up;

    [Header("Start point object reference")]
    public Transform playerObjTransform;


    private void Awake()
    {
        objType = CreativeSpaceMapCreationManager.Type.StartPoint;
    }

    private void Start()
    {
        //Player script for death and climb animation in Start() or Awake() shouldn't be active
        playerObjTransform.GetComponent<Animator>().SetBool("ForceIdle", true);
    }


    private void Rotate(bool isRotateLeft)
    {
        direction = GameMapGeneralInfo.GetRotatedDirection(direction, isRotateLeft);
        playerObjTransform.localRotation = GameMapGeneralInfo.GetPlayerRotationQuaternion(direction);
    }

    public GameMapGeneralInfo.Direction GetDirection()
    {
        return direction;
    }

    protected override void InitRelocationButtons()
    {
        // Awake sets objType to StartPoint, so the first argument is true and the rotate buttons
        // are shown.
        mapCreationManager.relocationBtnManager.Init(objType == CreativeSpaceMapCreationManager.Type.StartPoint, OnConfirmBtnClick, OnRemoveBtnClick, OnLeftRotateBtnClick, OnRightRotateBtnClick);
    }

#region Button Function
    public void OnLeftRotateBtnClick()
    {
        Rotate(true);
    }

    public void OnRightRotateBtnClick()
    {
        Rotate(false);
    }

#endregion
}
