/*
 * Fills the collaborative classroom login page's texts. InitUI sets the course name and then
 * applies the current language. The same refresh runs again whenever LanguageManager raises its
 * language-change event, which Start subscribes to and OnDestroy unsubscribes from. The welcome
 * title is localized with the selected course's teacher as its parameter, so
 * GameDataCtx.selectedCollaborationCourseDetails has to be set before InitUI runs or the language
 * changes.
 */
using System.Collections.Generic;
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manage the classroom collaborate student login page UI
/// </summary>
public class CollaborativeClassroomSceneUIManager : MonoBehaviour
{

    public Text welcomeTitleTxt;
    public Text courseNameTxt;
    public Text cantFindNameTxt;
    public Text tryAnotherTxt;
    public Text selectYourNameTxt;


    // Use this for initialization
    void Start()
    {
        LanguageManager.onLangChangeEvent += OnLangChanged;
    }

    private void OnDestroy()
    {
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }

    public void InitUI(string courseName)
    {
        // The course name is shown exactly as given and is not looked up as a translation key;
        // only its font follows the language.
        courseNameTxt.text = courseName;

        OnLangChanged();
    }


    private void OnLangChanged()
    {
        Font currentLanguageFont = Singleton<LanguageManager>.Instance.GetFont();
        courseNameTxt.font = currentLanguageFont;


        // Prepare the text array
        Dictionary<Text, string> textToTranslationKey = new Dictionary<Text, string>()
        {
            { welcomeTitleTxt, "WELCOME_TO_COLLABORATION" },
            { cantFindNameTxt, "CANT_FIND_NAME" },
            { tryAnotherTxt, "TRY_ANOTHER_CLASSROOM" },
            { selectYourNameTxt, "SELECT_YOUR_NAME" },
        };


        // Prepare special text array for with params
        Dictionary<Text, string[]> textsWithParams = new Dictionary<Text, string[]>()
        {
            { welcomeTitleTxt, new string[] { GameDataCtx.selectedCollaborationCourseDetails.teacher } },
        };


        // welcomeTitleTxt appears in both dictionaries: its key picks the message and the teacher
        // name is passed to it as the parameter.
        Singleton<LanguageManager>.Instance.SetWord(textToTranslationKey, textsWithParams);
    }

}
