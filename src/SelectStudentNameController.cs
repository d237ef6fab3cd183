/*
 * Handles one student name button on the classroom login page. Init binds it to the scene manager
 * and a student record. A click is ignored while the scene manager reports that a click is in
 * progress; otherwise it opens a popup. The popup is an OK-only notice naming the student and
 * device if the button is selected, or a NO/YES confirmation if it is not. YES logs in with the
 * student's uuid: success marks the button selected, stores the student in GameDataCtx and loads
 * LearningCenterLevel. Each shown ending of the click clears the scene manager's click flag again.
 */
using Dallatix.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using Dallatix.UI.AlertPopup;

#pragma warning disable 0649

public class SelectStudentNameController : MonoBehaviour
{
    public Button studentNameBtn;
    public Image studentNameBtnImg;
    public Sprite[] studentNameBtnSpriteDrawer;
    public Color[] studentNameColorDrawer;
    public Text studentNameTxt;

    private CollaborativeClassroomSceneManager sceneManager;
    private bool isSelected;
    private string connectedDeviceName;
    private CollaborativeClassroomStudentDetails studentDetails;

    // Use this for initialization
    void Start()
    {
        LanguageManager.onLangChangeEvent += OnLangChanged;

        OnLangChanged();
    }

    private void OnDestroy()
    {
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }


    public void Init(CollaborativeClassroomSceneManager sceneManager, CollaborativeClassroomStudentDetails studentDetails)
    {
        this.sceneManager = sceneManager;
        this.studentDetails = studentDetails;
        // Only the flag is taken from the record; the sprite and text colour change only when
        // SetStudentNameBtnSelected runs.
        isSelected = studentDetails.online;
        studentNameTxt.text = studentDetails.name;
    }

    public void SetStudentNameBtnSelected(bool isSelected)
    {
        this.isSelected = isSelected;
        // Index 0 holds the selected look and 1 the unselected look, so both drawers need at least
        // two entries.
        studentNameBtnImg.sprite = studentNameBtnSpriteDrawer[isSelected ? 0 : 1];
        studentNameTxt.color = studentNameColorDrawer[isSelected ? 0 : 1];
    }



    #region Language Related Func
    void OnLangChanged()
    {
        Font currentLanguageFont = Singleton<LanguageManager>.Instance.GetFont();
        studentNameTxt.font = currentLanguageFont;
    }
    #endregion

    private void GoIntoGame()
    {
        Singleton<AccountManager>.Instance.LCSelectedProgramType = LCEnum.ProgramType.FullVersion;

        SceneMapping.Scene sceneToGo = SceneMapping.Scene.LearningCenterLevel;
        Singleton<GameUtil>.Instance.LoadScene(sceneToGo);  // Go to LOGIN page (which is the Level Select screen now.)
    }

    private void StudentLogin()
    {
        Singleton<GameUtil>.Instance.ShowLoadingCanvas();
        // The scene manager flag set by OnStudentNameBtnClick stays raised until one of these
        // callbacks clears it, which blocks other name buttons during the request.
        System.Action<JSONNode> loginSuccessCallback = (JSONNode userDetails) =>
        {
            SetStudentNameBtnSelected(true);

            sceneManager.SetIsAnyStudentClicked(false);

            Singleton<GameUtil>.Instance.HideLoadingCanvas();
            GameDataCtx.selectedCollaborativeStudent = studentDetails;

            GoIntoGame();
        };

        System.Action<AccountManager.ErrorType> loginFailCallback = (AccountManager.ErrorType errorType) =>
        {
            sceneManager.SetIsAnyStudentClicked(false);

            Singleton<GameUtil>.Instance.HideLoadingCanvas();

            switch (errorType)
            {
                case AccountManager.ErrorType.NetworkError:
                    {
                        // StudentLogin is handed to the popup as its action, so using it repeats
                        // the whole login, including the loading canvas.
                        GameManager.PopupGeneralNetworkErrorPanel(true, true, "CONNECT_TEACHER_APP_FAIL", null, StudentLogin);
                        break;
                    }

                // These errors only close the loading canvas and release the click flag, with no
                // popup.
                case AccountManager.ErrorType.None:
                case AccountManager.ErrorType.TokenExpired:
                case AccountManager.ErrorType.OtherDeviceLoggedIn:
                case AccountManager.ErrorType.TokenInvalid:
                case AccountManager.ErrorType.IncorrectUsernameOrPassword:
                    {
                        break;
                    }

                default:
                    {
                        GameManager.PopupGeneralNetworkErrorPanel(true, true, "CONNECT_TEACHER_APP_FAIL", null, StudentLogin);
                        break;
                    }
            }
        };

        Singleton<AccountManager>.Instance.Login(studentDetails.uuid, "anything", loginSuccessCallback, loginFailCallback);
    }

    public CollaborativeClassroomStudentDetails GetStudentDetails()
    {
        return studentDetails;
    }

    /// <summary>
    /// Keeps the name and uuid and clears only the connection fields, then shows the button as
    /// unselected.
    /// </summary>
    public void ClearLoginInfo()
    {
        studentDetails.deviceID = "";
        studentDetails.appVersion = "";
        studentDetails.online = false;

        SetStudentNameBtnSelected(false);
    }


    #region Button Click
    public void OnStudentNameBtnClick()
    {
        if (sceneManager.GetIsAnyStudentClicked())
        {
            return;
        }

        sceneManager.SetIsAnyStudentClicked(true);
        
        List<AlertPopupButtonDetails> buttonDetailsList = new List<AlertPopupButtonDetails>();
        AlertPopupDetails alertPopupDetails = null;
        if (isSelected)
        {
            AlertPopupButtonDetails cancelBtn = new AlertPopupButtonDetails("OK", StandardUIEnum.StandardButtonStyle.GeneralBlue_LC, true, true, () =>
            {
                sceneManager.SetIsAnyStudentClicked(false);
            });
            buttonDetailsList.Add(cancelBtn);

            // The localized message receives two parameters, in order: the student's name and the
            // device it is connected from.
            alertPopupDetails = AlertPopupDetails.CreateLocalizedAlertPopupDetails("IS_ALREADY_CONNECTED", new string[2] { studentDetails.name, studentDetails.deviceID }, "", null, buttonDetailsList);
        }
        else
        {
            AlertPopupButtonDetails cancelBtn = new AlertPopupButtonDetails("NO", StandardUIEnum.StandardButtonStyle.GeneralWhite_LC, true, true, () =>
            {
                sceneManager.SetIsAnyStudentClicked(false);
            });
            buttonDetailsList.Add(cancelBtn);

            AlertPopupButtonDetails checkBtn = new AlertPopupButtonDetails("YES", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, OnStudentNameConfirmBtnClick);
            buttonDetailsList.Add(checkBtn);

            alertPopupDetails = AlertPopupDetails.CreateLocalizedAlertPopupDetails("ARE_YOU", new string[1] { studentDetails.name }, "", null, buttonDetailsList);
        }
        // The popup comes from the given prefab path. Its panel height, content width delta and
        // button row height are then overridden, all before Show, so it first appears at these
        // sizes.
        AlertPopupViewControllerBase buttonPopupCanvas = GameUtil.CreateAlertPopupInstance(alertPopupDetails, "Prefabs/LCGeneralPopupCanvas_Type2");

        RectTransform popupRectTransform = buttonPopupCanvas.panelBaseTransform.GetComponent<RectTransform>();
        popupRectTransform.sizeDelta = new Vector2(popupRectTransform.sizeDelta.x, 550f);

        RectTransform contentRectTransform = buttonPopupCanvas.wholeContentObject.transform.parent.GetComponent<RectTransform>();
        contentRectTransform.sizeDelta = new Vector2(-240f, contentRectTransform.sizeDelta.y);

        RectTransform buttonRectTransform = buttonPopupCanvas.buttonsContainerTransform.GetComponent<RectTransform>();
        buttonRectTransform.sizeDelta = new Vector2(buttonRectTransform.sizeDelta.x, 120f);

        buttonPopupCanvas.Show();
    }
	
	public void OnStudentNameConfirmBtnClick()
	{
        StudentLogin();
	}
    #endregion
}
