using UnityEngine;
using Dallatix.Core;

/// <summary>
/// Scene manager of ClassroomSelectLevel, the creative-space mission list: it starts the latest and
/// the popular list and opens the detail panel of a chosen mission.
/// </summary>
public class ClassroomSelectLevelManager : MonoBehaviour
{
    public ClassroomSelectLevelUIManager uIManager;
    public SelectCreativeLevelScrollManager latestMissionScrollManager;
    public SelectCreativeLevelScrollManager popularMissionScrollManager;
    public CreativeSpaceQuestionDetailPanelManager questionDetailPanel;

    void Start()
    {
        // The lists load their first page without the loading canvas; this loading screen covers
        // that and the scroll manager hides it once the buttons are built.
        uIManager.SetGeneralLoadingScreen(true);
        latestMissionScrollManager.Init(this, SelectCreativeLevelScrollManager.ContentType.LatestMission);
        popularMissionScrollManager.Init(this, SelectCreativeLevelScrollManager.ContentType.PopularMission);
    }

    /// <summary>
    /// Opens the detail panel with the mission's QR code; the play link is the QR base URL plus the
    /// mission id, as for a newly created mission.
    /// </summary>
    public void ShowQuestionDetail(CSQuestionDetails questionDetails)
    {
        questionDetailPanel.ShowSelectToPlayUI(questionDetails,
            GameDataConstant.CREATIVE_SPACE_QRCODE_URL + questionDetails.uniqueId, null);

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    /// <summary>
    /// The create-mission button: the mission editor (CreativeSpace), which returns here on quit.
    /// </summary>
    public void OnCreateMissionBtnClick()
    {
        Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.CreativeSpace);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
}
