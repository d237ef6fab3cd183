/*
 * Supplies empty implementations of CodingGameManagerBase's hooks. The run, finish, endpoint and
 * reset hooks do nothing, dragging commands is always allowed, and the additional per-player
 * config array is null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ARBGCodingGameManager : CodingGameManagerBase
{
    protected override void RunCommandManagerCommands(Dictionary<int, CommandOperationModel.OperationStepDetails> operationStepDetailsDict)
    {
    }

    public override void EndPointReached(int playerId)
    {
    }

    public override bool CheckIsAbleToDragCommands()
    {
        return true;
    }

    protected override void CommandManagerFinishedRunAllCommands(int playerId)
    {
    }

    protected override object[] GetPlayerAdditionalConfigArray(SpawnPlayerDetails spawnPlayerDetails)
    {
        return null;
    }

    protected override void ResetCommandManagersToReadyToRunCommands()
    {
    }
}
