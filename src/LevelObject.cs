/*
 * Shows one level button. SetLevelObjectValues fills its texts and image. When no sprite is given,
 * it polls the DownloadManager once a second until the image at imagePath can be loaded. Tapping
 * the button calls SelectLevel, which records the chosen level on AccountManager and loads the
 * stage map scene.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Dallatix.Core;

public class LevelObject : MonoBehaviour
{
	ChooseLevelManager chooseLevelManager;

	public int levelKey;
	public int levelId;

	public Text levelNumber;
	public Text levelName;
	public Text numberOfStars;

	public Image levelImage;
	public string imagePath;
    
	// Sets the level values from ScrollRectSnap.
	public void SetLevelObjectValues(int _levelKey, int _levelId, string _levelNumber, string _levelName, string _numberOfStars, string _imagePath, Sprite _levelImage)
	{		
		levelKey = _levelKey;
		levelId = _levelId;

		levelNumber.text = _levelNumber;
		levelName.text = _levelName;
		numberOfStars.text = _numberOfStars;
		imagePath = _imagePath;
		
		if (_levelImage != null)
		{			
			levelImage.sprite = _levelImage;
		}
		else
		{			
			// First call comes after 1 second, then one every second. AddLevelImage cancels the
			// repeat once it finds a sprite.
			InvokeRepeating("AddLevelImage", 1, 1);
		}
	}

	// Update Level Values
	public void UpdateTextValues(string _levelNumber, string _levelName)
	{
		levelNumber.text = _levelNumber;
		levelName.text = _levelName;
	}

	// Add Level Image to Button
	public void AddLevelImage()
	{
		// imagePath is appended to the persistent data path as it is. A null result leaves the
		// repeat running, so the lookup is tried again a second later.
		Sprite sprite = DownloadManager.instance.GetImageByPath(Application.persistentDataPath + imagePath);
		if (null == sprite)
		{			
			return;
		}
		levelImage.sprite = sprite;
		CancelInvoke("AddLevelImage");
	}

	public void SelectLevel()
	{
		// Stored before the scene change so the stage map can read which level was picked.
		AccountManager.instance.ChosenLevelKey = levelKey;
		AccountManager.instance.ChosenLevelId = levelId;

		Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, 
		                                          SceneManager.GetActiveScene().name, 
		                                          "choose_planet");

		GeneralLoadingScreen.instance.ShowLoadingScreen();

		GameUtil.Instance.LoadScene(SceneMapping.Scene.StageMap);
	}
}
