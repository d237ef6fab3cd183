/*
 * Drives one play-mode button. A click passes the button's playMode to the selection panel
 * manager. The manager then sets the selected state, and the button redraws itself. When locked,
 * the button shows a mask, ignores clicks and leaves its interactable state and text colour
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClassroomCollabPlayModeButtonController : MonoBehaviour {
	private bool isSelected = false;
	public bool isLocked = false;

	public ClassroomCollabQuestionSelectionPanelManager.PlayMode playMode;
	public ClassroomCollabQuestionSelectionPanelManager questionSelectionManager;


	[Header("UI component")]
	public Button selfBtn;
	public GameObject lockMaskObj;
	public Text selfText;

	private void UpdateButtonUI() {
		lockMaskObj.SetActive(isLocked);

		if (isLocked) {
			return;
		}

		// A selected button is disabled so the mode already chosen cannot be picked again; its
		// text uses the manager's selected colour.
		selfBtn.interactable = !isSelected;
		selfText.color = isSelected ? ClassroomCollabQuestionSelectionPanelManager.TEXT_COLOR_SELECTED : ClassroomCollabQuestionSelectionPanelManager.TEXT_COLOR_NOT_SELECTED;
	}

	public void SetPlayModeBtnIsSelectedStatus(bool isSelected) {
		this.isSelected = isSelected;
		UpdateButtonUI();
	}

	public void OnPlayModeBtnClick() {
		if (isLocked) {
			return;
		}

		questionSelectionManager.SelectPlayMode(playMode);
	}
}
