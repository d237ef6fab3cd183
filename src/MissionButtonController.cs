/*
 * Shows a mission's order number on a button and, on click, passes the stored question details to
 * the edit-mode controller to play, then plays the confirm sound. Init must run before any click,
 * since both references are set only there.
 */
using UnityEngine;
using UnityEngine.UI;
public class MissionButtonController : MonoBehaviour
{
    public Button missionBtn;
    public Text missionNumTxt;

    TextbookEditModeController textbookEditModeController;
    CRMaterialQuestionDetails details;
    public void Init(CRMaterialQuestionDetails details, TextbookEditModeController textbookEditModeController)
    {
        this.details = details;
        this.textbookEditModeController = textbookEditModeController;
        Font font = LanguageManager.Instance.GetFont();
        missionNumTxt.font = font;
        missionNumTxt.text = details.order.ToString();
    }

    public void OnMissionBtnClick()
    {
        textbookEditModeController.PrepareToPlayQuestion(details);
        AudioManager.Instance.PlayGeneralConfirmSFX();
    }
}
