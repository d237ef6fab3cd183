/*
 * Builds a list of assets that need downloading from an API JSON response, then downloads them one
 * at a time in a coroutine. Subclasses supply all per-asset-type details. ResetNeedUpdateItemList
 * walks every DownloadAssetType and reads its node as an object or an array. It turns each entry
 * into an UpdateItem and keeps it only if the subclass accepts it and its stored checksum differs.
 * UpdateNeedUpdateItems copies that list and steps through it, starting each download through
 * GameUtil and polling until callbacks set the shared finish flags. A success runs
 * PostUpdateAction and then records the checksum through APICallHandler; any failure ends the run
 * with false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using Dallatix.Core;

namespace Dallatix.Networking
{
    public abstract class DownloadAssetManagerBase : MonoBehaviour
    {        
        /// <summary>
        /// For each asset type, the subclass says which response node holds its entries and whether
        /// that node is a single object or an array of entries.
        /// </summary>
        protected abstract NodeTypeOnAPI GetNodeTypeOnAPI(DownloadEnum.DownloadAssetType assetType);
        protected abstract string GetNodeNameOnAPI(DownloadEnum.DownloadAssetType assetType);
        protected abstract List<string> GetAdditionalInfoKeyList(DownloadEnum.DownloadAssetType assetType);
        /// <summary>
        /// Receives detailsNode[additionalInfoKey] exactly as read from the entry; the converted
        /// result is stored in the item's additional info under the same key.
        /// </summary>
        protected abstract object ConvertAdditionalInfoValue(DownloadEnum.DownloadAssetType assetType, string additionalInfoKey, JSONNode rawValue);
        /// <summary>
        /// The returned string is the key under which checksums are both looked up and stored, so
        /// equal info dictionaries must give the same string for version checks to match.
        /// </summary>
        protected abstract string ConvertWholeAdditionalInfoToString(DownloadEnum.DownloadAssetType assetType, Dictionary<string, object> additionalInfoDict);
        /// <summary>
        /// Runs before the version check; a false result drops the entry from needUpdateItemList.
        /// </summary>
        protected abstract bool GetIsValidUpdateItem(UpdateItem item);
        protected abstract string GetItemDestPath(UpdateItem item);
        protected abstract bool GetIsNeedUnzip(UpdateItem item);
        /// <summary>
        /// Runs after a successful download. Returning false marks the whole run failed and keeps
        /// the checksum from being recorded.
        /// </summary>
        protected abstract bool PostUpdateAction(UpdateItem item);        

        public enum NodeTypeOnAPI { JSONObject, JSONArray, }

        /// <summary>
        /// One downloadable entry. GetTotalUpdateItemSize divides the summed size by 1024*1024 to
        /// report megabytes.
        /// </summary>
        public class UpdateItem
        {
            public DownloadEnum.DownloadAssetType assetType;
            public string checksum;
            public string url;
            public int size;
            public Dictionary<string, object> additionalInfoDict;

            public UpdateItem(DownloadEnum.DownloadAssetType assetType, string checksum, string url, int size)
            {
                this.assetType = assetType;
                this.checksum = checksum;
                this.url = url;
                this.size = size;
                this.additionalInfoDict = new Dictionary<string, object>();
            }

            /// <summary>
            /// Replaces any value already stored for the key, so a key listed twice keeps the last
            /// converted value.
            /// </summary>
            public void AddAdditionalInfo(string additionalInfoKey, object value) 
            {
                if (this.additionalInfoDict.ContainsKey(additionalInfoKey))
                    this.additionalInfoDict.Remove(additionalInfoKey);
                this.additionalInfoDict.Add(additionalInfoKey, value);
            }
        }

        /// <summary>
        /// needUpdateItemList is rebuilt by ResetNeedUpdateItemList. updatingItemList is a copy
        /// taken when a run starts, so resetting the first list mid-run does not change which items
        /// are processed.
        /// </summary>
        protected List<UpdateItem> needUpdateItemList = new List<UpdateItem>();
        protected List<UpdateItem> updatingItemList = new List<UpdateItem>();

        /// <summary>
        /// Set inside the coroutine before its first yield, so a second UpdateNeedUpdateItems call
        /// made right after the first is already rejected.
        /// </summary>
        protected bool isUpdating = false;
        /// <summary>
        /// -1 when no run has started. During a run it is the index of the current item; it stays
        /// on the failed item after a failure and equals the item count after success.
        /// </summary>
        private int currentUpdatingItemIndex = -1;

        private bool isUpdateFailed = false;

        private int currentDownloadRequestId = -1;
        private float currentDownloadProgress = -1f;

        /// <summary>
        /// Both flags start true so an idle manager reads as finished. StartUpdateItem sets them
        /// false, and the download callbacks set them back.
        /// </summary>
        private bool isCurrentUpdatingItemDownloadFinished = true;
        private bool isCurrentUpdatingItemUpdateFinished = true;
        
        public void ResetNeedUpdateItemList(JSONNode needUpdateItemsInfo)
        {
            print("Start ResetNeedUpdateItemList");
            // Cleared first, so a null argument or a response with no matching nodes leaves the
            // list empty.
            this.needUpdateItemList.Clear();

            if (needUpdateItemsInfo != null)
            {
                foreach (DownloadEnum.DownloadAssetType assetType in Enum.GetValues(typeof(DownloadEnum.DownloadAssetType)))
                {
                    String nodeName = GetNodeNameOnAPI(assetType);
                    NodeTypeOnAPI nodeType = GetNodeTypeOnAPI(assetType);
                    if (nodeType == NodeTypeOnAPI.JSONObject)
                    {                        

                        JSONNode detailsNode = needUpdateItemsInfo[nodeName];
                        if(detailsNode != null)
                        {
                            // A node that is not an object is skipped for that asset type.
                            JSONObject detailsObj = detailsNode.AsObject;
                            if(detailsObj != null)
                            {
                                this.CheckAndAddNeedUpdateItem(assetType, detailsObj);
                            }
                        }
                    }
                    else if (nodeType == NodeTypeOnAPI.JSONArray)
                    {
                        JSONNode detailsNodeArr = needUpdateItemsInfo[nodeName];
                        if (detailsNodeArr != null)
                        {
                            JSONArray detailsArr = detailsNodeArr.AsArray;
                            // Every element of the array becomes its own item sharing the same
                            // asset type.
                            foreach (JSONNode detailsNode in detailsArr)
                            {
                                if (detailsNode != null)
                                {
                                    this.CheckAndAddNeedUpdateItem(assetType, detailsNode);
                                }
                            }
                        }
                    }
                }
            }
            

            print("!!!!!!!!Finished ResetNeedUpdateItemList. Current count of NeedUpdateItem : " + this.needUpdateItemList.Count);
        }

        private void CheckAndAddNeedUpdateItem(DownloadEnum.DownloadAssetType assetType, JSONNode detailsNode)
        {
            UpdateItem updateItem = this.CreateUpdateItem(assetType, detailsNode);

            // Additional info is filled in by CreateUpdateItem first because the version check
            // builds its checksum key from it.
            if (this.GetIsValidUpdateItem(updateItem) && !this.GetIsLatestVersion(updateItem))
            {                
                this.needUpdateItemList.Add(updateItem);
            }
        }

        private UpdateItem CreateUpdateItem(DownloadEnum.DownloadAssetType assetType, JSONNode detailsNode)
        {
            List<string> additionalInfoKeyList = this.GetAdditionalInfoKeyList(assetType);

            String checksum = (string)detailsNode["checksum"];
            String url = (string)detailsNode["url"];
            int size = detailsNode["size"].AsInt;

            UpdateItem updateItem = new UpdateItem(assetType, checksum, url, size);

            // With a null key list the item keeps an empty dictionary, which is still passed to
            // ConvertWholeAdditionalInfoToString for the checksum key.
            if (additionalInfoKeyList != null)
            {
                foreach (String additionalInfoKey in additionalInfoKeyList)
                {
                    object convertedValue = this.ConvertAdditionalInfoValue(assetType, additionalInfoKey, detailsNode[additionalInfoKey]);
                    updateItem.AddAdditionalInfo(additionalInfoKey, convertedValue);
                }
            }

            return updateItem;
        }

        public int GetNeedUpdateItemsCount()
        {
            return this.needUpdateItemList.Count;
        }

        public void UpdateNeedUpdateItems(Action<bool> onFinished)
        {
            // A request made during a run is not queued. It gets onFinished(false) immediately.
            if (this.isUpdating)
            {
                Debug.Log("It is already updating something. Please wait until previous update finished and try again.");
                if (onFinished != null) onFinished(false);
                return;
            }

            StartCoroutine(this.StartUpdateAllItems(onFinished));
        }

        private IEnumerator StartUpdateAllItems(Action<bool> onFinished)
        {
            Debug.Log("Start to update all need update items");
            InitUpdateFlowStatus();

            this.isUpdating = true;

            // Copy the current list so each run works from the items known when it started.
            this.updatingItemList.AddRange(this.needUpdateItemList);
            this.currentUpdatingItemIndex = 0;

            while (this.currentUpdatingItemIndex < this.updatingItemList.Count)
            {
                this.StartUpdateItem(this.updatingItemList[this.currentUpdatingItemIndex]);

                // Waits one fixed step after starting the download before checking the flags.
                yield return new WaitForFixedUpdate();

                // Progress is sampled once per fixed step until either callback marks the download
                // phase done.
                while (!this.isCurrentUpdatingItemDownloadFinished)
                {
                    this.currentDownloadProgress = GameUtil.Instance.GetDownloadProgress(this.currentDownloadRequestId);
                    yield return new WaitForFixedUpdate();
                }

                // One last sample so the stored progress reflects the state when downloading
                // ended.
                this.currentDownloadProgress = GameUtil.Instance.GetDownloadProgress(this.currentDownloadRequestId);

                // A failure stops the loop at once, and the remaining items are not attempted.
                if (this.isUpdateFailed)
                    break;

                // Waits for the final callback, which covers unzipping and PostUpdateAction.
                while (!this.isCurrentUpdatingItemUpdateFinished)
                {
                    yield return new WaitForFixedUpdate();
                }

                if (this.isUpdateFailed)
                    break;

                this.currentUpdatingItemIndex++;
            }

            // Cleared before onFinished runs, so the callback itself can start a new run.
            this.isUpdating = false;

            Debug.Log("Finish to update all need update items : isSuccess : " + !isUpdateFailed);
            if (onFinished != null) onFinished(!this.isUpdateFailed);
        }

        public float GetCurrentDownloadProgress()
        {
            return this.currentDownloadProgress;
        }

        public int GetCurrentUpdatingItemIndex()
        {
            return this.currentUpdatingItemIndex;
        }

        /// <summary>
        /// Sums sizes of needUpdateItemList and truncates to whole megabytes. Sizes 1,500,000 and
        /// 800,000 give 2,300,000 / 1,048,576 = 2.19, returned as 2.
        /// </summary>
        public int GetTotalUpdateItemSize()
        {
            int totalSize = 0;
            foreach (UpdateItem item in this.needUpdateItemList)
            {
                totalSize += item.size;
            }

            return (int) (totalSize / (1024f * 1024f));
        }

        private void InitUpdateFlowStatus()
        {
            // Reset before each run so flags, progress and index from a previous run do not leak
            // into the next one.
            this.updatingItemList.Clear();
            this.currentUpdatingItemIndex = -1;

            this.currentDownloadRequestId = -1;
            this.currentDownloadProgress = -1f;
            this.isCurrentUpdatingItemDownloadFinished = true;
            this.isCurrentUpdatingItemUpdateFinished = true;

            this.isUpdateFailed = false;
        }

        private void StartUpdateItem(UpdateItem item)
        {
            this.isCurrentUpdatingItemDownloadFinished = false;
            this.isCurrentUpdatingItemUpdateFinished = false;

            Action<DownloadEnum.DownloadResultType> onFinished = (DownloadEnum.DownloadResultType resultType) =>
            {
                // Also marks the download phase done here, for downloads where the before-unzip
                // callback did not fire.
                this.isCurrentUpdatingItemDownloadFinished = true;
                switch (resultType)
                {
                    case DownloadEnum.DownloadResultType.Success:
                        // The checksum is recorded only after PostUpdateAction succeeds. A false
                        // result from that action fails the whole run.
                        this.isUpdateFailed = !this.PostUpdateAction(item);
                        if (!this.isUpdateFailed)
                            this.UpdateChecksum(item);
                        break;

                    case DownloadEnum.DownloadResultType.Failure:
                        this.isUpdateFailed = true;
                        break;
                }
                // Set last so the coroutine sees the final isUpdateFailed value when it resumes.
                // Result types other than Success and Failure leave isUpdateFailed unchanged.
                this.isCurrentUpdatingItemUpdateFinished = true;
            };

            // Ends the download phase when unzipping begins. Progress polling then stops, and the
            // coroutine moves on to waiting for the update flag.
            Action onBeforeUnzipAction = () =>
            {
                this.isCurrentUpdatingItemDownloadFinished = true;
            };

            this.DownloadUpdateItem(item, onFinished, onBeforeUnzipAction);
        }

        private void DownloadUpdateItem(UpdateItem item, Action<DownloadEnum.DownloadResultType> onFinished, Action onBeforeUnzipAction)
        {
            string sourcePath = item.url;
            string destPath = this.GetItemDestPath(item);
            bool isNeedUnzip = this.GetIsNeedUnzip(item);
            Debug.Log("Start download update item : " +
                "\nsourcePath : " + sourcePath + 
                "\ndestPath : " + destPath +
                "\nisNeedUnzip : " + isNeedUnzip);

            // The returned id is what the coroutine passes to GetDownloadProgress while polling.
            this.currentDownloadRequestId = GameUtil.Instance.DownlaodFile(sourcePath, destPath, isNeedUnzip, onFinished, onBeforeUnzipAction);
        }

        private bool GetIsLatestVersion(UpdateItem details)
        {
            String key = this.ConvertWholeAdditionalInfoToString(details.assetType, details.additionalInfoDict);
            String checksum =  APICallHandler.Instance.GetAssetChecksum(details.assetType, key);
            // A null stored checksum, as for an asset never recorded, counts as not latest, so the
            // item is downloaded.
            if (checksum != null && checksum == details.checksum)
                return true;
            return false;
        }

        private void UpdateChecksum(UpdateItem details)
        {
            String checksum = details.checksum;
            // Built the same way as in GetIsLatestVersion, so the next reset finds this checksum
            // and skips the item.
            String key = this.ConvertWholeAdditionalInfoToString(details.assetType, details.additionalInfoDict);
            APICallHandler.Instance.AddOrUpdateAssetChecksum(details.assetType, checksum, key);
        }
    }
}
