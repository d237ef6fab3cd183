using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mission button of a creative-space mission list (made by SelectCreativeLevelScrollManager
/// from its prefab). A click opens the mission's detail panel through the scene manager.
/// </summary>
public class SelectCreativeLevelInfo : MonoBehaviour
{
    public Button selectBtn;
    public Text missionIdText;
    public Text createdByText;

    private CSQuestionDetails questionDetails;
    private ClassroomSelectLevelManager classroomSelectLevelManager;

    public void Init(CSQuestionDetails questionDetails, ClassroomSelectLevelManager classroomSelectLevelManager,
        SelectCreativeLevelScrollManager scrollManager, SelectCreativeLevelScrollManager.ContentType contentType, int index)
    {
        this.questionDetails = questionDetails;
        // The list and position (scrollManager, contentType, index) change nothing on the button.
        this.classroomSelectLevelManager = classroomSelectLevelManager;

        // The same "# id" form as the result panel uses for the mission id.
        missionIdText.text = "# " + questionDetails.uniqueId;
        createdByText.text = questionDetails.createdBy;

        selectBtn.onClick.AddListener(OnSelectBtnClick);
    }

    public void OnSelectBtnClick()
    {
        classroomSelectLevelManager.ShowQuestionDetail(questionDetails);
    }
}
