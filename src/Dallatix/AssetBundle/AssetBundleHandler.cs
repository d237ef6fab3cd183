using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Dallatix.Core;

namespace Dallatix.AssetBundle
{
    /// <summary>
    /// Loads scenes whose content ships in a downloaded asset bundle (SceneMapping names the
    /// bundle; the file sits in the local asset-bundle folder) and keeps the loaded bundles until
    /// they are unloaded together.
    /// </summary>
    public class AssetBundleHandler : MonoBehaviour
    {
        private List<UnityEngine.AssetBundle> loadedAssetBundleList = new List<UnityEngine.AssetBundle>();

        /// <summary>
        /// Returns false, and loads nothing, when the scene has no bundle or its file cannot be
        /// loaded.
        /// </summary>
        public bool LoadSceneByAssetBundle(SceneMapping.Scene scene)
        {
            string assetBundleName = SceneMapping.GetAssetBundleName(scene);
            if (string.IsNullOrEmpty(assetBundleName))
            {
                Debug.LogError("No asset bundle is set for scene " + scene);
                return false;
            }

            string assetBundlePath = GameUtil.GetLocalAssetBundleFileFullPath(assetBundleName);
            if (!File.Exists(assetBundlePath))
            {
                Debug.LogError("Asset bundle file does not exist : " + assetBundlePath);
                return false;
            }

            UnityEngine.AssetBundle assetBundle = UnityEngine.AssetBundle.LoadFromFile(assetBundlePath);
            if (assetBundle == null)
            {
                Debug.LogError("Asset bundle cannot be loaded : " + assetBundlePath);
                return false;
            }

            loadedAssetBundleList.Add(assetBundle);
            SceneManager.LoadScene(SceneMapping.GetSceneName(scene));
            return true;
        }

        /// <summary>
        /// Unloads every bundle loaded here. unloadAllLoadedObjects also destroys the objects
        /// created from them; isUnloadUnusedAssets then frees assets nothing references.
        /// </summary>
        public void UnloadAllLoadedAssetBundle(bool unloadAllLoadedObjects, bool isUnloadUnusedAssets)
        {
            foreach (UnityEngine.AssetBundle assetBundle in loadedAssetBundleList)
            {
                if (assetBundle != null)
                {
                    assetBundle.Unload(unloadAllLoadedObjects);
                }
            }
            loadedAssetBundleList.Clear();

            if (isUnloadUnusedAssets)
            {
                Resources.UnloadUnusedAssets();
            }
        }
    }
}
