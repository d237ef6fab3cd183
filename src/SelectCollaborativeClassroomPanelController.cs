/*
 * Lists classrooms received over the network as buttons keyed by base URL. UpdateContent consumes
 * GameDataCtx.receivedCollaborationCourseDetailsDict: each key without a button gets one, marked
 * selected when its base URL matches the already chosen course. Every key that has a button is
 * then removed from that shared dictionary, so each entry turns into a button only once.
 * hasNewContent is raised when a button is added and is cleared by the caller through
 * SetHasNewContent.
 */
using Dallatix.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectCollaborativeClassroomPanelController : MonoBehaviour
{

    #region Public Var
    public Text headerTxt;
    public CollaborationCourseController collaborationCoursePrefab;
    public Transform courseParent;
    public GameObject panel;
    #endregion


    #region Private Var
    /// <summary>
    /// Handed out by reference through GetControllerDict, so entries removed elsewhere free their
    /// key for a new button on the next UpdateContent.
    /// </summary>
    private Dictionary<string, CollaborationCourseController> baseUrlToCourseControllerDict = new Dictionary<string, CollaborationCourseController>();
    private bool hasNewContent;
    #endregion


    #region Protected Function
    private void Start()
    {
        LanguageManager.onLangChangeEvent += OnLangChanged;

        OnLangChanged();
    }

    private void OnDestroy()
    {
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }

    private void OnLangChanged()
    {
        // Prepare the text array
        Dictionary<Text, string> textToTranslationKey = new Dictionary<Text, string>()
        {
            { headerTxt, "SELECT_A_CLASSROOM" }
            
        };
        Singleton<LanguageManager>.Instance.SetWord(textToTranslationKey);
    }
    #endregion


    #region Public Function
    public void UpdateContent()
    {
        foreach (KeyValuePair<string, CollaborationCourseDetails> kp in GameDataCtx.receivedCollaborationCourseDetailsDict)
        {
            if (!baseUrlToCourseControllerDict.ContainsKey(kp.Key))
            {
                CollaborationCourseController newCourseBtn = Instantiate<CollaborationCourseController>(collaborationCoursePrefab, courseParent);
                newCourseBtn.Init(kp.Value);
                // No course chosen yet means no button starts selected.
                newCourseBtn.SetSelectedUIActive(GameDataCtx.selectedCollaborationCourseDetails != null && kp.Value.baseUrl == GameDataCtx.selectedCollaborationCourseDetails.baseUrl);
                baseUrlToCourseControllerDict.Add(kp.Key, newCourseBtn);
                hasNewContent = true;
            }

        }

        // Runs over all buttons, not just new ones, so keys that arrived again for an existing
        // button are dropped from the shared dictionary too.
        foreach (KeyValuePair<string, CollaborationCourseController> kp in baseUrlToCourseControllerDict)
        {
            GameDataCtx.receivedCollaborationCourseDetailsDict.Remove(kp.Key);
        }
    }

    /// <summary>
    /// Returns the live dictionary; callers that remove entries must also destroy the matching
    /// button objects.
    /// </summary>
    public Dictionary<string, CollaborationCourseController> GetControllerDict()
    {
        return baseUrlToCourseControllerDict;
    }

    public void SetPanelActive(bool isActive)
    {
        panel.SetActive(isActive);
    }

    public bool GetPanelActive()
    {
        return panel.activeSelf;
    }


    public bool GetHasNewContent()
    {
        return hasNewContent;
    }

    public void SetHasNewContent(bool hasNewContent)
    {
        this.hasNewContent = hasNewContent;
    }


    public void OnCloseBtnClick()
    {
        SetPanelActive(false);
    }
    #endregion
}
