using System;
using System.Collections;
using UnityEngine;
using Dallatix.Core;
using Dallatix.Database;
using static Dallatix.Database.DBEnum;

/// <summary>
/// Added at runtime by the first scene to prepare what ships in StreamingAssets before anything
/// reads it: the local databases, the bundled level details and the Vuforia data sets. Each
/// step runs after the previous one has succeeded, and onFinished reports whether all of them
/// did.
/// </summary>
public class StreamingAssetsHandler : MonoBehaviour
{
    public void HandleStreamingAssets(Action<bool> onFinished)
    {
        StartCoroutine(HandleStreamingAssetsCoroutine(onFinished));
    }

    private IEnumerator HandleStreamingAssetsCoroutine(Action<bool> onFinished)
    {
        // The databases come first: AccountManager and APICallHandler open them as soon as they
        // are reached. A database prepared earlier in this run is not prepared again.
        if (DBCommonManager.GetCurrentDBStatus() != DBStatus.Ready)
        {
            DBCommonManager.InitDB();
            while (DBCommonManager.GetCurrentDBStatus() == DBStatus.NotReady)
            {
                yield return null;
            }
        }

        bool isSuccess = DBCommonManager.GetCurrentDBStatus() == DBStatus.Ready;
        if (!isSuccess)
        {
            Debug.LogError("StreamingAssetsHandler : local DB cannot be prepared.");
        }

        // The bundled level details are copied once; later updates are downloaded into the same
        // folder and must not be overwritten. MERS lists its levels from the server, but its result
        // still takes the question's details (qiqg_id) from here.
        if (isSuccess && LCLevelManager.CheckIsNeedToCopyStreamingAssets())
        {
            yield return StartCoroutine(WaitForStep(LCLevelManager.CopyFilesFromStreamingAssets, result => isSuccess = result));
            if (!isSuccess)
            {
                Debug.LogError("StreamingAssetsHandler : level details cannot be copied.");
            }
            else
            {
                // The level manager read the folder when the account manager woke, before the copy.
                Singleton<AccountManager>.Instance.GetLevelManager_LC().ReloadAllDetails();
            }
        }

        if (isSuccess)
        {
            yield return StartCoroutine(WaitForStep(Singleton<GameUtil>.Instance.CopyVuforiaDataSetToPersistentPath, result => isSuccess = result));
            if (!isSuccess)
            {
                Debug.LogError("StreamingAssetsHandler : Vuforia data sets cannot be copied.");
            }
        }

        if (onFinished != null)
        {
            onFinished(isSuccess);
        }
    }

    /// <summary>
    /// Starts a step that reports through a callback and waits until it has.
    /// </summary>
    private IEnumerator WaitForStep(Action<Action<bool>> step, Action<bool> onResult)
    {
        bool isDone = false;
        step(result =>
        {
            onResult(result);
            isDone = true;
        });

        while (!isDone)
        {
            yield return null;
        }
    }
}
