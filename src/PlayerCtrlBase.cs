/*
 * Defines the shared player-controller contract: it stores the manager, id and positions, and
 * wraps each action's finish callback so the current position is updated after the animation and
 * before the caller continues.
 */
using UnityEngine;
using Vuforia;

public abstract class PlayerCtrlBase : MonoBehaviour
{
    protected int playerId;
    protected bool isPlaySFX;
    protected int playerIndex;
    protected CodingGameManagerBase codingGameManager;
    protected GameMapGeneralInfo.PlayerPositionAndDirection initialPos;
    /// <summary>
    /// Start point for each action's animation; updated only when an action finishes.
    /// </summary>
    protected GameMapGeneralInfo.PlayerPositionAndDirection currentPos;

    public abstract void InitAdditionalConfig(params object[] additionalConfigArray);

    public abstract void ShowPlayer();

    public abstract void HidePlayer();

    public abstract void SetPlayerToInitPos();

    public int GetPlayerId()
    {
        return playerId;
    }

    public GameMapGeneralInfo.PlayerPositionAndDirection GetCurrentPos()
    {
        return currentPos;
    }

    protected void UpdateCurrentPos(GameMapGeneralInfo.PlayerPositionAndDirection newPos)
    {
        currentPos = newPos;
    }

    public abstract void StopPlayerAction();

    public abstract void PlayCommand(CommandDetails.CommandActions commandActions, System.Action<PlayerCtrlEnum.AnimFinishStatus> onFinished = null);

    public void PlayCommand(GameMapGeneralInfo.PlayerActionDetails playerActionDetails, System.Action onFinished)
    {
        // Execute actions

        System.Action actionOnAnimFinish = delegate
        {
            UpdateCurrentPos(playerActionDetails);
            if (onFinished != null)
            {
                onFinished();
            }
        };

        PlayCommandDetailFlow(playerActionDetails, actionOnAnimFinish);
    }

    protected abstract void PlayCommandDetailFlow(GameMapGeneralInfo.PlayerActionDetails playerActionDetails, System.Action onFinished);

    public abstract void UpdateCurrentPos(GameMapGeneralInfo.PlayerActionDetails playerActionDetails);

    public abstract void DoEndGameAction();

    public abstract bool CheckCurrentIfCondition(CommandDetails.IfTypeEnum ifType);

    public virtual void InitPlayer(CodingGameManagerBase codingGameManager, int playerId, GameMapGeneralInfo.PlayerPositionAndDirection initPos, bool isPlaySFX, int playerIndex = 0)
    {
        this.codingGameManager = codingGameManager;
        this.playerId = playerId;
        this.isPlaySFX = isPlaySFX;
        this.playerIndex = playerIndex;

        // Fields are stored before SetPlayerToInitPos so the subclass can use the manager and
        // initial position there.
        initialPos = initPos;
        SetPlayerToInitPos();
    }
}
