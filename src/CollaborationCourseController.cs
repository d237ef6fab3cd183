/*
 * Shows one collaborative course entry with its title and a localized teacher line. A click joins
 * the course: it logs out of any account session, then switches the app into intranet mode with
 * this course's details. The details type builds the HTTP base and socket URLs from host and port.
 */
using System;
using System.Collections.Generic;
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;

public class CollaborationCourseController : MonoBehaviour
{
    public Text courseTitleTxt;
    public Text teacherNameTxt;

    public Button joinBtn;
    public GameObject dimMask;

    private DateTime updatedTime;
    bool isInitialized;
    CollaborationCourseDetails courseDetials;

    void Start()
    {
        LanguageManager.onLangChangeEvent += OnLangChanged;
        OnLangChanged();
    }

    void OnDestroy()
    {
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }

    public void Init(CollaborationCourseDetails courseDetials)
    {
        // The language refresh is skipped until this has run, because it reads the teacher name
        // from the stored details. Init applies the refresh itself.
        if (!isInitialized)
        {
            isInitialized = true;
        }

        this.courseDetials = courseDetials;

        courseTitleTxt.text = courseDetials.course;
        teacherNameTxt.text = courseDetials.teacher;

        // Reset here and by UpdateDateTime, and returned by GetCreatedTime.
        updatedTime = DateTime.Now;
        OnLangChanged();
    }

    public CollaborationCourseDetails GetCourseDetails()
    {
        return courseDetials;
    }

    public DateTime GetCreatedTime()
    {
        return updatedTime;
    }

    public void UpdateDateTime()
    {
        updatedTime = DateTime.Now;
    }

    public void SetSelectedUIActive(bool isActive)
    {
        // Dims the entry and disables its join button together.
        dimMask.SetActive(isActive);
        joinBtn.interactable = !isActive;
    }

    void OnLangChanged()
    {
        if (!isInitialized)
            return;

        Font commonFont = LanguageManager.Instance.GetFont();
        courseTitleTxt.font = commonFont;
        teacherNameTxt.font = commonFont;

        Dictionary<Text, string> labelToKeyDict = new Dictionary<Text, string> {
            {teacherNameTxt, "TEACHERS_CLASSROOM"}};

        Dictionary<Text, string[]> labelToParamsDict = new Dictionary<Text, string[]> {
            {teacherNameTxt, new string [] {courseDetials.teacher}}};

        LanguageManager.Instance.SetWord(labelToKeyDict, labelToParamsDict);

        // force to update layout
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }

    public void OnJoinBtnClick()
    {
        GameUtil.Instance.ShowLoadingCanvas();

        Action actionAfterLogout = () =>
        {
            AccountManager.Instance.ToggleIntranet(true, courseDetials);
        };

        Action actionAfterClientLogout = () =>
        {
            actionAfterLogout();
        };

        Action<AccountManager.ErrorType> actionAfterServerLogoutFailed = (errorType) =>
        {
            AccountManager.Instance.ForceLogout();
            actionAfterLogout();
        };

        // With a token, intranet mode starts after logout; if the server logout fails, the session
        // is forced out locally first. Without a token, intranet mode starts at once.
        if (AccountManager.Instance.GetHasToken())
        {
            AccountManager.Instance.Logout(actionAfterClientLogout, actionAfterServerLogoutFailed);
        }
        else
        {
            actionAfterLogout();
        }
    }
}

[Serializable]
public class CollaborationCourseDetails
{
    public string ip;
    public int port;
    public string teacher;
    public string course;
    public int noOfPlayers;

    public string baseUrl;
    public string socketUrl;

    public void InitUrl()
    {
        baseUrl = CreateBaseUrl(ip, port);
        socketUrl = baseUrl + "/socket.io/";
    }

    public static string CreateBaseUrl(string ip, int port)
    {
        return "http://" + ip + ":" + port;

    }
}
