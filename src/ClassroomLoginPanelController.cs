/*
 * Runs the classroom login panel, which shows a QR code to sign in with. Enabling the panel clears
 * the old code, relabels the texts, shows a loading indicator and runs a version check whose
 * success starts the socket login. ShowQRCodeImageByBase64Data puts the code in place and hides
 * the indicator. OnLoginSuccessEventReceived stores the token and display name, switches the
 * common UI button text to logged in, and closes the panel the same way the back button does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClassroomLoginPanelController : MonoBehaviour {
	public ClassroomModeCommonUIObjectManager commonUIManager;

	[Header("UI components")]
	public RawImage qrCodeRawImage;
	public GameObject loadingIndicatorObj;
	public Animator loadingIndicatorAnimator;

	[Header("Localisation")]
	public Text titleText;
	public Text descText;
	public Text functionText1;
	public Text functionText2;
	public Text functionText3;
	public Text joinEdmodoGroupBtnText;

	private void OnLangChanged() {
		Dictionary<Text, string> normalWordDict = new Dictionary<Text, string>()
		{
			{ titleText, "CS_LOGIN_TITLE" },
			{ descText, "CS_LOGIN_DESC" },
			{ functionText1, "CS_LOGIN_FUNCTION1" },
			{ functionText2, "CS_LOGIN_FUNCTION2" },
			{ functionText3, "CS_LOGIN_FUNCTION3" },
			{ joinEdmodoGroupBtnText, "CS_JOIN_OUR_EDMODO_GROUP" }
		};
		Singleton<LanguageManager>.Instance.SetWord(normalWordDict, null);
	}

	private void OnEnable() {
		// Clearing the texture keeps the previous code from showing before a new one arrives.
		qrCodeRawImage.texture = null;

		OnLangChanged();

		// loading indicator
		loadingIndicatorObj.SetActive(true);
		loadingIndicatorAnimator.enabled = true;
		// The socket login starts only after the version check succeeds; the failure callback is
		// empty.
		Singleton<APICallHandler>.Instance.VersionCheck(
			(ServerResponse resp) => {
				Singleton<LCGameSocket>.Instance.StartSocketAndLogin();
			},
			(ErrorResponse err) => {
            });

	}

	private void OnDisable() {
		qrCodeRawImage.texture = null;
	}

	public void OnLoginPanelBackBtnClick() {
		commonUIManager.SetLoginQRCodePanelActive(false);
		Singleton<LCGameSocket>.Instance.DisconnectRoom();
		Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
	}

	public void OnJoinEdmodoGroupBtnClick() {
		commonUIManager.SetLoginQRCodePanelActive(false);
		commonUIManager.SetJoinEdmodoGroupDialogueActive(true);
		Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
	}

	public void ShowQRCodeImageByBase64Data(string dataStr) {
		// Builds a 256 by 256 texture from the given data string, then stops the loading
		// indicator.
		qrCodeRawImage.texture = GameManager.GetQRCodeTexture(dataStr, 256, 256);

		loadingIndicatorObj.SetActive(false);
		loadingIndicatorAnimator.enabled = false;
	}

	public void OnLoginSuccessEventReceived(string token, string displayName) {
		Singleton<AccountManager>.Instance.Token = token;
		Singleton<AccountManager>.Instance.DisplayName = displayName;
		commonUIManager.SetButtonTextByLoginStatus(true);
		// Reuses the back-button handler, which hides the panel, disconnects the room and plays
		// the confirm sound.
		OnLoginPanelBackBtnClick();
    }

	IEnumerator LoginSuccessCoroutine() {
		Singleton<LCGameSocket>.Instance.DisconnectRoom();
		commonUIManager.SetLoginQRCodePanelActive(false);

		yield return new WaitForSeconds(5);
	}
}
