/*
 * Builds the student picker of a collaborative classroom. It titles the scene with the course,
 * optionally re-creates the socket connection, fetches the student list and creates one name
 * button per student, keyed by amsID. Selection updates pushed over the socket are applied to
 * those buttons once the list has loaded. Leaving, after a failed fetch or a confirmed quit, shows
 * the loading canvas and turns intranet mode off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;

public class CollaborativeClassroomSceneManager : MonoBehaviour
{
    public CollaborativeClassroomSceneUIManager uiManager;

    public SelectStudentNameController studentNamePrefab;
    public Transform studentNameParent;

    public SelectCollaborativeClassroomPanelController selectCollaborativeClassroomPanelController;

    bool isSceneInited;
    Dictionary<int, SelectStudentNameController> amsIdToStudentNameDict = new Dictionary<int, SelectStudentNameController>();

    /// <summary>
    /// Click flag held here for other components to read and set through the accessors.
    /// </summary>
    bool isAnyStudentClick;

    void Start()
    {
        Init(GameDataCtx.isNeedToResetCollabClassroomSocketManager);
        // The reset flag is consumed on first use, so the socket is re-created only once until the
        // flag is set again.
        GameDataCtx.isNeedToResetCollabClassroomSocketManager = false;

        LCGameSocket.CollabClassroomStudentSelectedEvent += OnCollabClassroomStudentSelected;
    }

    private void OnDisable()
    {
        LCGameSocket.CollabClassroomStudentSelectedEvent -= OnCollabClassroomStudentSelected;
    }

    void Init(bool isResetSocket)
    {
        GameUtil.Instance.ShowLoadingCanvas();

        uiManager.InitUI(GameDataCtx.selectedCollaborationCourseDetails.course);

        if (isResetSocket)
        {
            LCGameSocket.Instance.InitManagerSocket(GameDataCtx.selectedCollaborationCourseDetails.socketUrl, GameConfigEnum.SocketTransportType.WebSocket);
        }

        // Buttons are created in list order, then the loading canvas is hidden and the scene is
        // marked ready.
        Action<List<CollaborativeClassroomStudentDetails>> actionWhenGetStudentListSucceed = (studentList) =>
        {
            foreach (CollaborativeClassroomStudentDetails studentDetails in studentList)
            {
                CreateStudentNameBtn(studentDetails);
            }


            GameUtil.Instance.HideLoadingCanvas();

            isSceneInited = true;
        };

        // The popup offers close, which leaves the scene, or retry, which runs Init again with the
        // same socket flag.
        Action<AccountManager.ErrorType> actionWhenGetStudentListFailed = (errorType) =>
        {
            print("Get student list error");

            GameUtil.Instance.HideLoadingCanvas();

            GameManager.PopupGeneralNetworkErrorPanel(true, true, "CONNECT_TEACHER_APP_FAIL",
            closeAction:
            () =>
            {
                LeaveScene();
            },
            retryAction:
            () =>
            {
                Init(isResetSocket);
            });
        };

        AccountManager.Instance.GetCollabClassroomStudentList(actionWhenGetStudentListSucceed, actionWhenGetStudentListFailed);
    }

    void CreateStudentNameBtn(CollaborativeClassroomStudentDetails studentDetails)
    {
        SelectStudentNameController controller = Instantiate(studentNamePrefab, studentNameParent);
        // A duplicate amsID in the list makes Dictionary.Add throw here.
        amsIdToStudentNameDict.Add(studentDetails.amsID, controller);
        controller.Init(this, studentDetails);
    }


    void OnCollabClassroomStudentSelected(List<CollaborativeClassroomStudentDetails> studentDetailsList)
    {
        StartCoroutine(UpdateStudentListSelectionCoroutine(studentDetailsList));
    }

    void LeaveScene()
    {
        GameUtil.Instance.ShowLoadingCanvas();

        AccountManager.Instance.ToggleIntranet(false);
    }

    IEnumerator UpdateStudentListSelectionCoroutine(List<CollaborativeClassroomStudentDetails> studentDetailsList)
    {
        // Socket events can arrive before the buttons exist, so this waits frame by frame until
        // the list has loaded.
        while (!isSceneInited)
        {
            yield return null;
        }

        // Every button's login info is cleared first, so students missing from the event end up
        // cleared.
        foreach (var pair in amsIdToStudentNameDict)
        {
            pair.Value.ClearLoginInfo();
        }

        // IDs without a button are logged and skipped. For the rest, the device, version and
        // online fields are copied into the controller's details, and the online flag sets the
        // selected state.
        foreach (CollaborativeClassroomStudentDetails studentDetails in studentDetailsList)
        {
            SelectStudentNameController controller;
            if (amsIdToStudentNameDict.ContainsKey(studentDetails.amsID))
            {
                controller = amsIdToStudentNameDict[studentDetails.amsID];
            }
            else
            {
                Debug.LogError("amsIdToStudentNameDict does not contain key: " + studentDetails.amsID);
                continue;
            }

            CollaborativeClassroomStudentDetails newDetails = controller.GetStudentDetails();

            newDetails.deviceID = studentDetails.deviceID;
            newDetails.appVersion = studentDetails.appVersion;
            newDetails.online = studentDetails.online;

            controller.SetStudentNameBtnSelected(newDetails.online);
        }
    }

    public void SetSelectCoursePanelActive(bool isActive)
    {
        selectCollaborativeClassroomPanelController.SetPanelActive(isActive);
    }

    public bool GetIsAnyStudentClicked()
    {
        return isAnyStudentClick;
    }

    public void SetIsAnyStudentClicked(bool isClick)
    {
        isAnyStudentClick = isClick;
    }

    /// <summary>
    /// Cancel only closes the popup, while Leave calls OnConfirmQuitBtnClick. The message is
    /// localized with the teacher's name. Panel height 550, content width delta -240 and button row
    /// height 120 override the prefab sizes before the popup is shown.
    /// </summary>
    public void OnQuitBtnClick()
    {
        List<Dallatix.UI.AlertPopup.AlertPopupButtonDetails> btnDetails = new List<Dallatix.UI.AlertPopup.AlertPopupButtonDetails>();
        Dallatix.UI.AlertPopup.AlertPopupButtonDetails contBtnDetails = new Dallatix.UI.AlertPopup.AlertPopupButtonDetails("CANCEL", StandardUIEnum.StandardButtonStyle.GeneralWhite_LC, isConfirmSFX: true);
        btnDetails.Add(contBtnDetails);

        Dallatix.UI.AlertPopup.AlertPopupButtonDetails retryBtnDetails = new Dallatix.UI.AlertPopup.AlertPopupButtonDetails("LEAVE", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, isConfirmSFX: true, onButtonClick: OnConfirmQuitBtnClick);
        btnDetails.Add(retryBtnDetails);

        var panel = GameUtil.CreateAlertPopupInstance(Dallatix.UI.AlertPopup.AlertPopupDetails.CreateLocalizedAlertPopupDetails("LEAVE_SOMEONES_CLASSROOM", new string[] { GameDataCtx.selectedCollaborationCourseDetails.teacher }, "", null, btnDetails), "Prefabs/LCGeneralPopupCanvas_Type2");

        RectTransform panelRec = panel.panelBaseTransform.GetComponent<RectTransform>();
        panelRec.sizeDelta = new Vector2(panelRec.sizeDelta.x, 550);

        RectTransform wholeContent = panel.wholeContentObject.transform.parent.GetComponent<RectTransform>();
        wholeContent.sizeDelta = new Vector2( -240, wholeContent.sizeDelta.y);

        RectTransform button = panel.buttonsContainerTransform.GetComponent<RectTransform>();
        button.sizeDelta = new Vector2(button.sizeDelta.x, 120);

        panel.Show();
    }

    public void OnConfirmQuitBtnClick()
    {
        LeaveScene();
    }

    public void OnTryAnotherClassroomBtnClick()
    {
        SetSelectCoursePanelActive(true);
    }
}
