using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The classroom-mode UI shared by the Classroom scene: the QR login panel, the Edmodo group
/// dialogue and the login button. LCGameSocket finds it when the Classroom scene loads and passes
/// the QR code and the login result to its login panel.
/// </summary>
public class ClassroomModeCommonUIObjectManager : MonoBehaviour
{
    public ClassroomLoginPanelController loginPanelCtrl;
    public GameObject joinEdmodoGroupDialogue;
    public Text loginBtnText;

    /// <summary>
    /// Showing the panel starts the socket login (ClassroomLoginPanelController.OnEnable).
    /// </summary>
    public void SetLoginQRCodePanelActive(bool isActive)
    {
        loginPanelCtrl.gameObject.SetActive(isActive);
    }

    public void SetJoinEdmodoGroupDialogueActive(bool isActive)
    {
        joinEdmodoGroupDialogue.SetActive(isActive);
    }

    /// <summary>
    /// Logged in, the button shows the display name; logged out, the login title.
    /// </summary>
    public void SetButtonTextByLoginStatus(bool isLoggedIn)
    {
        loginBtnText.font = Singleton<LanguageManager>.Instance.GetFont();
        if (isLoggedIn)
        {
            loginBtnText.text = Singleton<AccountManager>.Instance.DisplayName;
        }
        else
        {
            loginBtnText.text = Singleton<LanguageManager>.Instance.GetWord("CS_LOGIN_TITLE");
        }
    }
}
