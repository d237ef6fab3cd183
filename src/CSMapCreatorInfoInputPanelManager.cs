/*
 * Collects the map creator's name and email and submits the finished map. InitAndShow must run
 * first, since it stores the tile layout and solution set that OnCreateBtnClick later turns into
 * JSON. On Create the name and email are checked, the panel hides, a loading canvas is shown and
 * the map, its solution commands and the creator details go to the server. On success the returned
 * fields become question details and, after the success overlay, the detail panel opens with a QR
 * URL built from the unique id.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Dallatix.Core;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class CSMapCreatorInfoInputPanelManager : MonoBehaviour
{
    private Dictionary<Position, CSTileBehaviour> posTileBehaviourDict;
    private SolutionSet solutionSet;

    public CSMapCreatorInfoInputPanelUIManager uiManager;
    public CreativeSpaceSceneManager scnManager;

    // storage server validation catering
    private const int userNameCharLimit = 12;

    /// <summary>
    /// Until this runs, the stored dictionary and solution set are null and OnCreateBtnClick cannot
    /// build the map data.
    /// </summary>
    public void InitAndShow(Dictionary<Position, CSTileBehaviour> posTileBehaviourDict, SolutionSet solutionSet) {
        this.posTileBehaviourDict = posTileBehaviourDict;
        this.solutionSet = solutionSet;

        gameObject.SetActive(true);
    }

    private bool CheckIfNameInputValid() {
        // The name must be non-empty and at most 12 characters; a 13-character name is rejected.
        if(uiManager.nameInputField.text == "") return false;
        if(uiManager.nameInputField.text.Length > userNameCharLimit) return false;

        return Regex.IsMatch(uiManager.nameInputField.text, "[a-zA-Z0-9 ]", RegexOptions.IgnoreCase);
    }

    private IEnumerator ShowMissionCreateSuccessCoroutine(System.Action onOverlayFadeOut = null) {
        scnManager.uiManager.SetMissionCreateSuccessOverlayActive(true);

        yield return new WaitForSeconds(3.0f);

        scnManager.uiManager.SetMissionCreateSuccessOverlayActive(false);

        if(onOverlayFadeOut != null) onOverlayFadeOut();
    }

    /// <summary>
    /// Only the last character is tested: typing "Amy!" removes the "!" and gives "Amy". Writing
    /// the field text raises this handler again with the shortened value.
    /// </summary>
    public void OnCreatorNameInpufieldValueChange(string inputName) {
        if(inputName.Length == 0) return;
        
        if(!Regex.IsMatch(inputName.Substring(inputName.Length - 1, 1), "[a-zA-Z0-9 ]", RegexOptions.IgnoreCase)) {
            inputName = inputName.Substring(0, inputName.Length - 1);

            uiManager.nameInputField.text = inputName;
        }
    }

    /// <summary>
    /// Any old warning is hidden first, so only the error from this attempt is shown. The name is
    /// checked before the email, so only one warning appears at a time.
    /// </summary>
    public void OnCreateBtnClick() {
        uiManager.HideWarningText();

        if(!CheckIfNameInputValid()) {
            uiManager.SetAndShowWarningTextByType(CSMapCreatorInfoInputPanelUIManager.InputErrorType.InvalidFirstName);
            return;
        } 

        if(!Singleton<GameManager>.Instance.CheckIfEmailInputValid(uiManager.emailInputField)) {
            uiManager.SetAndShowWarningTextByType(CSMapCreatorInfoInputPanelUIManager.InputErrorType.InvalidEmail);
            return;
        }

        gameObject.SetActive(false);

        // Field names are read from the server reply; the QR link is the base URL with uniqueId
        // appended.
        System.Action<JSONNode> onSuccess = (resultNode) => {
            CSQuestionDetails resultQuestionDetails = new CSQuestionDetails(
                resultNode["uniqueId"].Value,
                resultNode["traps"].AsInt,
                resultNode["crystals"].AsInt,
                resultNode["createdBy"].Value,
                resultNode["createdAtTS"].AsInt
            );

            scnManager.ShowMissionCreateSuccessPanel(() => {
                scnManager.questionDetailPanel.ShowAfterCreatePlayUI(
                    resultQuestionDetails, 
                    GameDataConstant.CREATIVE_SPACE_QRCODE_URL + resultQuestionDetails.uniqueId
                );
            });
        };

        Singleton<GameUtil>.Instance.ShowLoadingCanvas();

        // numRow and numCol are filled through GenerateMapDataInfo's out parameters and sent with
        // the map JSON.
        int numRow, numCol;

        // GenerateMapDataInfo also outputs the trap and crystal counts sent with the map.
        JSONNode mapDataJson = LCMapDataInfo.GetJSONFromMapDataInfo(
            CreativeSpaceMapCreationManager.GenerateMapDataInfo(posTileBehaviourDict, out numRow, out numCol)
        );

        // The solution command list is serialised separately and sent next to the map.
        JSONNode solCmdActionListJson = LCMapDataInfo.GetJsonFromCommandActionList(solutionSet.GetSolutionCmdList());

        print(mapDataJson);

        Singleton<AccountManager>.Instance.SendUserCreatedMapToServer(
            numRow, numCol,
            uiManager.nameInputField.text, uiManager.emailInputField.text, 
            mapDataJson, solCmdActionListJson,
            onSuccess
        );

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
}
