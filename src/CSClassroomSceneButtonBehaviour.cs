/*
 * Localizes a classroom-scene button's title and description from its button type. It keeps them
 * in step with the current language by listening to the language-change event for as long as the
 * component lives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CSClassroomSceneButtonBehaviour : MonoBehaviour
{
    public enum ClassroomScnBtnType { Lesson, Collaboration, CreativeSpace, Assignment }

    public ClassroomScnBtnType btnType;

    [Header("Localisation")]
    public Text titleText;
    public Text descText;

    /// <summary>
    /// Every enum value has an entry here and in the description table, so the lookups in
    /// OnLangChanged cannot miss for any assigned btnType.
    /// </summary>
    private static readonly Dictionary<ClassroomScnBtnType, string> CLASSROOM_BTN_TYPE_TITLE_KEY_DICT =
        new Dictionary<ClassroomScnBtnType, string>
    {
        { ClassroomScnBtnType.Lesson, "CS_CLASSROOM_BTN_TITLE_LESSON" },
        { ClassroomScnBtnType.Collaboration, "CS_CLASSROOM_BTN_TITLE_COLLAB" },
        { ClassroomScnBtnType.CreativeSpace, "CS_CLASSROOM_BTN_TITLE_CS" },
        { ClassroomScnBtnType.Assignment, "CS_CLASSROOM_BTN_TITLE_ASSIGNMENT" }
    };

    private static readonly Dictionary<ClassroomScnBtnType, string> CLASSROOM_BTN_TYPE_DESC_KEY_DICT =
        new Dictionary<ClassroomScnBtnType, string>
    {
        { ClassroomScnBtnType.Lesson, "CS_CLASSROOM_BTN_DESC_LESSON" },
        { ClassroomScnBtnType.Collaboration, "CS_CLASSROOM_BTN_DESC_COLLAB" },
        { ClassroomScnBtnType.CreativeSpace, "CS_CLASSROOM_BTN_DESC_CS" },
        { ClassroomScnBtnType.Assignment, "CS_CLASSROOM_BTN_DESC_ASSIGNMENT" }
    };

    private void Start()
    {
        // Subscribing and then calling the handler once fills the labels at start and again on
        // each later language change.
        LanguageManager.onLangChangeEvent += OnLangChanged;
        OnLangChanged();
    }

    private void OnDestroy()
    {
        // The event is static, so without this removal it would keep calling into a destroyed
        // button.
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }

    private void OnLangChanged()
    {
        var labelToKeyDict = new Dictionary<Text, string>
        {
            { titleText, CLASSROOM_BTN_TYPE_TITLE_KEY_DICT[btnType] },
            { descText, CLASSROOM_BTN_TYPE_DESC_KEY_DICT[btnType] }
        };
        Singleton<LanguageManager>.Instance.SetWord(labelToKeyDict, null, false);
    }
}
