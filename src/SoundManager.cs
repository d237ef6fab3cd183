/*
 * Keeps sound and music on/off flags as 0 or 1 in PlayerPrefs under "useSound" and "useMusic".
 */
using Dallatix;
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
	private void Awake()
	{
	}

	/// <summary>
	/// Seeds both flags but logs only the sound flag.
	/// </summary>
	public void StartSoundManager()
	{
		this.SetDefaultSound();
		this.SetDefaultMusic();
		this.NeedSound();
	}

	public void SetDefaultSound()
	{
		// Only a missing key is set to on; an existing choice is kept.
		if (!PlayerPrefs.HasKey("useSound"))
		{
			PlayerPrefs.SetInt("useSound", 1);
		}
	}

	public void SetDefaultMusic()
	{
		if (!PlayerPrefs.HasKey("useMusic"))
		{
			PlayerPrefs.SetInt("useMusic", 1);
		}
	}

	public void NeedSound()
	{
		PlayerPrefs.GetInt("useSound");
		UnityEngine.Debug.Log("USE SOUND::::" + PlayerPrefs.GetInt("useSound"));
	}

	public void NeedMusic()
	{
		PlayerPrefs.GetInt("useMusic");
		UnityEngine.Debug.Log("USE MUSIC::::" + PlayerPrefs.GetInt("useMusic"));
	}

	public void ToggleSound()
	{
		// A missing key reads as 0, so toggling turns it on; any non-zero value counts as on and
		// becomes 0.
		if (PlayerPrefs.GetInt("useSound") == 0)
		{
			PlayerPrefs.SetInt("useSound", 1);
		}
		else
		{
			PlayerPrefs.SetInt("useSound", 0);
		}
		UnityEngine.Debug.Log("CHANGE PLAYER PREF::::" + PlayerPrefs.GetInt("useSound"));
	}

	public void ToggleMusic()
	{
		if (PlayerPrefs.GetInt("useMusic") == 0)
		{
			PlayerPrefs.SetInt("useMusic", 1);
		}
		else
		{
			PlayerPrefs.SetInt("useMusic", 0);
		}
		UnityEngine.Debug.Log("CHANGE PLAYER PREF::::" + PlayerPrefs.GetInt("useMusic"));
	}
}
