/*
 * Top-level controller of the creative space editing scene. It keeps the scene and creator panel
 * text in step with the language setting, runs the quit confirmation popup, switches from the
 * intro panel to editing and shows the creation success overlay for a fixed time before a
 * callback. It also tells other code whether the UI selection is one of the create-object buttons.
 */
using System.Collections;
using System.Collections.Generic;
using Dallatix.Core;
using Dallatix.UI.AlertPopup;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using UnityEngine.EventSystems;

public class CreativeSpaceSceneManager : MonoBehaviour
{
    public CSMapEditingSceneUIManager uiManager;
    public EventSystem uiEventSys;

    public CreativeSpaceMapCreationManager mapCreationManager;

    [Header("Panel reference")]
    public CreativeSpaceQuestionDetailPanelManager questionDetailPanel;
    public CSMapCreatorInfoInputPanelManager creatorInfoInputPanel;

    public GameObject buildYourMissionPanel;

    private void Start()
    {
        // The current language is applied at once, since the event only fires on later changes.
        LanguageManager.onLangChangeEvent += OnLangChanged;
        OnLangChanged();
    }

    private void OnDestroy() {
        // The event is static, so unsubscribing keeps it from calling into this destroyed object.
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }

    private void OnLangChanged() {
        uiManager.OnLangChanged();
        creatorInfoInputPanel.uiManager.OnLangChanged();
    }

    public void OnQuitBtnClick()
    {
        // Builds a two-button popup; both buttons play their action and then call
        // SetIsFreezeItemThisFrame on the map creation manager.
        List<AlertPopupButtonDetails> buttonSetList = new List<AlertPopupButtonDetails>();

        AlertPopupButtonDetails cancelButton = new AlertPopupButtonDetails(
            "CANCEL",
            StandardUIEnum.StandardButtonStyle.GeneralWhite_LC,
            true,
            true,
            () =>
            {
                Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
                mapCreationManager.SetIsFreezeItemThisFrame();
            }
        );
        buttonSetList.Add(cancelButton);

        AlertPopupButtonDetails quitButton = new AlertPopupButtonDetails(
            "QUIT",
            StandardUIEnum.StandardButtonStyle.GeneralYellow_LC,
            true,
            true,
            () =>
            {
                OnConfirmLeaveBtnClick();
                mapCreationManager.SetIsFreezeItemThisFrame();
            }
        );
        buttonSetList.Add(quitButton);

        AlertPopupDetails quitPopupDetails = AlertPopupDetails.CreateLocalizedAlertPopupDetails(
            "SURE_TO_QUIT",
            "CS_MAP_PROGRESS_WILL_NOT_SAVE",
            buttonSetList
        );

        // The popup is created from a prefab path under Resources and shown at once.
        GameUtil.CreateAlertPopupInstance(quitPopupDetails, "Prefabs/LCGeneralPopupCanvas_Type2").Show();

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    /// <summary>
    /// Leaving loads the classroom level select scene; map progress is not saved.
    /// </summary>
    public void OnConfirmLeaveBtnClick() {
        Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.ClassroomSelectLevel);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    /// <summary>
    /// Closing the intro panel is what brings up the top text box for editing.
    /// </summary>
    public void OnBuildYourMissionStaetBtnClick() {
        buildYourMissionPanel.SetActive(false);
        uiManager.SetTopTextBoxObjActive(true);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void SetCreatorInfoInputPanelActive(bool isActive) {
        creatorInfoInputPanel.gameObject.SetActive(isActive);
    }

    public void ShowMissionCreateSuccessPanel(System.Action onOverlayFadeOut = null) {
        StartCoroutine(ShowMissionCreateSuccessCoroutine(onOverlayFadeOut));
    }

    /// <summary>
    /// The overlay stays up for 3 seconds, then hides, and only then does the optional callback
    /// run.
    /// </summary>
    private IEnumerator ShowMissionCreateSuccessCoroutine(System.Action onOverlayFadeOut) {
        uiManager.SetMissionCreateSuccessOverlayActive(true);

        yield return new WaitForSeconds(3.0f);

        uiManager.SetMissionCreateSuccessOverlayActive(false);

        if(onOverlayFadeOut != null) onOverlayFadeOut();
    }

    /// <summary>
    /// True only when something is selected in the event system and its name contains
    /// "Button_Create"; Unity's bool conversion makes a null selection false.
    /// </summary>
    public bool GetIsClickingOverAdditionalObjBtn() {
        return uiEventSys.currentSelectedGameObject && uiEventSys.currentSelectedGameObject.name.Contains("Button_Create");
    }
}
