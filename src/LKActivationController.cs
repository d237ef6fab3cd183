/*
 * Runs a learning-kit activation flow. A banner opens a welcome panel, the welcome panel opens a
 * code-entry panel, and typed codes are regrouped with dashes until they reach 19 characters,
 * which enables the activate button. Activate sends the dash-free code to AccountManager; its
 * callbacks close the panels and raise ActivationSuccessEvent on success, or show an invalid-code
 * hint, a support panel or a retryable error popup on failure. Label text is localized at start
 * and on every language change, and every panel's show and hide helper also toggles the one shared
 * background overlay. A separate panel shows how long the kit remains valid.
 */
using Dallatix.Core;
using Dallatix.UI.AlertPopup;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class LKActivationController : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance. It is invoked only after a successful activation,
    /// once the activation panel and the banner have been hidden.
    /// </summary>
    static public Action ActivationSuccessEvent;

    [SerializeField]
    public GameObject dimImageObj;

    [Header("Activation Banner")]
    [SerializeField]
    public GameObject activationBannerObj;

    [Header("Background Overlay")]
    [SerializeField]
    public GameObject backgroundOverlayObj;

    [Header("Welcome Panel")]
    [SerializeField]
    public GameObject welcomePanelObj;
    /// <summary>
    /// The title is reset to this size on each language change and drops to the smaller size only
    /// if the localized text overflows its rect. There is no third, smaller step.
    /// </summary>
    const int DefaultWelcomePanelTitleFontSize = 60;
    const int SmallerWelcomePanelTitleFontSize = 48;

    [Header("Activation Panel")]
    [SerializeField]
    public GameObject activationPanelObj;
    [SerializeField]
    public InputField activationCode;
    [SerializeField]
    public NonInteractableSpriteBtn activateBtnScript;
    [SerializeField]
    public Sprite[] btnSpriteDrawer;
    [SerializeField]
    public GameObject codeInvalidObj;

    [Header("Get Support Panel")]
    [SerializeField]
    public GameObject getSupportPanelObj;

    [Header("Time To Learning Panel")]
    [SerializeField]
    public GameObject timeToLearnPanelObj;

    [Header("Localization")]
    [SerializeField]
    public Text bannerActivateBtnTxt;
    [SerializeField]
    public Text bannerInstructionTxt;

    [Space(5)]
    [SerializeField]
    public Text cgLkTitleTxt;
    [SerializeField]
    public Text oneYearSubscriptionTxt;
    [SerializeField]
    public Text dontHaveBoxsetBtnTxt;
    [SerializeField]
    public Text withPackageTxt;
    [SerializeField]
    public Text selfLearningTxt;
    [SerializeField]
    public Text unpluggedTxt;
    [SerializeField]
    public Text learningAnalyticsTxt;
    [SerializeField]
    public Text welcomeActivateBtnTxt;

    [Space(5)]
    [SerializeField]
    public Text enterCodeTxt;
    [SerializeField]
    public Text codeInvalidTxt;
    [SerializeField]
    public Text canFindCodeTxt;
    [SerializeField]
    public Text enterActivateBtnTxt;

    [Space(5)]
    [SerializeField]
    public Text supportCodeUsedTxt;
    [SerializeField]
    public Text supportGetSupportBtnTxt;

    [Space(5)]
    [SerializeField]
    public Text timeToLearnTitleTxt;
    [SerializeField]
    public Text timeToLearnDescTxt;
    [SerializeField]
    public Text timeToLearnOkBtnTxt;
    [SerializeField]
    public Text bubbleContentTxt;

    private int prevCodeLength = 0;
    /// <summary>
    /// Holds the last formatted code before upper-casing. When the field's change callback reports
    /// exactly this string, formatting is skipped, so the text assignment inside
    /// FormatActivationCode does not keep reformatting its own output.
    /// </summary>
    string previousFinalValue = null;

    void Start()
    {
        // The subscription is followed by a direct call so the current language is applied right
        // away. OnDestroy removes it, because the static event would otherwise keep calling into a
        // destroyed component.
        LanguageManager.onLangChangeEvent += OnLangChange;
        OnLangChange();
    }

    void OnDestroy()
    {
        LanguageManager.onLangChangeEvent -= OnLangChange;
    }

    void OnLangChange()
    {
        // Dictionary keys must be distinct and non-null, so two fields pointing at the same Text,
        // or an unassigned field, make this constructor throw.
        Dictionary<Text, string> textKeyDict = new Dictionary<Text, string>()
        {
            { bannerActivateBtnTxt, "LK_ACTIVATE" },
            { bannerInstructionTxt, "LK_ACTIVATION_INSTRUCTION" },

            { cgLkTitleTxt, "LK_FULL_TITLE" },
            { oneYearSubscriptionTxt, "LK_ONE_YEAR_SUBSCRIPTION" },
            { dontHaveBoxsetBtnTxt, "LK_DONT_HAVE_BOXSET" },
            { withPackageTxt, "LK_WITH_PACKAGE" },
            { selfLearningTxt, "LK_SELF_LEARNING_MISSIONS" },
            { unpluggedTxt, "LK_UNPLUGGED" },
            { learningAnalyticsTxt, "LK_LEARNING_ANALYTICS" },
            { welcomeActivateBtnTxt, "LK_ACTIVATE" },

            { enterCodeTxt, "LK_ENTER_CODE" },
            { codeInvalidTxt, "LK_CODE_INVALID" },
            { canFindCodeTxt, "LK_CAN_FIND_CODE" },
            { enterActivateBtnTxt, "LK_ACTIVATE" },

            { supportCodeUsedTxt, "LK_CODE_USED" },
            { supportGetSupportBtnTxt, "GET_SUPPORT" },
        };

        // Resetting the size before localizing means the overflow test measures at the default
        // size, rather than keeping a smaller size left over from a previous language.
        cgLkTitleTxt.fontSize = DefaultWelcomePanelTitleFontSize;
        Singleton<LanguageManager>.Instance.SetWord(textKeyDict);

        TextGenerator textGenerator = new TextGenerator();
        TextGenerationSettings settings = cgLkTitleTxt.GetGenerationSettings(cgLkTitleTxt.rectTransform.rect.size);
        // The preferred width is divided by the x lossy scale to compare it in the rect's local
        // units. For example, 1200 at scale 2 gives 600, which is more than a 550 width, so the
        // title shrinks to 48.
        if (textGenerator.GetPreferredWidth(cgLkTitleTxt.text, settings) / cgLkTitleTxt.transform.lossyScale.x > cgLkTitleTxt.rectTransform.rect.width)
        {
            cgLkTitleTxt.fontSize = SmallerWelcomePanelTitleFontSize;
        }
    }

    /// <summary>
    /// The banner and its dim backdrop are always toggled together.
    /// </summary>
    public void SetBannerActive(bool isActive)
    {
        activationBannerObj.SetActive(isActive);
        dimImageObj.SetActive(isActive);
    }

    void SetWelcomePanelActive(bool isActive)
    {
        backgroundOverlayObj.SetActive(isActive);
        welcomePanelObj.SetActive(isActive);
    }

    /// <summary>
    /// Clearing the text and disabling the button happen on both show and hide, so every opening
    /// starts empty. The change callback ignores the empty string, which leaves the button
    /// disabled.
    /// </summary>
    void SetActivationPanelActive(bool isActive)
    {
        activationCode.text = "";
        activateBtnScript.SetIsInteractable(false);

        backgroundOverlayObj.SetActive(isActive);
        activationPanelObj.SetActive(isActive);
        codeInvalidObj.SetActive(false);
    }

    void SetSupportPanelActive(bool isActive)
    {
        backgroundOverlayObj.SetActive(isActive);
        getSupportPanelObj.SetActive(isActive);
    }

    public void ShowTimeToLearnPanel()
    {
        DateTime expiryDateTime = Singleton<AccountManager>.Instance.GetLearningKitExpiryDateTime();
        ShowTimeToLearnPanel(expiryDateTime);
    }

    void ShowTimeToLearnPanel(DateTime expiryDateTime)
    {
        string dateTimeKey;
        string dateTimeText;
        // The helper's boolean picks the "left" or the "until" wording, and the out text is
        // substituted into the description in both cases.
        if (GameManager.TryConvertToLocalizedComparativeDateTimeDisplay(out dateTimeText, expiryDateTime, true))
        {
            dateTimeKey = "LK_TIME_TO_LEARN_DESC_LEFT";
        }
        else
        {
            dateTimeKey = "LK_TIME_TO_LEARN_DESC_UNTIL";
        }

        Dictionary<Text, string> textKeyDict = new Dictionary<Text, string>()
        {
            { timeToLearnTitleTxt, "LK_TIME_TO_LEARN" },
            { timeToLearnDescTxt, dateTimeKey },
            { timeToLearnOkBtnTxt, "OK" },
            { bubbleContentTxt, "LK_GUIDE_WITH_BOOKS" },
        };

        // Supplies dateTimeText as the replacement value inside the description's localized
        // string.
        Dictionary<Text, string[]> replaceTextDict = new Dictionary<Text, string[]>()
        {
            { timeToLearnDescTxt, new string[] { dateTimeText } },
        };

        Singleton<LanguageManager>.Instance.SetWord(textKeyDict, replaceTextDict);

        backgroundOverlayObj.SetActive(true);
        timeToLearnPanelObj.SetActive(true);
    }

    void HideTimeToLearnPanel()
    {
        backgroundOverlayObj.SetActive(false);
        timeToLearnPanelObj.SetActive(false);
    }

    /// <summary>
    /// The loading canvas shown here is hidden first in both the success and the error callback.
    /// Every error branch also clears the invalid-code hint before showing its own result.
    /// </summary>
    void Activate(string activationCode)
    {
        Singleton<GameUtil>.Instance.ShowLoadingCanvas();
        codeInvalidObj.SetActive(false);

        Action<JSONNode> activationCallback = delegate (JSONNode serverResponse)
        {
            Singleton<GameUtil>.Instance.HideLoadingCanvas();
            SetActivationPanelActive(false);
            SetBannerActive(false);

            ActivationSuccessEvent?.Invoke();
        };

        Action<AccountManager.ErrorType, string[]> errorCallback = delegate (AccountManager.ErrorType errorType, string[] errorArry)
        {
            Singleton<GameUtil>.Instance.HideLoadingCanvas();
            switch (errorType)
            {
                // The panel stays open with the hint visible, so the user can correct the code.
                case AccountManager.ErrorType.LearningKitActivationCodeInvalid:
                    codeInvalidObj.SetActive(true);
                    break;
                // An already-used code swaps the entry panel for the support panel.
                case AccountManager.ErrorType.LearningKitActivationCodeUsed:
                    SetActivationPanelActive(false);
                    SetSupportPanelActive(true);
                    break;
                case AccountManager.ErrorType.GeneralError:
                    // A custom popup is shown only for an array of at least two entries where at
                    // least one of the first two is non-empty. For example, ["E1", ""] shows "E1
                    // ", while null or a single entry falls through to the generic network error.
                    if (errorArry != null && errorArry.Length >= 2)
                    {
                        if (!String.IsNullOrEmpty(errorArry[0]) || !String.IsNullOrEmpty(errorArry[1]))
                        {
                            Action closeBtnCallback = () => { SetActivationPanelActive(false); };
                            AlertPopupButtonDetails closeBtn = new AlertPopupButtonDetails("CLOSE", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, closeBtnCallback);
                            // Retry re-sends the same captured code, not whatever the field holds
                            // at that time.
                            AlertPopupButtonDetails retryBtn = new AlertPopupButtonDetails("RETRY", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, () => { Activate(activationCode); });
                            AlertPopupDetails alertPopupDetails = new AlertPopupDetails(
                                AlertPopupTextDetails.CreateAlertPopupTextDetails_Localized("ERROR_MESSAGE"),
                                AlertPopupTextDetails.CreateAlertPopupTextDetails_NonLocalized($"{errorArry[0]} {errorArry[1]}"),
                                new List<AlertPopupButtonDetails>() { closeBtn, retryBtn }
                            );
                            GameUtil.CreateAlertPopupInstance(alertPopupDetails, "Prefabs/LCGeneralPopupCanvas_Type2").Show();
                            // This break leaves the switch, so the generic network popup below is
                            // skipped.
                            break;
                        }
                    }

                    GameManager.PopupGeneralNetworkErrorPanel(true, true, () => { Activate(activationCode); });
                    break;
                // For these types only the loading canvas is hidden here, and no popup is shown.
                case AccountManager.ErrorType.None:
                case AccountManager.ErrorType.TokenExpired:
                case AccountManager.ErrorType.OtherDeviceLoggedIn:
                case AccountManager.ErrorType.TokenInvalid:
                    break;
                default:
                    GameManager.PopupGeneralNetworkErrorPanel(true, true, () => { Activate(activationCode); });
                    break;
            }
        };

        // Removes the dashes added by formatting. For example, "ABCD-EFGH-1234-5678" is sent as
        // "ABCDEFGH12345678".
        string strippedActivationCode = Regex.Replace(activationCode, @"[^\d,A-Z,a-z]", string.Empty);
        Singleton<AccountManager>.Instance.ActivateLearningKit(strippedActivationCode, activationCallback, errorCallback);
    }

    public void OnActivationCodeIFValueChange(string inputText)
    {
        if (previousFinalValue != null && previousFinalValue == inputText)
        {
            return;
        }

        // An empty value returns early and leaves the button's state unchanged.
        if (inputText.Length == 0)
        {
            return;
        }

        FormatActivationCode(inputText, activationCode);

        // 19 characters is 16 letters or digits plus three dashes. Formatting does not cap the
        // length, so a 17th character gives 20 characters and disables the button again.
        bool isValidInput = activationCode.text.Length == 19;
        activateBtnScript.SetIsInteractable(isValidInput);
    }

    /// <summary>
    /// Rebuilds the value from letters and digits only, adding a dash whenever the built text
    /// reaches 4, 9 or 14 characters. The caret gains one for each dash added at or before it and
    /// loses one for each dropped character before it.
    /// </summary>
    void FormatActivationCode(string rawInput, InputField inputField)
    {
        string newInput = "";
        int originalCaretIndex = inputField.caretPosition;

        int extraCaretIndex = 0;
        for (int i = 0; i < rawInput.Length; i++)
        {
            if (Regex.IsMatch(rawInput[i].ToString(), @"[a-zA-Z0-9]", RegexOptions.IgnoreCase))
            {
                // For example, raw "ABCDE" with the caret at 5 reaches length 4 before the 'E'.
                // The dash makes the length 5, which is not past the caret, so the result is
                // "ABCD-E" with the caret at 6.
                if (newInput.Length == 4 || newInput.Length == 9 || newInput.Length == 14)
                {
                    newInput += "-";
                    if (newInput.Length <= originalCaretIndex)
                    {
                        extraCaretIndex++;
                    }
                }
                newInput += rawInput[i];
            }
            else if (i < originalCaretIndex)
            {
                extraCaretIndex--;
            }
        }
        // This is stored before ToUpper, so typed lowercase input differs from the field's
        // upper-cased text and passes the guard one more time.
        previousFinalValue = newInput;
        inputField.text = newInput.ToUpper();
        inputField.caretPosition = originalCaretIndex + extraCaretIndex;
    }

    #region Button Callback
    public void OnBannerActivateBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_Activate");

        SetWelcomePanelActive(true);
    }

    /// <summary>
    /// The welcome panel is hidden while the URL is open and reshown when it exits, whatever
    /// isAllow reports.
    /// </summary>
    public void OnWelcomeBoxsetBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_ActivationDetails_GetBoxset");

        SetWelcomePanelActive(false);
        Action<bool> onExitCallback = delegate (bool isAllow)
        {
            SetWelcomePanelActive(true);
        };

        GameManager.OpenURL(GameDataConstant.LCBoxsetPricingURL, true, true, onExitCallback);
    }

    public void OnWelcomeCloseBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_ActivationDetails_CloseDesc");

        SetWelcomePanelActive(false);
    }

    /// <summary>
    /// Opening the activation panel through its helper clears any earlier code and disables the
    /// button.
    /// </summary>
    public void OnWelcomeActivateBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_ActivationDetails_Activate");

        SetWelcomePanelActive(false);
        SetActivationPanelActive(true);
    }

    public void OnActivationCloseBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_ActivationCode_CloseDesc");

        SetActivationPanelActive(false);
    }

    public void OnActivationActivateBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_ActivationCode_Activate");

        // The formatted text still contains dashes here, and Activate strips them before sending.
        Activate(activationCode.text);
    }

    public void OnSupportCloseBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_ActivationCodeUsed_CloseDesc");

        SetSupportPanelActive(false);
    }

    /// <summary>
    /// Opens GameDataConstant.LCBoxsetPricingURL and reshows the support panel on exit, whatever
    /// isAllow reports.
    /// </summary>
    public void OnSupportGetSupportBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_ActivationCodeUsed_GetSupport");

        SetSupportPanelActive(false);
        Action<bool> onExitCallback = delegate (bool isAllow)
        {
            SetSupportPanelActive(true);
        };
        GameManager.OpenURL(GameDataConstant.LCBoxsetPricingURL, true, true, onExitCallback);
    }

    /// <summary>
    /// Only hides the panel and overlay; the banner and the other panels are left as they are.
    /// </summary>
    public void OnTimeToPlayLearnPanelOkBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_GetStarted");

        HideTimeToLearnPanel();
    }
    #endregion
}
