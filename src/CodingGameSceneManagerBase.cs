/*
 * Shared base for the coding-game scene managers. It publishes the most recently awakened instance
 * through a static field and holds the camera orbit point and drag-block flag that subclasses set.
 * It also routes API failures to a retry popup, while subclasses supply the orbit point, profile
 * setup, compass handling and drag permission.
 */
using System;
using Dallatix.Core;
using Dallatix.UI.AlertPopup;
using UnityEngine;

public abstract class CodingGameSceneManagerBase : MonoBehaviour
{
    public static CodingGameSceneManagerBase Instance;

    public Camera perspectiveCamera;
    public ResultPanel resultPanel;
    public LCStageResult stageResult;

    protected bool isBlockCameraDrag = true;
    protected Vector3 middlePosition;

    protected abstract void SetCameraRotatePoint();
    protected abstract void InitUserProfile();
    public abstract void SetCompassAndBlockCameraDrag(bool isShowCompass);
    public abstract bool CheckIsAbleToDragCommands();

    void Awake()
    {
        Instance = this;
    }

    public void RotateCamera(float angle)
    {
        // Rotation is ignored while dragging is blocked; otherwise the camera orbits
        // middlePosition around the world up axis.
        if (isBlockCameraDrag) return;
        print("middle position:::" + middlePosition);

        perspectiveCamera.transform.RotateAround(middlePosition, Vector3.up, angle);
    }

    protected void UpdateCameraBlock(bool isBlockCameraDrag)
    {
        // The flag only moves from blocked to unblocked: once it is false, later calls return here
        // and it stays false.
        if (!this.isBlockCameraDrag) return;

        this.isBlockCameraDrag = isBlockCameraDrag;
    }

    public void ResetStarCollected()
    {
        stageResult.StopEnergyFill();
        stageResult.RestartStarCollect();
    }

    public void APICallFailedAction(AccountManager.ErrorType errorType, Action retryAction)
    {
        switch (errorType)
        {
            // Only these three error types show the network error popup with the retry action; any
            // other type does nothing.
            case AccountManager.ErrorType.TokenInvalid:
            case AccountManager.ErrorType.UnknownError:
            case AccountManager.ErrorType.HACK:
                GameManager.PopupGeneralNetworkErrorPanel(false, true, retryAction);
                break;
        }
    }
}
