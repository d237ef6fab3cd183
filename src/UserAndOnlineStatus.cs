using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class is for holding information about the
/// username and whether online or not
/// </summary>
public class UserAndOnlineStatus : MonoBehaviour
{
    /// <summary>
    /// Set only by InitUserAndOnlineStatus; nothing shown here reads it.
    /// </summary>
    public int amsId;
    public Image onlineStatusImage;
    public Text usernameText;

    /// <summary>
    /// Change the online status UI
    /// </summary>
    /// <param name="isOnline">true if the user is online</param>
    public void UpdateOnlineStatus(bool isOnline)
    {
        onlineStatusImage.color = isOnline ? GameDataConstant.onlineGreenColor : GameDataConstant.offlineRedColor;
    }

    /// <summary>
    /// Update information about the username and online status
    /// </summary>
    public void InitUserAndOnlineStatus(int amsId, string username, bool isOnline)
    {
        // The font comes from the current language, so the name renders in that language's script.
        Font font = Singleton<LanguageManager>.Instance.GetFont();
        this.amsId = amsId;
        usernameText.font = font;
        usernameText.text = username;
        // Called last so the status colour is applied after the label is filled.
        UpdateOnlineStatus(isOnline);
    }
}
