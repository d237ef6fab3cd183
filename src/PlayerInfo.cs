/*
 * Fills a player entry's id, name and host flag, and shows or hides its avatar. The avatar variant
 * follows the signed-in account's gender rather than the player being shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour
{
    public int playerId;
    public Text playerName;
    public bool isHost;
    public GameObject playerAvatar;
    public GameObject playerAvatarBoy;
    public GameObject playerAvatarGirl;

    public void SetInfo(int id, string name, bool isHost, bool showAvatar)
    {
        playerId = id;
        playerName.text = name;
        this.isHost = isHost;
        var gender = AccountManager.Instance.UserGender;
        // Male and undefined both use the boy avatar, female the girl one; only the chosen variant
        // is toggled.
        if (gender == AccountManager.Gender.Male || gender == AccountManager.Gender.Undefined)
        {
            playerAvatarBoy.SetActive(showAvatar);
        }
        else
        {
            playerAvatarGirl.SetActive(showAvatar);
        }
        playerAvatar.SetActive(showAvatar);
    }
}
