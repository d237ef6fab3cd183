/*
 * Lists the asset types the download manager handles and the results a download can end with.
 */
using UnityEngine;

public class DownloadEnum {
	public enum DownloadAssetType {
		LevelDetails		= 0,
		QuestionsByStage	= 1,
		AssetBundle			= 2,
        TNCPP               = 3,
	}

	public enum DownloadResultType {
		Success				= 0,
		Failure				= 1,
		DuplicateRequestId	= 2,
		ForceStopped		= 3,
	}
}
