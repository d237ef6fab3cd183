/*
 * Supplies per-asset-type answers to DownloadAssetManagerBase for level details, stage questions,
 * asset bundles and TNCPP items. For each type it gives the JSON node type and name to read from
 * the API, the additional info keys to keep, a file identifier built from them, the destination
 * path and whether to unzip. After an update, level details are moved from the unzipped file into
 * the program's own JSON file and reloaded, and the TNCPP version is cached in AccountManager.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Dallatix;
using Dallatix.Networking;
using Dallatix.Core;
using LCEnum;
using SimpleJSON;
using UnityEngine;

public class DownloadAssetManager : DownloadAssetManagerBase {
	private const string LevelDetailsProductTypeString		= "productType";
	private const string QuestionsByStageStageIdString	= "stageId";
	private const string AssetBundleFileNameString		= "fileName";
	private const string TNCVersionString                   = "version";

	/// <summary>
	/// Maps a level details item's productType value to a ProgramType;
	/// GetProgramTypeByProductTypeStr turns unknown strings into Undefined.
	/// </summary>
	private static readonly Dictionary<string, ProgramType> ProductTypeStrToProgramTypeDict = new Dictionary<string, ProgramType>() {
		{ "learning_centre_full", ProgramType.FullVersion },
		{ "explorer_program", ProgramType.Explorer },
		{ "hour_of_code", ProgramType.HourOfCode },
		{ "learning_kit", ProgramType.LearningKit },
		{ "coding_party_2019", ProgramType.CodingParty }
	};

	/// <summary>
	/// Level details, questions and asset bundles are read as JSON arrays; TNCPP and any other type
	/// are read as a JSON object.
	/// </summary>
	protected override NodeTypeOnAPI GetNodeTypeOnAPI (DownloadEnum.DownloadAssetType assetType) {
		NodeTypeOnAPI type = NodeTypeOnAPI.JSONObject;

		switch (assetType) {
		case DownloadEnum.DownloadAssetType.LevelDetails:
		case DownloadEnum.DownloadAssetType.QuestionsByStage:
		case DownloadEnum.DownloadAssetType.AssetBundle:
			type = NodeTypeOnAPI.JSONArray;
			break;
		case DownloadEnum.DownloadAssetType.TNCPP:
			type = NodeTypeOnAPI.JSONObject;
			break;
		default:
			break;
		}

		return type;
	}

	/// <summary>
	/// Any type not listed gets an empty node name.
	/// </summary>
	protected override string GetNodeNameOnAPI (DownloadEnum.DownloadAssetType assetType) {
		string nodeName = "";

		switch (assetType) {
			case DownloadEnum.DownloadAssetType.LevelDetails:
				nodeName = "level";
				break;
			case DownloadEnum.DownloadAssetType.QuestionsByStage:
				nodeName = "question";
				break;
			case DownloadEnum.DownloadAssetType.AssetBundle:
				nodeName = "assetBundle";
				break;
            case DownloadEnum.DownloadAssetType.TNCPP:
                nodeName = "tncpp";
                break;
            default:
				break;
		}

		return nodeName;
	}

	/// <summary>
	/// Each known type keeps exactly one key; an unknown type gets null rather than an empty list.
	/// </summary>
	protected override List<string> GetAdditionalInfoKeyList (DownloadEnum.DownloadAssetType assetType) {
		List<string> keyList = null;

		switch (assetType) {
			case DownloadEnum.DownloadAssetType.LevelDetails:
				keyList = new List<string>();
				keyList.Add(LevelDetailsProductTypeString);
				break;
			case DownloadEnum.DownloadAssetType.QuestionsByStage:
				keyList = new List<string>();
				keyList.Add(QuestionsByStageStageIdString);
				break;
			case DownloadEnum.DownloadAssetType.AssetBundle:
				keyList = new List<string>();
				keyList.Add(AssetBundleFileNameString);
				break;
            case DownloadEnum.DownloadAssetType.TNCPP:
                keyList = new List<string>();
                keyList.Add(TNCVersionString);
                break;
            default:
				break;
		}

		return keyList;
	}

	/// <summary>
	/// Values stay raw JSONNode objects; their quotes are removed later by
	/// ConvertAdditionalInfoStringObjectToString.
	/// </summary>
	protected override object ConvertAdditionalInfoValue (DownloadEnum.DownloadAssetType assetType, string additionalInfoKey, JSONNode rawValue) {
		return rawValue;
	}

	protected override string ConvertWholeAdditionalInfoToString (DownloadEnum.DownloadAssetType assetType, Dictionary<string, object> additionalInfoDict) {
		string fileIdentifier = null;

		switch (assetType) {
			case DownloadEnum.DownloadAssetType.LevelDetails:
			case DownloadEnum.DownloadAssetType.QuestionsByStage:
			case DownloadEnum.DownloadAssetType.AssetBundle:
				// Each type has a single key, so the identifier is that key's value. A missing key
				// leaves it null, and TNCPP always gets null.
				foreach (string key in GetAdditionalInfoKeyList(assetType)) {
					if (additionalInfoDict.ContainsKey(key)) {
						fileIdentifier = ConvertAdditionalInfoStringObjectToString(additionalInfoDict[key]);
					}
				}
				break;
            case DownloadEnum.DownloadAssetType.TNCPP:                
            default:
                break;
		}

		return fileIdentifier;
	}

	/// <summary>
	/// Every item is accepted for update.
	/// </summary>
	protected override bool GetIsValidUpdateItem (UpdateItem item) {
		return true;
	}

	protected override string GetItemDestPath (UpdateItem item) {
        string destPath = "";
        switch(item.assetType)
        {
            case DownloadEnum.DownloadAssetType.LevelDetails:
            case DownloadEnum.DownloadAssetType.QuestionsByStage:
                destPath = LCLevelManager.GetJSONBaseFolderPath();
                break;
            case DownloadEnum.DownloadAssetType.AssetBundle:
                // An asset bundle's path ends with its own file name under the local bundle
                // folder; the other types get a folder only.
                destPath = Path.Combine(FrameworkConstant.LocalAssetBundleFileFolderPath, ConvertAdditionalInfoStringObjectToString(item.additionalInfoDict[AssetBundleFileNameString]));
                break;
            case DownloadEnum.DownloadAssetType.TNCPP:
                destPath = UnityEngine.Application.persistentDataPath;
                break;
            default:
                break;
        }
        
		return destPath;
	}

	/// <summary>
	/// The JSON-based types and TNCPP are unzipped, asset bundles are saved as they are, and
	/// unknown types default to no unzip.
	/// </summary>
	protected override bool GetIsNeedUnzip (UpdateItem item) {
		bool isNeedUnzip = false;

		switch (item.assetType) {
			case DownloadEnum.DownloadAssetType.LevelDetails:
			case DownloadEnum.DownloadAssetType.QuestionsByStage:
            case DownloadEnum.DownloadAssetType.TNCPP:
                isNeedUnzip = true;
				break;
			case DownloadEnum.DownloadAssetType.AssetBundle:
				isNeedUnzip = false;
				break;
		}

		return isNeedUnzip;
	}

	protected override bool PostUpdateAction (UpdateItem item) {
		switch (item.assetType) {
			case DownloadEnum.DownloadAssetType.LevelDetails:
				PostUnzipLevelDetailsAction(item);
				break;
            case DownloadEnum.DownloadAssetType.TNCPP:
                // Caches the item's version string with its quotes removed.
                Singleton<AccountManager>.Instance.CachedTNCPPVersion = ConvertAdditionalInfoStringObjectToString(item.additionalInfoDict[TNCVersionString]);
                break;
		}

		// Returns true for every item, including when PostUnzipLevelDetailsAction logs an error
		// and returns early.
		return true;
	}

	private void PostUnzipLevelDetailsAction (UpdateItem item) {
		// Reuses the identifier builder to get the productType value; for example "hour_of_code"
		// maps to HourOfCode.
		string productTypeStr = ConvertWholeAdditionalInfoToString(DownloadEnum.DownloadAssetType.LevelDetails, item.additionalInfoDict);
		ProgramType programType = GetProgramTypeByProductTypeStr(productTypeStr);

		string jsonFilePath = Path.Combine(FrameworkConstant.LocalJSONFileFolderPath, LCLevelManager.GetLevelDetailsJSONFileName(programType));

		if (string.IsNullOrEmpty(jsonFilePath)) {
            Debug.LogError("LevelDetailsJSONFileName not found for productTypeStr = " + productTypeStr);

            return;
        }

        // The unzipped level details are expected under this fixed name in the JSON base folder.
        string unzippedLevelDetailsFileName = "levelstage.json"; // the file name by unzip
        
        MonoBehaviour.print("PostUnzipAction :: " + jsonFilePath);
        
        // delete original data first
        if (File.Exists(jsonFilePath)) {
			MonoBehaviour.print("Original copy of " + jsonFilePath + " found. Now delete.");
            File.Delete(jsonFilePath);
        }

        File.Move(
            Path.Combine(LCLevelManager.GetJSONBaseFolderPath(), unzippedLevelDetailsFileName),
            jsonFilePath
        );

        // reload content
		Singleton<AccountManager>.Instance.GetLevelManager_LC().ReloadDetails(programType);
	}

	private static ProgramType GetProgramTypeByProductTypeStr (string productType) {
		if (ProductTypeStrToProgramTypeDict.ContainsKey(productType)) {
			return ProductTypeStrToProgramTypeDict[productType];
		}
		else {
			return ProgramType.Undefined;
		}
	}

	private static string ConvertAdditionalInfoStringObjectToString(object additionalInfo)
	{
		// Removes the double quotes a JSON string value carries when turned into text; "abc" with
		// quotes becomes abc.
		return additionalInfo.ToString().Replace("\"", "");
	}
}
