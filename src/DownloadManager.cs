using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Dallatix.Core;

/// <summary>
/// The older image and file helpers of the level and stage maps. The work is done by GameUtil
/// (GetImageByPath, CopyLocalFile, DownlaodFile); this class keeps the names its callers use.
/// </summary>
public class DownloadManager : Singleton<DownloadManager>
{
    public enum DownloadReturnType
    {
        Success,
        Failure
    }

    /// <summary>
    /// Copies a bundled file (e.g. a zip or database in StreamingAssets) to destPath, overwriting
    /// it. Yield on it to wait for the copy; onFinished gets the result.
    /// </summary>
    public static IEnumerator CopyLocalFolder(string sourcePath, string destPath, Action<DownloadReturnType> onFinished)
    {
        bool isDone = false;
        bool isSuccess = false;
        Singleton<GameUtil>.Instance.CopyLocalFile(sourcePath, destPath, false, result =>
        {
            isSuccess = result;
            isDone = true;
        });

        while (!isDone)
        {
            yield return null;
        }

        if (onFinished != null)
        {
            onFinished(isSuccess ? DownloadReturnType.Success : DownloadReturnType.Failure);
        }
    }

    /// <summary>
    /// Returns null when there is no image file at fullPath, so callers can try another path or
    /// poll until a download has finished.
    /// </summary>
    public Sprite GetImageByPath(string fullPath)
    {
        if (string.IsNullOrEmpty(fullPath) || !File.Exists(fullPath))
        {
            return null;
        }
        return Singleton<GameUtil>.Instance.GetImageByPath(fullPath);
    }

    /// <summary>
    /// Downloads the server image at relativePath (e.g. "/img/l1.png", relative to the server
    /// base URL) to the same relative path under persistentDataPath, where GetImageByPath finds it.
    /// </summary>
    public void DownloadImage(string relativePath)
    {
        if (string.IsNullOrEmpty(relativePath))
        {
            return;
        }

        string sourceURL = GameConfig.BaseURL + relativePath;
        string destPath = Application.persistentDataPath + relativePath;
        Singleton<GameUtil>.Instance.DownlaodFile(sourceURL, destPath, false, resultType =>
        {
            if (resultType != DownloadEnum.DownloadResultType.Success)
            {
                Debug.LogWarning("DownloadImage failed : " + sourceURL + " , " + resultType);
            }
        });
    }
}
