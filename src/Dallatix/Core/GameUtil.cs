/*
 * Gathers the app's shared runtime helpers: file copying and downloading with optional unzip,
 * reading StreamingAssets text, loading images as sprites, JSON and row-to-object mapping, scene
 * loading, loading canvas and alert popups, hierarchy changes, permissions, animations and
 * timestamp conversion. Awake attaches a DownloadHandler and an AssetBundleHandler to the same
 * GameObject and loads the default popup and loading-canvas prefabs from Resources. The download,
 * scene, loading-canvas and default-popup methods read those fields, so they depend on Awake
 * having run first. The asynchronous helpers run as coroutines on this component and report back
 * through callbacks instead of return values. CopyLocalFile and DownlaodFile both write to a
 * unique temp file when unzipping, then extract to the real destination and delete the temp file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dallatix.AssetBundle;
using Dallatix.Networking;
using Dallatix.UI.AlertPopup;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR.ARFoundation;
using Debug = UnityEngine.Debug;

namespace Dallatix.Core
{
    /// <summary>
    /// Singleton component. Static members that reach instance state, such as
    /// GetDefaultAlertPopupViewController, go through Singleton&lt;GameUtil&gt;.Instance, so a live
    /// instance must exist.
    /// </summary>
    public class GameUtil : Singleton<GameUtil>
    {

        /// <summary>
        /// Added to this GameObject in Awake. It owns the actual transfers; the request ids it
        /// returns are what GetDownloadProgress and the ForceStop methods take.
        /// </summary>
        private DownloadHandler downloadHandlerInstance;
        /// <summary>
        /// Added in Awake. LoadScene uses it both to load bundle-backed scenes and to unload loaded
        /// bundles after any load.
        /// </summary>
        private AssetBundleHandler assetBundleHandlerInstance;

        /// <summary>
        /// Prefab loaded from Resources in Awake. It serves as the fallback template whenever no
        /// usable custom popup template is given.
        /// </summary>
        private GameObject defaultAlertPopupTemplate;
        /// <summary>
        /// Prefab whose name is also the lookup key used by ShowLoadingCanvas and HideLoadingCanvas
        /// to find the scene copy.
        /// </summary>
        private GameObject defaultLoadingCanvas;

        /// <summary>
        /// Each step only fills a field that is still null, so a field already set before Awake
        /// keeps its value and no second handler component is added.
        /// </summary>
        void Awake()
        {
            if (downloadHandlerInstance == null)
            {
                downloadHandlerInstance = gameObject.AddComponent<DownloadHandler>();
            }

            if (assetBundleHandlerInstance == null)
            {
                assetBundleHandlerInstance = gameObject.AddComponent<AssetBundleHandler>();
            }

            if (defaultAlertPopupTemplate == null)
            {
                defaultAlertPopupTemplate = Resources.Load<GameObject>("Prefabs/LCGeneralPopupCanvas");
            }

            if (defaultLoadingCanvas == null)
            {
                defaultLoadingCanvas = Resources.Load<GameObject>("Prefabs/LCGeneralLoadingCanvas");
            }
        }

        /// <summary>
        /// Gets the runtime bundle identifier.
        /// </summary>
        /// <returns>The runtime bundle identifier.</returns>
        public static string GetRuntimeBundleId()
        {
            // A non-empty GameConfig.OverrideBundleId wins. Otherwise the player's own application
            // identifier is returned.
            string output = null;
            output = GameConfig.OverrideBundleId;
            if (string.IsNullOrEmpty(output))
            {
                output = Application.identifier;
            }
            return output;
        }

        /// <summary>
        /// Fills 1-based placeholders. For example, "a{1}b{2}" with ("x", "y") gives "axby". An
        /// empty argument list returns baseString unchanged.
        /// </summary>
        public static string CPStringReplace(string baseString, params string[] orderedStringsToReplace)
        {
            var output = baseString;
            for (var i = 0; i < orderedStringsToReplace.Length; i++)
            {
                // Replacements run in order on the growing result. A value that itself contains
                // "{3}" will therefore be replaced again when index 2 is processed.
                output = output.Replace("{" + (i + 1) + "}", orderedStringsToReplace[i]);
            }
            return output;
        }

        /// <summary>
        /// Copies the local file to the destination.
        /// </summary>
        /// <param name="sourcePath">Source path.</param>
        /// <param name="destPath">Destination path.</param>
        /// <param name="isNeedUnzip">If set to <c>true</c> is need unzip.</param>
        /// <param name="onFinished">On finished.</param>
        public void CopyLocalFile(string sourcePath, string destPath, bool isNeedUnzip, Action<bool> onFinished)
        {
            // Returns at once. The copy happens in the coroutine, and onFinished receives true or
            // false when it is done.
            StartCoroutine(CopyLocalFileCoroutine(sourcePath, destPath, isNeedUnzip, onFinished));
        }

        public void ReadStreamingAssetFile(string sourcePath, bool isFullPath, Action<string[]> onFinishedCallback)
        {
            // The callback receives the file's lines, or null if the file could not be read.
            // Nothing is read when the callback is null.
            StartCoroutine(ReadStreamingAssetFileCoroutine(sourcePath, isFullPath, onFinishedCallback));
        }

        private IEnumerator CopyLocalFileCoroutine(string sourcePath, string destPath, bool isNeedUnzip, Action<bool> onFinished)
        {
            // When unzipping, the archive is first written to a unique temp path. Only the
            // extracted contents end up under destPath.
            var copyDestPath = destPath;
            if (isNeedUnzip)
            {
                copyDestPath = GetBeforeUnzipTempFilePath();
            }

            // The folder of the actual write target is created here, which is the temp folder when
            // unzipping, so File.WriteAllBytes and File.Copy have a directory to write into.
            var destFolderPath = Path.GetDirectoryName(copyDestPath);

            if (!Directory.Exists(destFolderPath))
            {
                Directory.CreateDirectory(destFolderPath);
            }

            var isSucceed = false;
            // On Android the source is fetched through WWW and polled once per frame. Other
            // platforms use synchronous File APIs, so on those platforms the callback fires within
            // the same frame.
            if (Application.platform == RuntimePlatform.Android)
            {
                var www = new WWW(sourcePath);
                www.threadPriority = ThreadPriority.Low;
                while (!www.isDone)
                {
                    yield return null;
                }

                if (string.IsNullOrEmpty(www.error))
                {
                    File.WriteAllBytes(copyDestPath, www.bytes);
                    if (isNeedUnzip)
                    {
                        // The archive's temp copy is extracted into destPath and then deleted.
                        // isSucceed is set only after extraction returns.
                        UnzipWithDelete(copyDestPath, destPath);
                    }
                    isSucceed = true;
                }
                else
                {
                    isSucceed = false;
                }

                if (onFinished != null)
                {
                    onFinished.Invoke(isSucceed);
                }
            }
            else
            {

                if (File.Exists(sourcePath))
                {
                    // Overwrites an existing file at the target because the third argument is
                    // true. A missing source is reported as false instead of throwing.
                    File.Copy(sourcePath, copyDestPath, true);
                    if (isNeedUnzip)
                    {
                        UnzipWithDelete(copyDestPath, destPath);
                    }
                    isSucceed = true;
                }
                else
                {
                    isSucceed = false;
                }

                if (onFinished != null)
                {
                    onFinished.Invoke(isSucceed);
                }
            }
        }

        private IEnumerator ReadStreamingAssetFileCoroutine(string sourcePath, bool isFullPath, Action<string[]> onFinishedCallback)
        {
            // With no callback there is nobody to report to, so the file is never read.
            if (onFinishedCallback == null)
            {
                yield break;
            }

            // Relative paths are rooted in StreamingAssets, with a separator added when missing.
            // For example, "data/a.txt" becomes streamingAssetsPath + "/data/a.txt".
            if (!isFullPath)
            {
                if (!sourcePath.StartsWith("/", StringComparison.Ordinal))
                {
                    sourcePath = "/" + sourcePath;
                }
                sourcePath = Application.streamingAssetsPath + sourcePath;
            }

            // On Windows every forward slash, including those in the StreamingAssets prefix, is
            // turned into a backslash before the file is opened.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                sourcePath = sourcePath.Replace("/", "\\");
            }

            // Starts as an empty array, so a readable but empty file on non-Android platforms
            // reports an empty array rather than null.
            var output = new string[]{};
            var hasError = false;

            if (Application.platform == RuntimePlatform.Android)
            {
                var www = new WWW(sourcePath);

                while(!www.isDone)
                {
                    yield return null;
                }

                if (string.IsNullOrEmpty(www.error))
                {
                    var data = www.text;
                    // Splits on "\n" only. A trailing newline yields a final empty element, and
                    // any "\r" stays at the end of each line. File.ReadAllLines on the other
                    // branch handles both line-ending styles.
                    output = data.Split(new []{"\n"}, StringSplitOptions.None);
                }
                else
                {
                    hasError = true;
                }
            }
            else
            {
                if (File.Exists(sourcePath))
                {
                    output = File.ReadAllLines(sourcePath);
                }
                else
                {
                    hasError = true;
                }
            }

            // The callback gets null on any read error and the array otherwise, which lets callers
            // tell a missing file from an empty one.
            if (!hasError)
            {
                onFinishedCallback.Invoke(output);
            }
            else
            {
                onFinishedCallback.Invoke(null);
            }
        }

        /// <summary>
        /// Randoms the list.
        /// </summary>
        /// <returns>The list.</returns>
        /// <param name="list">List.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static List<T> RandomList<T>(List<T> list)
        {
            // Shuffles a copy, so the caller's list keeps its order. An empty or one-item list
            // comes back as an equal copy.
            var newList = new List<T>();
            newList.AddRange(list);

            // The seed is the current millisecond within the second, a value from 0 to 999.
            var rng = new System.Random(System.DateTime.Now.Millisecond);
            var member = newList.Count;
            // Fisher–Yates pass from the back. Each slot "member" swaps with a random index in [0,
            // member]. For 3 items, slot 2 picks from 0–2, then slot 1 picks from 0–1.
            while (member > 1)
            {
                member--;
                var random = rng.Next(member + 1);
                var temp = newList[random];
                newList[random] = newList[member];
                newList[member] = temp;
            }
            return newList;
        }

        private static string GetBeforeUnzipTempFilePath()
        {
            // The temp name comes from a timestamp plus a unique suffix, so unzip copies or
            // downloads started in the same second each get their own temp path.
            var dateStr = ConvertDateTimeToTimestampMillisecondLong(System.DateTime.Now).ToString() + "_" + Guid.NewGuid().ToString("N");
            // The template's {1} placeholder receives the timestamp-and-GUID string through
            // CPStringReplace.
            var output = CPStringReplace(FrameworkConstant.LocalTempFilePath_Template, dateStr);
            return output;
        }

        /// <summary>
        /// Unzips the with delete.
        /// </summary>
        /// <param name="zipFilePath">Zip file path.</param>
        /// <param name="extractPath">Extract path.</param>
        public static void UnzipWithDelete(string zipFilePath, string extractPath)
        {
            // The archive is deleted only after Unzip returns. If extraction throws, the delete
            // line is never reached and the archive stays on disk.
            Unzip(zipFilePath, extractPath);
            DeleteFile(zipFilePath);
        }

        public static void Unzip(string zipFilePath, string extractPath)
        {
            ZipUtil.Unzip(zipFilePath, extractPath);
        }

        /// <summary>
        /// Deletes the entire folder.
        /// </summary>
        /// <param name="folderPath">Folder path.</param>
        public static void DeleteWholeFolder(string folderPath)
        {
            // A missing folder is logged and treated as done. Otherwise the folder and everything
            // below it is removed recursively.
            if (!Directory.Exists(folderPath))
            {
                Debug.Log("Folder does not exists. No need to do anything.");
                return;
            }
            var folder = new DirectoryInfo(folderPath);
            folder.Delete(true);
        }


        /// <summary>
        /// Deletes all files in the folder.
        /// </summary>
        /// <param name="folderPath">Folder path.</param>
        public static void DeleteAllFilesInFolder(string folderPath)
        {
            if (!Directory.Exists(folderPath))
            {
                Debug.Log("Folder does not exists. No need to do anything.");
                return;
            }
            // Only files directly in the folder are deleted. Subfolders and their contents are
            // left in place.
            var folder = new DirectoryInfo(folderPath);
            var allFiles = folder.GetFiles();
            foreach(var file in allFiles)
            {
                DeleteFile(file.FullName);
            }
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="filePath">File path.</param>
        public static void DeleteFile(string filePath)
        {
            File.Delete(filePath);
        }

        /// <summary>
        /// Gets the image by path.
        /// </summary>
        /// <returns>The image by path.</returns>
        /// <param name="path">Path.</param>
        /// <param name="isEncrypted">If set to <c>true</c> is encrypted.</param>
        /// <param name="pixelsPerUnit">Pixels per unit.</param>
        public Sprite GetImageByPath(string path, bool isEncrypted = false, float pixelsPerUnit = -1)
        {
            // A null texture covers an empty path, an unreadable file and a read failure. All
            // three take the same Resources fallback.
            var texture = GetTexture2DByPath(path, isEncrypted);
            if (texture == null)
            {
                return Resources.Load<Sprite>("");
            }
            try
            {
                Sprite output;
                // -1 works as a "not given" marker. That branch calls the Sprite.Create overload
                // without pixelsPerUnit, so Unity's default applies. Either way the sprite covers
                // the full texture with a centred pivot.
                if (pixelsPerUnit == -1)
                {
                    output = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
                else
                {
                    output = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
                }
                return output;
            }
            catch (Exception)
            {
                return Resources.Load<Sprite>("");
            }
        }

        /// <summary>
        /// Gets the image by path, with fit pixel height ratio.
        /// </summary>
        /// <returns>The image by path.</returns>
        /// <param name="path">Path.</param>
        /// <param name="fitPixel">Fit pixel.</param>
        /// <param name="isFitHeightPixel">If set to <c>true</c> is fit height pixel.</param>
        /// <param name="isEncrypted">If set to <c>true</c> is encrypted.</param>
        public Sprite GetImageByPath(string path, float fitPixel, bool isFitHeightPixel, bool isEncrypted = false)
        {
            // Sizes the sprite by pixels per unit, so that its chosen edge measures fitPixel / 100
            // world units.
            var texture = GetTexture2DByPath(path, isEncrypted);
            if (texture == null)
            {
                return Resources.Load<Sprite>("");
            }
            try
            {
                float target;
                if (isFitHeightPixel)
                {
                    target = texture.height;
                }
                else
                {
                    target = texture.width;
                }
                // Example: a 512 px tall texture with fitPixel 256 and isFitHeightPixel true gives
                // 200 pixels per unit, so the sprite is 512 / 200 = 2.56 units tall, the same as
                // 256 px at 100 per unit.
                var pixelRatio = (target / fitPixel) * 100;
                return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelRatio);
            }
            catch (Exception targetE)
            {
                print(targetE.Message);
                return Resources.Load<Sprite>("");
            }
        }

        public static string GetLocalJSONFilePersistentPath(string jsonFileName)
        {
            // Joins the configured JSON folder and the file name with "/".
            return FrameworkConstant.LocalJSONFileFolderPath + "/" + jsonFileName;
        }

        /// <summary>
        /// A missing file, an empty file and any exception while reading or parsing all return
        /// default(T), so callers cannot tell those cases apart.
        /// </summary>
        public static T GetClassFromLocalJSONFile<T>(string jsonFileName, bool isEncrypted = false)
        {
            try
            {
                var fullJSONFilePath = GetLocalJSONFilePersistentPath(jsonFileName);
                if (File.Exists(fullJSONFilePath))
                {
                    var jsonStr = File.ReadAllText(fullJSONFilePath);
                    if (jsonStr != null && jsonStr != "")
                    {
                        // JsonUtility maps only the fields it can serialise. JSON keys with no
                        // matching field are ignored.
                        return JsonUtility.FromJson<T>(jsonStr);
                    }
                    else
                    {
                        return default(T);
                    }
                }
                else
                {
                    return default(T);
                }
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// A null or empty string gives default(T) without calling JsonUtility. A malformed
        /// non-empty string is passed on, and any exception it causes is not caught here.
        /// </summary>
        public static T GetClassFromJSONString<T>(string jsonString)
        {
            if (jsonString != null && jsonString != "")
            {
                return JsonUtility.FromJson<T>(jsonString);
            }
            return default(T);
        }

        private static void BindDataRowToObject(object targetObject, DataRow row)
        {
            var mapping = new Dictionary<string, System.Reflection.PropertyInfo>();
            foreach (var tempProp in targetObject.GetType().GetProperties())
            {
                mapping.Add(tempProp.Name.ToLower(), tempProp);
            }

            foreach (string tempKey in row.Keys)
            {
                if (row[tempKey] != DBNull.Value && mapping.ContainsKey(tempKey.ToLower()))
                {
                    var value = row[tempKey];
                    var prop = mapping[tempKey.ToLower()];

                    if (value != null)
                    {
                        if (prop.PropertyType != value.GetType())
                        {
                            if (prop.PropertyType.Equals(typeof(int)) && value.GetType().Equals(typeof(string)))
                            {
                                continue;
                            }
                            value = Convert.ChangeType(value, prop.PropertyType);
                        }
                        prop.SetValue(targetObject, value, null);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one T per row through T's parameterless constructor, copying row values into
        /// public fields whose names match the row keys case-insensitively. A null or empty list
        /// gives an empty result.
        /// </summary>
        public static List<T> ConvertToClass<T>(List<DataRow> dataList)
        {
            var output = new List<T>();
            if (dataList == null || dataList.Count == 0)
            {
                return output;
            }

            foreach (var newDataRow in dataList)
            {
                //get null constactor
                var obj = (T)Activator.CreateInstance(typeof(T));

                // The name-to-field map is lower-cased so that, for example, a "Score" key fills a
                // field named "score". It is rebuilt for every row.
                var mapping = new Dictionary<string, System.Reflection.FieldInfo>();
                foreach (var tempFieldInfo in obj.GetType().GetFields())
                {
                    mapping.Add(tempFieldInfo.Name.ToLower(), tempFieldInfo);
                }

                var keysOfNewDataRow = newDataRow.Keys;
                foreach (var newDataRowKey in keysOfNewDataRow)
                {
                    // A key is skipped when its value is DBNull or when T has no field with that
                    // name. Such fields keep their constructor defaults.
                    if (!(newDataRow[newDataRowKey] == DBNull.Value || !mapping.ContainsKey(newDataRowKey.ToLower())))
                    {
                        var value = newDataRow[newDataRowKey];
                        var fieldInfo = mapping[newDataRowKey.ToLower()];

                        if (value != null)
                        {
                            // Values of a different type go through Convert.ChangeType. For
                            // example, a long 5 becomes int 5 for an int field. A value that
                            // cannot be converted throws out of the whole method.
                            if (fieldInfo.FieldType != value.GetType())
                            {
                                // A string headed for an int field is skipped rather than parsed,
                                // so a row value "5" leaves that int field at its default.
                                if (fieldInfo.FieldType.Equals(typeof(int)) && value.GetType().Equals(typeof(string)))
                                {
                                    continue;
                                }
                                value = Convert.ChangeType(value, fieldInfo.FieldType);
                            }
                            fieldInfo.SetValue(obj, value);
                        }
                    }
                }

                output.Add(obj);
            }

            return output;
        }

        public static string RemoveURLScheme(string originalURL)
        {
            var schemeIndex = originalURL.IndexOf("://");
            if (schemeIndex < 0)
            {
                return originalURL;
            }
            return originalURL.Substring(schemeIndex + 3);
        }

        /// <summary>
        /// Downlaodfiles the specified sourcePath, destPath, isNeedUnzip and onFinished.
        /// </summary>
        /// <returns>The request identifier</returns>
        /// <param name="sourcePath">Source path.</param>
        /// <param name="destPath">Destination path.</param>
        /// <param name="isNeedUnzip">If set to <c>true</c> is need unzip.</param>
        /// <param name="onFinished">On finished.</param>
        /// <param name="onBeforeUnzipAction">On after download and before unzip action (Download only, without unzip, you won't get this callback).</param>
        public int DownlaodFile(string sourcePath, string destPath, bool isNeedUnzip, Action<DownloadEnum.DownloadResultType> onFinished, Action onBeforeUnzipAction = null)
        {
            // When unzipping, the download goes to a unique temp file and destPath becomes the
            // extraction target. destPath is also the download target when unzip is off.
            var downloadDestPath = destPath;
            if (isNeedUnzip)
            {
                downloadDestPath = GetBeforeUnzipTempFilePath();
            }

            // Runs when the handler reports a result. Unzipping happens only on Success with
            // isNeedUnzip, and onBeforeUnzipAction fires just before it. onFinished then fires for
            // every result type, after any extraction.
            Action<DownloadEnum.DownloadResultType> tempDownloadOnFinishedAction = (resultType) =>
                {
                    print("Download file Completed : " +
                                "\nsourcePath : " + sourcePath +
                                "\ndestPath : " + downloadDestPath +
                                "\nisNeedUnzip : " + isNeedUnzip +
                                "\nDownloadResultType" + resultType);
                    if (resultType == DownloadEnum.DownloadResultType.Success)
                    {
                        if (isNeedUnzip)
                        {
                            if (onBeforeUnzipAction != null)
                            {
                                onBeforeUnzipAction.Invoke();
                            }
                            UnzipWithDelete(downloadDestPath, destPath);
                        }
                    }

                    if (onFinished != null)
                    {
                        onFinished.Invoke(resultType);
                    }
                };
            
            print("Start download file : " +
                        "\nsourcePath : " + sourcePath +
                        "\ndestPath : " + downloadDestPath +
                        "\nisNeedUnzip : " + isNeedUnzip);
            // The returned id identifies this request for GetDownloadProgress, ForceStopDownload
            // and ForceStopDownloadAll.
            return downloadHandlerInstance.DownloadFile(sourcePath, downloadDestPath, tempDownloadOnFinishedAction);
        }

        /// <summary>
        /// Gets the download progress.
        /// </summary>
        /// <returns>The download progress:  -1 is all, 0 to 1 is the current progress.</returns>
        /// <param name="downloadRequestId">Download request identifier.</param>
        public float GetDownloadProgress(int downloadRequestId)
        {
            return downloadHandlerInstance.GetDownloadProgress(downloadRequestId);
        }

        public void ForceStopDownload(int downloadRequestId)
        {
            downloadHandlerInstance.ForceStopDownload(downloadRequestId);
        }

        public void ForceStopDownloadAll()
        {
            downloadHandlerInstance.ForceStopDownloadAll();
        }

        public bool LoadScene(SceneMapping.Scene scene)
        {
            // Undefined is refused up front, and no scene load or bundle unload happens.
            if (scene == SceneMapping.Scene.Undefined)
            {
                return false;
            }

            // With asset bundles off, every scene loads by its mapped name and the call always
            // reports true.
            if (!GameConfig.IsUseAssetBundle)
            {
                SceneManager.LoadScene(SceneMapping.GetSceneName(scene));
                return true;
            }

            var loadSucceed = false;
            if (SceneMapping.GetIsFromAssetBundle(scene))
            {
                // Only scenes the mapping marks as bundle-backed go through the bundle handler.
                // Its boolean result is what the method returns.
                loadSucceed = assetBundleHandlerInstance.LoadSceneByAssetBundle(scene);
            }
            else
            {
                SceneManager.LoadScene(SceneMapping.GetSceneName(scene));
                loadSucceed = true;
            }

            // Runs after either branch once asset bundles are on, so bundles loaded before this
            // call are released through the handler regardless of how the scene was loaded.
            assetBundleHandlerInstance.UnloadAllLoadedAssetBundle(false, true);
            return loadSucceed;
        }

        public static SceneMapping.Scene GetCurrentSceneMappingScene()
        {
            var currentScene = SceneManager.GetActiveScene();
            return ConvertToSceneMappingScene(currentScene);
        }

        /// <summary>
        /// Converts to scene mapping scene.
        /// </summary>
        /// <returns>The scene mapping scene.</returns>
        /// <param name="scene">Scene.</param>
        public static SceneMapping.Scene ConvertToSceneMappingScene(Scene scene)
        {
            // Maps by scene name alone, so the result depends on SceneMapping knowing that exact
            // name.
            return SceneMapping.GetSceneBySceneName(scene.name);
        }



        /// <summary>
        /// Shows the loading canvas.
        /// </summary>
        /// <param name="loadingCanvas">Loading canvas.</param>
        public void ShowLoadingCanvas(GameObject loadingCanvas = null)
        {
            // With no canvas given, a scene object named like the default prefab is reused. If
            // none exists, one is created.
            if (loadingCanvas == null)
            {
                loadingCanvas = GameObject.Find(defaultLoadingCanvas.name);
                if (loadingCanvas == null)
                {
                    loadingCanvas = Instantiate(defaultLoadingCanvas);
                    // Instantiate appends "(Clone)" to the name. Renaming it back lets the next
                    // GameObject.Find call locate this copy instead of creating another.
                    loadingCanvas.name = defaultLoadingCanvas.name;
                }
            }

            // Only the Canvas component is toggled, so the object and its children stay active
            // while hidden.
            loadingCanvas.GetComponent<Canvas>().enabled = true;
        }

        /// <summary>
        /// Hides the loading canvas.
        /// </summary>
        /// <param name="loadingCanvas">Loading canvas.</param>
        public void HideLoadingCanvas(GameObject loadingCanvas = null)
        {
            // Unlike ShowLoadingCanvas, this never creates a canvas. It returns quietly when none
            // exists.
            if (loadingCanvas == null)
            {
                loadingCanvas = GameObject.Find(defaultLoadingCanvas.name);
                if (loadingCanvas == null)
                {
                    return;
                }
            }

            loadingCanvas.GetComponent<Canvas>().enabled = false;
        }

        public static AlertPopupViewControllerBase GetDefaultAlertPopupViewController()
        {
            // Reads the template stored by the singleton's Awake. The returned component belongs
            // to the prefab asset, not to a scene instance.
            var defaultAlertPopupTemplate = Singleton<GameUtil>.Instance.defaultAlertPopupTemplate;
            return defaultAlertPopupTemplate.GetComponent<AlertPopupViewControllerBase>();
        }

        public static AlertPopupViewControllerBase CreateAlertPopupInstance(AlertPopupDetails details)
        {
            var defaultTemplate = GetDefaultAlertPopupViewController();
            return CreateAlertPopupInstance(details, defaultTemplate);
        }

        public static AlertPopupViewControllerBase CreateAlertPopupInstance(AlertPopupDetails details, string alertPopupTemplateResourcesPath)
        {
            // A null or empty path falls back to the default template.
            if (string.IsNullOrEmpty(alertPopupTemplateResourcesPath))
            {
                return CreateAlertPopupInstance(details);
            }

            AlertPopupViewControllerBase output = null;
            try
            {

            // If the resource is missing, the exception thrown by calling GetComponent on null is
            // caught below, and the method returns null.
            var customTemplate = Resources.Load<GameObject>(alertPopupTemplateResourcesPath).GetComponent<AlertPopupViewControllerBase>();
            if (customTemplate == null)
            {
                output = CreateAlertPopupInstance(details);
            }
            else
            {
                output = CreateAlertPopupInstance(details, customTemplate);
            }
            }
            catch (Exception)
            {
            }

            // Runs after every attempt, whether it succeeded or not, to release the loaded
            // template once it is no longer referenced.
            Resources.UnloadUnusedAssets();
            return output;
        }

        public static AlertPopupViewControllerBase CreateAlertPopupInstance(AlertPopupDetails details, AlertPopupViewControllerBase alertPopupTemplate)
        {
            if (alertPopupTemplate == null)
            {
                alertPopupTemplate = GetDefaultAlertPopupViewController();
            }
            // Clones the template's whole GameObject and initialises the clone's controller with
            // the details. The template itself is never changed.
            var instance = Instantiate(alertPopupTemplate.gameObject).GetComponent<AlertPopupViewControllerBase>();
            instance.Init(details, true);
            return instance;
        }

        public static void InsertChildrenListToParentTransform(Transform parentTransform, List<Transform> childrenList, bool isZPosZero = false, int startSiblingIndex = -1, bool isWorldPositionStay = true)
        {
            var needSetSibling = false;
            // In effect, needSetSibling means "leave sibling order alone". A negative index, or
            // one at or past the current child count, keeps each child where SetParent puts it, at
            // the end. The count is read before any reparenting.
            if (startSiblingIndex < 0 || startSiblingIndex >= parentTransform.childCount)
            {
                    needSetSibling = true;
            }

            var siblingIndex = startSiblingIndex;

            // Every child gets the first child's local scale, which is read before the first
            // reparent. An empty list skips the loop entirely.
            var localScale = Vector3.one;
            if (childrenList.Count > 0)
            {
                localScale = childrenList[0].localScale;       
            }

            for (int i = 0; i < childrenList.Count; i++)
            {
                var child = childrenList[i];
                child.SetParent(parentTransform, isWorldPositionStay);
                child.localScale = localScale;
                if (isZPosZero)
                {
                    child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, 0);
                }
                    
                // With an in-range start index, children are placed one after another. For
                // example, start 1 with three children gives indices 1, 2 and 3 in list order.
                if (!needSetSibling)
                {
                    child.SetSiblingIndex(siblingIndex);
                    siblingIndex++;
                }
            }
        }

        /// <summary>
        /// Convenience overload that collects each GameObject's transform and forwards it with the
        /// same options.
        /// </summary>
        public static void InsertChildrenListToParentTransform(Transform parentTransform, List<GameObject> childrenList, bool isZPosZero = false, int startSiblingIndex = -1, bool isWorldPositionStay = true)
        {
            var childrenTransformList = new List<Transform>();
            foreach(var tempObj in childrenList)
            {
                childrenTransformList.Add(tempObj.transform);
            }
            InsertChildrenListToParentTransform(parentTransform, childrenTransformList, isZPosZero, startSiblingIndex, isWorldPositionStay);
        }
        
        /// <summary>
        /// Same as the GameObject overload, but for components deriving from MonoBehaviour, using
        /// each component's transform.
        /// </summary>
        public static void InsertChildrenListToParentTransform<T>(Transform parentTransform, List<T> childrenList, bool isZPosZero = false, int startSiblingIndex = -1, bool isWorldPositionStay = true) where T : MonoBehaviour
        {
            var childrenTransformList = new List<Transform>();
            foreach(var tempObj in childrenList)
            {
                childrenTransformList.Add(tempObj.transform);
            }
            InsertChildrenListToParentTransform(parentTransform, childrenTransformList, isZPosZero, startSiblingIndex, isWorldPositionStay);
        }

        public static void DestroyChildren(Transform parentTransform, string destoryChildTag = null)
        {
            // Targets are collected first because the loop below detaches children, and changing
            // the hierarchy while enumerating the transform would disturb the iteration.
            var targetList = new List<Transform>();
            foreach(Transform child in parentTransform.transform)
            {
                // A null tag selects every direct child. Otherwise only exact tag matches are
                // removed. Grandchildren go with their parent.
                if (destoryChildTag == null || child.tag == destoryChildTag)
                {
                    targetList.Add(child);
                }
            }

            foreach(var child in targetList)
            {
                // Detaching happens at once, while Destroy is deferred to the end of the frame.
                // This way the parent's child count and enumeration stop including these children
                // immediately.
                child.SetParent(null);
                Destroy(child.gameObject);
            }

            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Gets the texture2 d by path.
        /// </summary>
        /// <returns>The texture2 d by path.</returns>
        /// <param name="path">Path.</param>
        /// <param name="isEncrypted">If set to <c>true</c> is encrypted.</param>
        public Texture2D GetTexture2DByPath(string path, bool isEncrypted = false)
        {
            // An empty or null path returns null without touching the file system. Read or decode
            // exceptions also become null.
            if (path == null || path == "")
            {
                return null;
            }

            try
            {
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    path = path.Replace("/", "\\");
                }

                var fileData = File.ReadAllBytes(path);
                // The 2×2 size is only an initial value; LoadImage replaces the size and pixels
                // with those of the decoded file.
                var output = new Texture2D(2, 2, TextureFormat.RGB24, false);
                output.filterMode = FilterMode.Bilinear;
                output.LoadImage(fileData);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }


        public void CheckPermissionGranted(FrameworkConstant.PermissionType permissionType, Action<bool> permissionCallback)
        {
            // Camera maps to the webcam authorisation, and every other permission type maps to the
            // microphone.
            StartCoroutine(CheckPermission(permissionType == FrameworkConstant.PermissionType.Camera ? UserAuthorization.WebCam : UserAuthorization.Microphone, permissionCallback));
        }

        public void AndroidOpenSettingsApp()
        {
        }

        public void IosOpenSettingsApp()
        {
        }

        IEnumerator CheckPermission(UserAuthorization permission, Action<bool> callback)
        {
            var permissionGranted = false;
            // Waits for the authorisation request to finish, then asks whether it was granted.
            // callback must not be null.
            yield return Application.RequestUserAuthorization(permission);

            if (Application.HasUserAuthorization(permission))
            {
                permissionGranted = true;
            }
            else
            {
                permissionGranted = false;
            }
            callback.Invoke(permissionGranted);
        }

        public void StartSingleAnim(Animator animator, string stateName, Action onAnimationFinished)
        {
            StartCoroutine(StartAnimCoroutine(animator, stateName, onAnimationFinished));
        }

        IEnumerator StartAnimCoroutine(Animator animator, string stateName, Action onAnimationFinished)
        {
            animator.Play(stateName);
            // Play takes effect on a later update, so this first waits until layer 0 actually
            // reports the requested state. It checks once per fixed update.
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName(stateName))
            {
                yield return new WaitForFixedUpdate();
            }

            // Then it waits until the state's normalized time passes 1, meaning the first full
            // pass of the state has been played.
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
            {
                yield return new WaitForFixedUpdate();
            }

            if (onAnimationFinished != null)
            {
                onAnimationFinished.Invoke();
            }
        }

        public void CopyVuforiaDataSetToPersistentPath(Action<bool> onFinished)
        {
            var isSuccess = true;
            onFinished(isSuccess);
        }

        void CopyVuforiaDataSetToPersistentPath(List<string> dataSetNameList, int currentIndex, Action<bool> onFinished)
        {
            if (currentIndex >= dataSetNameList.Count)
            {
                onFinished(true);
                return;
            }
            var dataSetName = dataSetNameList[currentIndex];
            print("Copy Vuforia Data Set : " + dataSetName);

            var dataSourcePath = GetVuforiaStreamingAssetFolderPath() + dataSetName + ".dat";
            var dataDestPath = GetVuforiaPersistentPathFolderPath() + dataSetName + ".dat";
            var infoSourcePath = GetVuforiaStreamingAssetFolderPath() + dataSetName + ".xml";
            var infoDestPath = GetVuforiaPersistentPathFolderPath() + dataSetName + ".xml";

            Action<bool> onCopyDataFinished = (isSuccess) =>
            {
                if (isSuccess)
                {
                    Action<bool> onCopyInfoFinished = (isSuccess2) =>
                    {
                        if (isSuccess2)
                        {
                            currentIndex++;
                            CopyVuforiaDataSetToPersistentPath(dataSetNameList, currentIndex, onFinished);
                        }
                        else
                        {
                            onFinished(false);
                        }
                    };
                    CopyLocalFile(infoSourcePath, infoDestPath, false, onCopyInfoFinished);
                }
                else
                {
                    onFinished(false);
                }
            };
            CopyLocalFile(dataSourcePath, dataDestPath, false, onCopyDataFinished);
        }

        static string GetVuforiaStreamingAssetFolderPath()
        {
            return Application.streamingAssetsPath + "/Vuforia/";
        }

        static string GetVuforiaPersistentPathFolderPath()
        {
            return Application.persistentDataPath + "/Vuforia/";
        }

        public static string GetLocalAssetBundleFileFullPath(string assetBundleName)
        {
            // Path.Combine inserts a separator only when needed and returns the name itself if it
            // is already a rooted path.
            return Path.Combine(FrameworkConstant.LocalAssetBundleFileFolderPath, assetBundleName);
        }

        public void CacheQuestionToLocal(int questionId, string resultJSON)
        {
            // Creates the folder if needed, then writes question_{id}.json, overwriting any
            // earlier cache for that id. For example, id 42 becomes ".../question_42.json".
            var folderPath = FrameworkConstant.QuestionSavedPath;
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            File.WriteAllText(folderPath + "/question_" + questionId + ".json", resultJSON);
        }

        public static string ConvertObjToJSONString(object obj)
        {
            // JsonUtility serialises only the fields it supports on the object, and it does not
            // handle a bare array or a primitive.
            return JsonUtility.ToJson(obj);
        }

        public static long ConvertDateTimeToTimestampLong(System.DateTime dateTime)
        {
            // Ticks are 100 ns units. Subtracting the fixed offset and dividing by 10,000,000
            // gives whole seconds; for example, 25,000,000 ticks past the offset becomes 2, since
            // integer division drops the half second.
            var tick = dateTime.ToUniversalTime().Ticks;
            return (tick - 621355968000000000) / 10000000;
        }

        public static long ConvertDateTimeToTimestampMillisecondLong(System.DateTime dateTime)
        {
            // Built from whole seconds, so the result is always a multiple of 1000 and any
            // sub-second part is lost.
            return ConvertDateTimeToTimestampLong(dateTime) * 1000;
        }

        public static System.DateTime ConvertTimestampLongToDateTime(long timestamp)
        {
            // Inverse of the conversion above. It builds a UTC DateTime from seconds past the
            // offset and converts it to the device's local time zone.
            DateTime dt = new DateTime(timestamp * 10000000 + 621355968000000000, DateTimeKind.Utc);
            return dt.ToLocalTime();
        }

        public static System.DateTime ConvertTimestampMillisecondLongToDateTime(long timestampMillisecond)
        {
            // Integer division truncates. For example, 1,999 ms becomes 1 second before the
            // conversion.
            return ConvertTimestampLongToDateTime(timestampMillisecond / 1000);
        }

        public static bool IsSupportedARKit()
        {
            return false;
        }

        public static void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

        /// <summary>
        /// Gets the version number string.
        /// </summary>
        /// <returns>The version number string.</returns>
        /// <param name="isShowBuildNumber">If set to <c>true</c> is show build number.</param>
        public static string GetVersionNumberString(bool isShowBuildNumber = true)
        {
            return Application.version;
        }
    }
}
