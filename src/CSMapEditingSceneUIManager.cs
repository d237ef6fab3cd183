/*
 * Drives the overlays, panels and localised text of the map editing scene. Most methods just show
 * or hide one object; the verify button fades in through a tracked coroutine, and the intro panel
 * fades out through an animator trigger before it is deactivated. The invalid-setup message is
 * built from two reachability flags into numbered parameters that fill one localised body text.
 * The intro panel picks its sprite, title and description from the object type, with None ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static CreativeSpaceMapCreationManager;

public class CSMapEditingSceneUIManager : MonoBehaviour {
    /// <summary>
    /// Title and description keys exist for the four placeable types; None has no entry and is
    /// turned away in SetAdditionalObjIntroByType before any lookup.
    /// </summary>
    private static readonly Dictionary<Type, string> ADD_OBJ_TYPE_INTRO_TITLE_KEY_DICT = new Dictionary<Type, string>() {
        {Type.StartPoint, "CS_INFO_STARTPOINT_TITLE"},
        {Type.EndPoint, "CS_INFO_ENDPOINT_TITLE"},
        {Type.Crystal, "CS_INFO_CRYSTAL_TITLE"},
        {Type.Obstacle, "CS_INFO_OBSTACLE_TITLE"}
    };

    private static readonly Dictionary<Type, string> ADD_OBJ_TYPE_INTRO_DESC_KEY_DICT = new Dictionary<Type, string>() {
        {Type.StartPoint, "CS_INFO_STARTPOINT_DESC"},
        {Type.EndPoint, "CS_INFO_ENDPOINT_DESC"},
        {Type.Crystal, "CS_INFO_CRYSTAL_DESC"},
        {Type.Obstacle, "CS_INFO_OBSTACLE_DESC"}
    };

    /// <summary>
    /// Indexed by enum value minus one, so its order must follow the Type enum after None.
    /// </summary>
    public List<Sprite> ADD_OBJ_TYPE_INTRO_SPRITE_REFERENCE_LIST = new List<Sprite>(); 

    public GameObject topTextBoxObj;
    public GameObject verifyQuestionBtnObj;
    public GameObject validatingSetupOverlayObj;
    public GameObject relocatingModeGridObj;
    public GameObject missionCreateSuccessOverlayObj;
    public GameObject buildYourMissionOverlayObj;

    [Header("Invalid setup dialogue")]
    public GameObject invalidSetupOverlayObj;
    public Text invalidSetupTitleText;
    public Text invalidSetupDescText;
    public Text invalidSetupConfirmBtnText;

    [Header("Additional object intro panel")]
    public GameObject additionalObjTypeIntroPanelObj;
    public Image additionalObjIntroImg;
    public Text additionalObjTypeTitleText;
    public Text additionalObjTypeDescText;

    [Header("Localisation")]
    public Text topTextBoxTitleText;
    public Text topTextBoxDescText;

    [Space(10)]
    public Text buildYourMissionTitleText;
    public Text buildYourMissionDescText;
    public Text buildYourMissionStartBtnText;

    [Space(10)]
    public Text validatingSetupText;

    [Space(10)]
    public Text createSuccessTitleText;
    public Text createSuccessContentText;

    [Header("UI Animation")]
    public float UIFadeInStep = 0.1f;

    private const float ADDITIONAL_OBJ_TYPE_INTRO_PANEL_FADE_OUT_TIME = 0.333f;

    private Coroutine FadeInCoroutine; // used to prevent coroutines from overlapping

    /// <summary>
    /// Called on every language change, so all fixed labels of the scene are set again in one
    /// batch.
    /// </summary>
    public void OnLangChanged() {
        Dictionary<Text, string> uiTextWordMapping = new Dictionary<Text, string>() {
            { topTextBoxTitleText, "CS_MAP_EDIT_TOP_TEXT_TITLE" },
            { topTextBoxDescText, "CS_MAP_EDIT_TOP_TEXT_DESC" },
            { buildYourMissionTitleText, "CS_BUILD_YOUR_MISSION_TITLE" },
            { buildYourMissionDescText, "CS_BUILD_YOUR_MISSION_DESC" },
            { buildYourMissionStartBtnText, "START" },
            { validatingSetupText, "THUNDERGO_VALIDATING_SETUP" },
            { invalidSetupTitleText, "CS_INVALID_SETUP_TITLE" },
            { invalidSetupConfirmBtnText, "CLOSE" },
            { createSuccessTitleText, "CS_CREATE_SUCCESS_TITLE" },
            { createSuccessContentText, "CS_CREATE_SUCCESS_CONTENT" }
        };

        Singleton<LanguageManager>.Instance.SetWord(uiTextWordMapping);
    }

    public void SetTopTextBoxObjActive(bool isActive) {
        topTextBoxObj.SetActive(isActive);
    }

    public void SetVerifyQuestionBtnObjActive(bool isActive) {
        // A fade still running is stopped in both branches, so hiding the button cannot be undone
        // by an old fade.
        if(FadeInCoroutine != null) StopCoroutine(FadeInCoroutine);

        if(isActive) {
            // The object is activated before the fade starts, because Unity cannot run a coroutine
            // on an inactive GameObject.
            verifyQuestionBtnObj.SetActive(true);
            FadeInCoroutine = StartCoroutine(GameManager.FadeInOutCoroutine(
                0,
                1,
                UIFadeInStep,
                verifyQuestionBtnObj
            ));
        } else {
            verifyQuestionBtnObj.SetActive(false);
        }
    }

    public void SetValidateSetupOverlayActive(bool isActive) {
        validatingSetupOverlayObj.SetActive(isActive);
    }

    public void SetRelocatingModeGridObjActive(bool isActive) {
        relocatingModeGridObj.SetActive(isActive);
    }

    public void SetMissionCreateSuccessOverlayActive(bool isActive) {
        missionCreateSuccessOverlayObj.SetActive(isActive);
    }

    /// <summary>
    /// Builds two parameters for the body text, filled in order. Both flags false: slot 0 is the
    /// crystal message given "1" and ";", and slot 1 the goal message given "2". Only the end point
    /// unreachable: slot 0 is the goal message given "1", and slot 1 stays empty.
    /// </summary>
    public void SetInvalidSetupMessageByErrorExistence(bool isAllCrystalReachable, bool isEndPointReachable) {
        LanguageManager langManager = Singleton<LanguageManager>.Instance;

        // Both slots start empty so an unused one adds nothing to the body text.
        string[] parameters = new string[2] {"", ""};

        if(!isAllCrystalReachable) {
            parameters[0] = langManager.GetWord("CS_INVALID_SETUP_CRYSTAL", new string[] {
                "1", isEndPointReachable ? "" : ";"
            });

            if(!isEndPointReachable) {
                parameters[1] = langManager.GetWord("CS_INVALID_SETUP_GOAL", new string[] {"2"});
            }
        } else if(!isEndPointReachable) {
            parameters[0] = langManager.GetWord("CS_INVALID_SETUP_GOAL", new string[] {"1"});
        }

        // The key and the parameters both go to the same Text in one call, so the body and its
        // filled slots update together.
        langManager.SetWord(
            new Dictionary<Text, string>() { {invalidSetupDescText, "CS_INVALID_SETUP_CONTENT_BODY"}},
            new Dictionary<Text, string[]>() { {invalidSetupDescText, parameters}}
        );
    }

    public void SetInvalidSetupOverlayActive(bool isActive) {
        invalidSetupOverlayObj.SetActive(isActive);
    }

    public void SetAdditionalObjIntroByType(Type objType) {
        if(objType == Type.None) return;

        // The sprite list is indexed by enum value minus 1, so it must be ordered like the Type
        // enum after None, with None skipped above.
        additionalObjIntroImg.sprite = ADD_OBJ_TYPE_INTRO_SPRITE_REFERENCE_LIST[((int) objType) - 1];

        Singleton<LanguageManager>.Instance.SetWord(
            new Dictionary<Text, string>() {
                {additionalObjTypeTitleText, ADD_OBJ_TYPE_INTRO_TITLE_KEY_DICT[objType]},
                {additionalObjTypeDescText, ADD_OBJ_TYPE_INTRO_DESC_KEY_DICT[objType]}
            }
        );
    }

    /// <summary>
    /// Showing is immediate; hiding goes through a coroutine so the fade-out animation can play
    /// first.
    /// </summary>
    public void SetAdditionalObjIntroPanelActive(bool isActive) {
        if(isActive) {
            additionalObjTypeIntroPanelObj.SetActive(true);
        } else {
            StartCoroutine(SetAdditionalObjIntroPanelInactiveCoroutine());
        }
    }

    private IEnumerator SetAdditionalObjIntroPanelInactiveCoroutine() {
        // The panel stays active while the FadeOut trigger plays, then waits 0.333 seconds before
        // it is deactivated.
        additionalObjTypeIntroPanelObj.GetComponent<Animator>().SetTrigger("FadeOut");

        yield return new WaitForSeconds(ADDITIONAL_OBJ_TYPE_INTRO_PANEL_FADE_OUT_TIME);

        additionalObjTypeIntroPanelObj.SetActive(false);
    } 
}
