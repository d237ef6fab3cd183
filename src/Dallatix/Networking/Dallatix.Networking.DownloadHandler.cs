/*
 * Downloads files on a MonoBehaviour, one coroutine per integer request id, so several downloads
 * can run at once. DownloadFile takes a new id and starts DownloadFileWithRequestId, which marks
 * the id as active, creates the destination folder, polls a WWW request once per frame and writes
 * the bytes to disk if there is no error. While the request runs, callers can read progress by id,
 * and each stop request goes into a list that the polling loop checks. When a download ends for
 * any reason other than a duplicate id, the id leaves the active list and its progress entry is
 * deleted ten seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Dallatix.Networking
{
    public class DownloadHandler : MonoBehaviour
    {
        #region Params
        /// <summary>
        /// Holds the latest WWW progress for each id. An entry appears only after the first frame
        /// in which the request is still running and the network is reachable.
        /// </summary>
        private Dictionary<int, float> downloadProgressDict = new Dictionary<int, float>();
        private List<int> downloadingRequestIdList = new List<int>();
        /// <summary>
        /// Holds ids waiting to be stopped. An entry leaves this list only when the polling loop
        /// for that id finds it.
        /// </summary>
        private List<int> forceStopDownloadRequestIdList = new List<int>();
        /// <summary>
        /// Starts at -1, so the first id handed out is 0.
        /// </summary>
        private int largestDownloadRequestId = -1;
        private object generateIdLockObj = new object();
        private object downloadingRequestIdListLockObj = new object();
        #endregion Params



        #region Public Method
        public int DownloadFile(string sourcePath, string destPath, Action<DownloadEnum.DownloadResultType> onFinished)
        {
            int downloadRequestId = GenerateDownloadRequestId();

            // StartCoroutine runs the coroutine body at once, up to its first yield. So the
            // directory check and the WWW creation happen before this method returns the id.
            StartCoroutine(DownloadFileWithRequestId(sourcePath, destPath, downloadRequestId, onFinished));

            return downloadRequestId;
        }

        /// <summary>
        /// 取得下載檔案進度
        /// </summary>
        /// <param name="downloadRequestId"></param>
        /// <returns></returns>
        public float GetDownloadProgress(int downloadRequestId)
        {
            if (downloadProgressDict.ContainsKey(downloadRequestId) == false)
            {
                // Also returned before the first progress update and once the delayed removal has
                // run after the download ends.
                return -1.0f;
            }

            return downloadProgressDict[downloadRequestId];
        }

        /// <summary>
        /// 強制停止下載檔案
        /// </summary>
        /// <param name="downloadRequestId"></param>
        public void ForceStopDownload(int downloadRequestId)
        {
            if (forceStopDownloadRequestIdList.Contains(downloadRequestId) == false)
            {
                forceStopDownloadRequestIdList.Add(downloadRequestId);
            }
        }

        /// <summary>
        /// 強制停止目前執行的所有下載行為
        /// </summary>
        public void ForceStopDownloadAll()
        {
            // Queues only the ids that are active right now, so downloads started later are not
            // stopped. An id can end up in the list twice; IsNeedForceStopDownload removes every
            // copy.
            forceStopDownloadRequestIdList.AddRange(downloadingRequestIdList);
        }
        #endregion Public Method



        private int GenerateDownloadRequestId()
        {
            lock (generateIdLockObj)
            {
                largestDownloadRequestId++;

                return largestDownloadRequestId;
            }
        }

        private IEnumerator DownloadFileWithRequestId(string sourcePath, string destPath, int downloadRequestId, Action<DownloadEnum.DownloadResultType> onFinished)
        {
            // Skips cleanup for a duplicate id, because the active-list entry and progress entry
            // belong to the download already running under that id.
            Action<DownloadEnum.DownloadResultType> onProgressFinished = (resultType) =>
            {
                if (resultType != DownloadEnum.DownloadResultType.DuplicateRequestId)
                {
                    downloadingRequestIdList.Remove(downloadRequestId);
                    StartCoroutine(RemoveDownloadProgress(downloadRequestId, 10.0f));
                }

                if (onFinished != null)
                    onFinished(resultType);
            };

            lock (downloadingRequestIdListLockObj)
            {
                // Holding the lock keeps the check and the add together, so two coroutines cannot
                // both register the same id.
                if (downloadingRequestIdList.Contains(downloadRequestId))
                {
                    onProgressFinished(DownloadEnum.DownloadResultType.DuplicateRequestId);

                    yield break;
                }
                else
                {
                    downloadingRequestIdList.Add(downloadRequestId);
                }
            }

            string directoryName = Path.GetDirectoryName(destPath);

            if (Directory.Exists(directoryName) == false)
            {
                Directory.CreateDirectory(directoryName);
            }

            bool isForceStopped = false;

            WWW www = new WWW(sourcePath);

            www.threadPriority = ThreadPriority.Low;

            // The loop ends when the request finishes or when a stop or network loss sets www to
            // null. Progress is not updated after isDone, so the last stored value can be below 1.
            while (www != null && www.isDone == false)
            {
                if (IsNeedForceStopDownload(downloadRequestId))
                {
                    www.Dispose();
                    www = null;

                    isForceStopped = true;
                }
                else if (CheckNetwork() == false)
                {
                    www.Dispose();
                    www = null;
                }
                else
                {
                    UpdateDownloadProgress(downloadRequestId, www.progress);
                }

                yield return null;
            }

            // A null www means the loop discarded the request; isForceStopped tells the two
            // reasons apart.
            if (www == null)
            {
                if (isForceStopped)
                {
                    onProgressFinished(DownloadEnum.DownloadResultType.ForceStopped);
                }
                else
                {
                    onProgressFinished(DownloadEnum.DownloadResultType.Failure);
                }

                yield break;
            }

            // An empty or null error means the request completed; only then are the bytes written.
            if (string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Downloaded file name = " + sourcePath);

                Debug.Log("Start WriteAllBytes to : " + destPath);
                File.WriteAllBytes(destPath, www.bytes);
                Debug.Log("Finish WriteAllBytes to : " + destPath);
                onProgressFinished(DownloadEnum.DownloadResultType.Success);
            }
            else
            {
                onProgressFinished(DownloadEnum.DownloadResultType.Failure);
            }
        }

        /// <summary>
        /// 檢查是否需要強制停止下載
        /// </summary>
        /// <param name="downloadRequestId"></param>
        /// <returns></returns>
        private bool IsNeedForceStopDownload(int downloadRequestId)
        {
            if (forceStopDownloadRequestIdList.Contains(downloadRequestId))
            {
                // Removes every copy of the id, so a stop request is used up once and cannot stop
                // a later request that reuses the id.
                forceStopDownloadRequestIdList.RemoveAll((item) =>
                {
                    return item == downloadRequestId;
                });

                return true;
            }

            return false;
        }

        /// <summary>
        /// 檢查網路狀態是否可以下載
        /// </summary>
        /// <returns></returns>
        private bool CheckNetwork()
        {
            NetworkReachability reachability = Application.internetReachability;

            switch (reachability)
            {
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    {
                        return true;
                    }
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    {
                        return true;
                    }
            }

            // NotReachable, and any value not listed above, blocks the download.
            return false;
        }

        /// <summary>
        /// 更新檔案下載進度
        /// </summary>
        /// <param name="downloadRequestId"></param>
        /// <param name="downloadProgress"></param>
        private void UpdateDownloadProgress(int downloadRequestId, float downloadProgress)
        {
            if (downloadProgressDict.ContainsKey(downloadRequestId) == false)
            {
                downloadProgressDict.Add(downloadRequestId, downloadProgress);
            }
            else
            {
                downloadProgressDict[downloadRequestId] = downloadProgress;
            }
        }

        private IEnumerator RemoveDownloadProgress(int downloadRequestId, float delayTime)
        {
            // The delay lets callers read the final progress value for ten seconds after the
            // download ends.
            yield return new WaitForSeconds(delayTime);

            downloadProgressDict.Remove(downloadRequestId);
        }
    }
}
