/*
 * Controls the creative-space question detail panel, showing it with a 256×256 QR code of the play
 * link. On Play it downloads the question, checks that it has a suggested answer, caches its JSON
 * on disk and loads the game scene. The question being shown is kept in showingQuestionDetails,
 * which the Play handler and its callbacks read. While the download is pending the start and quit
 * buttons are disabled and the loading screen is shown, and every path that stays on this panel
 * restores them.
 */
using Dallatix.Core;
using Dallatix.UI.AlertPopup;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CreativeSpaceQuestionDetailPanelManager : MonoBehaviour
{
    [SerializeField] public CreativeSpaceQuestionDetailPanelUIManager uiManager;
    [SerializeField] public GeneralLoadingScreen generalLoadingScreen;

    private CSQuestionDetails showingQuestionDetails;

    public void ShowSelectToPlayUI(CSQuestionDetails details, string playLink, string[] createInfos)
    {
        // Buttons are re-enabled here because an earlier Play or Quit may have left them disabled.
        gameObject.SetActive(true);

        uiManager.startBtn.interactable = true;
        uiManager.quitBtn.interactable = true;

        showingQuestionDetails = details;
        var qrCode = GameManager.GetQRCodeTexture(playLink, 256, 256);
        uiManager.ShowSelectToPlayUI(details, qrCode, playLink, createInfos);
    }

    public void ShowAfterCreatePlayUI(CSQuestionDetails details, string playLink)
    {
        gameObject.SetActive(true);

        uiManager.startBtn.interactable = true;
        uiManager.quitBtn.interactable = true;

        showingQuestionDetails = details;
        var qrCode = GameManager.GetQRCodeTexture(playLink, 256, 256);
        uiManager.ShowAfterCreatePlayUI(details, qrCode, playLink);
    }

    public void OnPlayBtnClick()
    {
        SetLoadingScreenAndUIInteractability(false);

        Action<SimpleJSON.JSONNode> onSucceed = (qstJson) =>
        {
            print("Question Json: " + qstJson.ToString());

            // A question without a suggested answer cannot be played: a popup with a single Quit
            // button is shown and the panel becomes usable again.
            if (!LCMapDataInfo.CheckIfCreativeSpaceQuesitonHasSuggestedAnswer(qstJson))
            {
                List<AlertPopupButtonDetails> btnDetailsList = new List<AlertPopupButtonDetails>();
                AlertPopupButtonDetails quitBtnDetails = new AlertPopupButtonDetails("QUIT", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, null);
                btnDetailsList.Add(quitBtnDetails);

                AlertPopupDetails alertDetails = AlertPopupDetails.CreateLocalizedAlertPopupDetails(
                    "CS_QUESTION_NOT_AVAILABLE"
                    , "CS_QUESTION_NOT_AVAILABLE_CONTENT"
                    , btnDetailsList
                    , null
                    , null);

                var popUp = GameUtil.CreateAlertPopupInstance(alertDetails, "Prefabs/LCGeneralPopupCanvas_Type2");
                popUp.Show();

                SetLoadingScreenAndUIInteractability(true);
                return;
            }

            SaveQuestionJsonToCache(showingQuestionDetails.uniqueId, qstJson);

            // The loading screen is not turned off on this path, as the game scene is loaded next.
            GameDataCtx.SelectedCreativeSpaceQuestionUniqueId = showingQuestionDetails.uniqueId;
            GameDataCtx.CurrentInGameGameMode = GameDataCtx.InGameGameMode.CreativeSpace;
            GameManager.LoadGameScene(GameDataCtx.InGameGameMode.CreativeSpace);
        };

        Action<AccountManager.ErrorType> onFailed = (errorResponse) =>
        {
            print("Download question failed");
            GameManager.PopupGeneralNetworkErrorPanel(true, false, null);

            SetLoadingScreenAndUIInteractability(true);
        };

        Singleton<AccountManager>.Instance.GetCreativeSpaceQuestionDetail(showingQuestionDetails.uniqueId, onSucceed, onFailed);

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    private void SetLoadingScreenAndUIInteractability(bool isInteractable)
    {
        uiManager.startBtn.interactable = isInteractable;
        uiManager.quitBtn.interactable = isInteractable;
        // The loading screen is visible exactly when the buttons are disabled.
        generalLoadingScreen.gameObject.SetActive(!isInteractable);
    }

    public void OnCloseBtnClick()
    {
        gameObject.SetActive(false);

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnQuitBtnClick()
    {
        // Close is disabled too, so no button on the panel can be pressed while the classroom
        // scene loads.
        uiManager.startBtn.interactable = false;
        uiManager.quitBtn.interactable = false;
        uiManager.closeBtn.interactable = false;

        Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.ClassroomSelectLevel);

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    private void SaveQuestionJsonToCache(string uniqueId, JSONNode downloadedJson)
    {
        string jsonPath = GetCreativeSpaceQuestionJsonPath(uniqueId);
        string directoryPath = Path.GetDirectoryName(jsonPath);

        // An existing cache file is never overwritten, so a question downloaded before keeps its
        // first saved JSON.
        if (File.Exists(jsonPath))
            return;

        if (!Directory.Exists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
        }

        File.WriteAllText(jsonPath, downloadedJson.ToString());
    }

    public static string GetCreativeSpaceQuestionJsonPath(string uniqueId)
    {
        // Builds persistentDataPath/Cache/CreativeSpace/CreatedQuestion/<uniqueId>.json with
        // platform separators, for example …/CreatedQuestion/abc.json for id abc.
        var subPath = Path.Combine("CreatedQuestion", uniqueId + ".json");
        var downloadPath = Path.Combine("CreativeSpace", subPath);
        var cachePath = Path.Combine("Cache", downloadPath);
        return Path.Combine(Application.persistentDataPath, cachePath);
    }
}
