/*
 * Drives the pause overlay of a multiplayer session. When enabled outside classroom mode and not
 * in single player, it fills in the team number, the user's own name and one row per other
 * teammate from the socket's room details. Later calls from outside update online status: every
 * row is first marked offline, then the rows whose ids are listed are marked online again, while
 * the user's own status is only the color of one image.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollaborationPauseMenu: MonoBehaviour {
    public GameObject menuOverlay;
    [Space(10)]
    public Text teamNumberText;
    public Image userSpacemanCaseImage;
    public Image userSpacemanImage;
    public Image userStatusImage;
    public Text userNameText;
    public GameObject userAndStatusPrefab;
    public Transform userListParent;
    public Sprite[] frameColors;
    public Sprite femaleObserverSprite;

    void OnEnable()
    {
        // Classroom mode returns before anything else, so the name and rows keep whatever they
        // showed before.
        if(GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
            return;
        }

        if(!GameDataCtx.isSinglePlayer)
        {
            // The name set here is replaced in InitPanel if the player list holds an entry with
            // the user's own id.
            userNameText.text = Singleton<AccountManager>.instance.UserName;
            InitPanel();
        }
    }

    public bool GetIsMenuOpen()
    {
        return menuOverlay.activeSelf;
    }

    public void OpenMenu(bool isTrue)
    {
        menuOverlay.SetActive(isTrue);
    }

    private void InitPanel()
    {
        var roomDetails = Singleton<LCGameSocket>.instance.GetRoomDetailsJson();
        teamNumberText.text = Singleton<LanguageManager>.instance.GetWord("TEAM") + " " + roomDetails.roomNum;
        // The rows of the last opening go, so each teammate has one row.
        foreach (Transform row in userListParent) Destroy(row.gameObject);
        foreach (var player in roomDetails.playerList)
        {
            if (player.amsID == Singleton<AccountManager>.instance.AmsId)
            {
                userStatusImage.color = GameDataConstant.onlineGreenColor;
                userNameText.text = player.name;
            }
            else
            {
                var newUserAndStatus = Instantiate(userAndStatusPrefab, userListParent, false).GetComponent<UserAndOnlineStatus>();
                // Online status is read as a substring match, so any string containing "true"
                // counts as online.
                var onlineStatus = player.online.Contains("true");
                newUserAndStatus.InitUserAndOnlineStatus(player.amsID, player.name, onlineStatus);
            }
        }
    }

    private void SetAllUserDisconnected()
    {
        foreach(Transform child in userListParent)
        {
            var userStatusObj = child.GetComponent<UserAndOnlineStatus>();
            userStatusObj.UpdateOnlineStatus(false);
        }
    }

    public void UpdateUsersOnlineStatus(int[] userIds)
    {
        // Resetting first means any teammate missing from userIds ends up offline; the user's own
        // image is not reset here, only by SelfDisconnected.
        SetAllUserDisconnected();
        foreach(int id in userIds)
        {
            if(id == Singleton<AccountManager>.instance.AmsId)
            {
                userStatusImage.color = GameDataConstant.onlineGreenColor;
            }
            else
            {
                // Each id scans all rows, so every row carrying that id is marked online.
                foreach(Transform child in userListParent)
                {
                    var userStatusObj = child.GetComponent<UserAndOnlineStatus>();
                    if (userStatusObj.amsId == id)
                    {
                        userStatusObj.UpdateOnlineStatus(true);
                    }
                }
            }
        }
    }

    public void SelfDisconnected()
    {
        userStatusImage.color = GameDataConstant.offlineRedColor;
    }

    public void SetOwnUserImage(Sprite userSprite, int userCaseImageCtr)
    {
        // Only userSpacemanImage is checked for null; userCaseImageCtr indexes frameColors
        // directly, so 2 picks the third sprite.
        if (userSpacemanImage != null)
        {
            userSpacemanImage.sprite = userSprite;
            userSpacemanCaseImage.sprite = frameColors[userCaseImageCtr];
        }
    }

    public void SetOwnImageAsFemaleObserver()
    {
        userSpacemanImage.sprite = femaleObserverSprite;
    }
}
