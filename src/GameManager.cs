/*
 * Static helpers for a Unity app: they choose start and game scenes by game mode, build web and
 * local legal-page URLs, show alert popups for network errors, version updates and camera
 * permission, and open external links behind an optional parental gate with a tracking redirect.
 * The coroutines fade UI alpha, slide a RectTransform, and run one-second counters that report
 * each value through CounterCountdownEvent. The counters are the only instance members: they run
 * on the singleton's MonoBehaviour, and their handles go in the static CounterTypeCoroutineDict so
 * StopCounterCoroutine can end them by type. The remaining helpers turn a time difference into a
 * localized "N minutes/hours/days" string, check an email input and render QR codes into textures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using BestHTTP;
using BestHTTP.Forms;
using Dallatix.Core;
using Dallatix.UI.AlertPopup;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;
using Debug = UnityEngine.Debug;

public class GameManager : Singleton<GameManager>
{
    public enum CounterType
    {
        ResendEmail
    }

    /// <summary>
    /// The numeric values set the order that TryConvertToLocalizedComparativeDateTimeDisplay uses
    /// in its &lt;= checks, so Minute &lt; Hour &lt; Day must hold if members are added or
    /// renumbered.
    /// </summary>
    public enum DateTimeDisplayUnit
    {
        Minute = 1,
        Hour = 2,
        Day = 3
    }


    /// <summary>
    /// Raised by CounterCoroutine with the counter type and the current value once per second, then
    /// once more with a value one past the end.
    /// </summary>
    public static Action<CounterType, int> CounterCountdownEvent;

    /// <summary>
    /// Pre-filled with every CounterType, because the Start and Stop methods use the indexer, and
    /// it throws for a missing key; an entry is null when no counter has been started or after
    /// StopCounterCoroutine.
    /// </summary>
    public static Dictionary<CounterType, Coroutine> CounterTypeCoroutineDict = new Dictionary<CounterType, Coroutine>
    {
        {CounterType.ResendEmail,  null}
    };


    public static SceneMapping.Scene GetFirstScene()
    {
        // JumpStart and any unlisted mode fall to the default, which opens VerifyAppData just as
        // LearningCenter does.
        switch (GameConfig.GameMode)
        {
            case GameConfigEnum.GameMode.LearningCenter:
                return SceneMapping.Scene.VerifyAppData;
            case GameConfigEnum.GameMode.MERS:
                return SceneMapping.Scene.Login;
            case GameConfigEnum.GameMode.Classroom:
                return SceneMapping.Scene.Classroom;
            default:
                return SceneMapping.Scene.VerifyAppData;
        }
    }

    public static bool GetIsExplicitInitLevelDetails()
    {
        // Returns false only while the GameConfig scene is current; every other scene gets true.
        if (GameUtil.GetCurrentSceneMappingScene() == SceneMapping.Scene.GameConfig) return false;

        return true;
    }

    public static string GetBundleIdByCurrentGameMode()
    {
        var bundleId = "";

        // Debug builds map the game mode to fixed ids; a mode not listed here (for example
        // Classroom) leaves the empty string. Release builds always use the real
        // Application.identifier.
        if (Debug.isDebugBuild)
            switch (GameConfig.GameMode)
            {
                case GameConfigEnum.GameMode.JumpStart:
                    bundleId = "com.LanvaNo.SoDCodingGalaxy";
                    break;
                case GameConfigEnum.GameMode.LearningCenter:
                    bundleId = "com.valvomex.coding";
                    break;
                case GameConfigEnum.GameMode.MERS:
                    bundleId = "com.valvomex.coding.mers";
                    break;
            }
        else
            bundleId = Application.identifier;

        return bundleId;
    }

    public static string GetOSAndVersionString()
    {
        // With Application.version "1.2.3" this returns "OtherOS_1.2.3".
        return "OtherOS" + "_" + Application.version;
    }

    public static AlertPopupViewControllerBase PopupGeneralNetworkErrorPanel(bool canClose, bool canRetry, Action retryAction = null)
    {
        return PopupGeneralNetworkErrorPanel(canClose, canRetry, "", null, retryAction);
    }

    public static AlertPopupViewControllerBase PopupGeneralNetworkErrorPanel(bool canClose, bool canRetry, string contentStrKey, Action closeAction = null, Action retryAction = null)
    {
        // A null or empty key falls back to the generic server-connection message, which is how
        // the shorter overload gets the default text.
        string contentKey = string.IsNullOrEmpty(contentStrKey) ? "SERVER_CONNECTION_FAILED" : contentStrKey;
        var buttonDetailsList = new List<AlertPopupButtonDetails>();

        // With neither flag set, a Close button is still added, so the popup always has at least
        // one button to dismiss it.
        if (!canClose && !canRetry)
        {
            var c_button = new AlertPopupButtonDetails("CLOSE",
                StandardUIEnum.StandardButtonStyle.GeneralYellow_LC,
                isConfirmSFX: false,
                isHideOnClick: true,
                onButtonClick: closeAction);
            buttonDetailsList.Add(c_button);
        }
        else
        {
            // When both flags are set the buttons are added Close first, then Try Again.
            if (canClose)
            {
                var c_button = new AlertPopupButtonDetails("CLOSE",
                    StandardUIEnum.StandardButtonStyle.GeneralYellow_LC,
                    isConfirmSFX: false,
                    isHideOnClick: true,
                    onButtonClick: closeAction);
                buttonDetailsList.Add(c_button);
            }

            if (canRetry)
            {
                var r_button = new AlertPopupButtonDetails("TRY_AGAIN",
                    StandardUIEnum.StandardButtonStyle.GeneralYellow_LC,
                    true,
                    true,
                    retryAction);
                buttonDetailsList.Add(r_button);
            }
        }

        var alertPopup = GameUtil.CreateAlertPopupInstance(AlertPopupDetails.CreateLocalizedAlertPopupDetails(
            titleKey: null,
            contentKey: contentKey,
            buttonDetailsList: buttonDetailsList));

        alertPopup.Show();

        return alertPopup;
    }

    public static void PopupVersionUpdatePanel(bool isShowSkipButton, Action onUpdateBtnClick = null, Action onSkipBtnClick = null)
    {
        string title = "NEW_VERSION_AVAILABLE";
        string content = "UPDATE_VERSION_TEXT";
        var buttonDetailsList = new List<AlertPopupButtonDetails>();

        // Skip is optional; Update is always added, and it is added after Skip.
        if (isShowSkipButton)
        {
            var skipButton = new AlertPopupButtonDetails("SKIP",
                StandardUIEnum.StandardButtonStyle.GeneralYellow_LC,
                false,
                true,
                onSkipBtnClick);
            buttonDetailsList.Add(skipButton);
        }

        var updateButton = new AlertPopupButtonDetails("UPDATE",
            StandardUIEnum.StandardButtonStyle.GeneralYellow_LC,
            true,
            false,
            onUpdateBtnClick);
        buttonDetailsList.Add(updateButton);

        GameUtil.CreateAlertPopupInstance(AlertPopupDetails.CreateLocalizedAlertPopupDetails(title, content, buttonDetailsList)).Show();
    }

    public static void ShowNoPermissionAlertPopup(Action onConfirmBtnClick, Action onCancelBtnClick)
    {
        // These wrappers let callers pass null for either handler without the button click
        // throwing.
        Action cancelAction = () =>
        {
            if (onCancelBtnClick != null)
            {
                onCancelBtnClick();
            }
        };
        Action confirmAction = () =>
        {
            if (onConfirmBtnClick != null)
            {
                onConfirmBtnClick();
            }
        };
        var title = "NO_CAMERA_PERMISSION_TITLE";
        string[] subtitle = null;
        string content = "PLEASE_ENABLE_CAMERA_SETTINGS";
        var appNameKey = "APP_NAME_LC";
        // Supplies the localized app name as the replacement value for the permission message.
        string[] replacementArr = {
            Singleton<LanguageManager>.Instance.GetWord(appNameKey), 
        };
        var buttonDetailsList = new List<AlertPopupButtonDetails>();

        var cancelButton = new AlertPopupButtonDetails("CANCEL",
            StandardUIEnum.StandardButtonStyle.GeneralWhite_LC,
            isConfirmSFX: false,
            isHideOnClick: true,
            onButtonClick: cancelAction);
        buttonDetailsList.Add(cancelButton);

        var confirmButton = new AlertPopupButtonDetails("CONFIRM",
            StandardUIEnum.StandardButtonStyle.GeneralYellow_LC,
            isConfirmSFX: true,
            isHideOnClick: true,
            onButtonClick: confirmAction);
        buttonDetailsList.Add(confirmButton);

        GameUtil.CreateAlertPopupInstance(AlertPopupDetails.CreateLocalizedAlertPopupDetails(
            title,
            subtitle,
            content,
            replacementArr,
            buttonDetailsList)).Show();
    }

    private static SceneMapping.Scene GetGameScene(GameDataCtx.InGameGameMode inGameGameMode)
    {
        switch (inGameGameMode)
        {
            case GameDataCtx.InGameGameMode.Single:
            {
                // Single mode picks the ARKit scene when the device supports it, otherwise the
                // Vuforia scene.
                if (GameUtil.IsSupportedARKit()) return SceneMapping.Scene.ARGameMode_Single_ARKit;

                return SceneMapping.Scene.ARGameMode_Single_Vuforia;
            }
            case GameDataCtx.InGameGameMode.Collaboration:
                return SceneMapping.Scene.ARGameMode_Collaboration;
            case GameDataCtx.InGameGameMode.ClassroomMultiplayer:
                return SceneMapping.Scene.ARGameMode_Collaboration_Classroom;
            case GameDataCtx.InGameGameMode.CreativeSpace:
                return SceneMapping.Scene.ARGameMode_CreativeSpace;
            case GameDataCtx.InGameGameMode.ClassroomQuestion:
                return SceneMapping.Scene.ARGameMode_Single_InteractiveLesson;
            default:
                // Unmapped modes return Undefined, and LoadGameScene passes that to LoadScene
                // unchanged.
                Debug.LogWarning("In Game Game Mode not yet set game scene name");
                return SceneMapping.Scene.Undefined;
        }
    }

    public static void LoadGameScene(GameDataCtx.InGameGameMode inGameGameMode)
    {
        GameUtil.Instance.LoadScene(GetGameScene(inGameGameMode));
    }

    public static bool CheckIsCurrentSceneGameScene()
    {
        return SceneMapping.CheckIsGameScene(GameUtil.GetCurrentSceneMappingScene());
    }

    public static string ConstructCodingGalaxyWebURL(string urlSuffix, bool isNeedToAddLocale = true)
    {
        // Joins base, optional locale code and suffix with Path.Combine. Path.Combine drops
        // earlier parts when a later one is rooted, so a suffix that starts with a slash would
        // replace the base; suffixes are expected to be relative.
        var finalURL = GameConfig.CodingGalaxyWebBaseURL;

        if (isNeedToAddLocale) finalURL = Path.Combine(finalURL, LanguageManager.GetCurrentLangCodeForWeb());

        if (string.IsNullOrEmpty(urlSuffix)) return finalURL;

        return Path.Combine(finalURL, urlSuffix);
    }

    public static string GetForgetPasswordWebURL()
    {
        // Builds ClassmindURL/<language code>/ followed by the fixed forgot-password path and
        // query, with Path.Combine.
        return Path.Combine(Path.Combine(GameConfig.ClassmindURL, LanguageManager.GetCurrentLangCodeForForgetPassword()), "general/forgot_password?productKey=YOUR_PRODUCT_KEY&platform=mobile");
    }

    // The external URL Call Log URL is "<Web Base URL>/el/<source>/?url_type=link&call_to=<targetURL>&user_id=<user UUID>"
    private static string GetLogAndRedirectExternalURL(string targetUrl, string actionString = "")
    {
        // Without a base URL or a source tag there is nothing to build the redirect with, so the
        // target is returned untracked.
        if (GameConfig.CodingGalaxyWebBaseURL == "" || GameConfig.GetRuntimeSourceTagForExternalURLCallLog() == "")
            return targetUrl;

        // Hands CPStringReplace the source tag, the form-escaped target, the action string and the
        // user UUID, in that order. The escaping stops the target's own '?' and '&' from splitting
        // the redirect's query string.
        return GameUtil.CPStringReplace(Path.Combine(GameConfig.CodingGalaxyWebBaseURL, GameDataConstant.ExternalURLCallLogRedirectFormatSuffix),
        new[]
        {
            GameConfig.GetRuntimeSourceTagForExternalURLCallLog(),
            HTTPUrlEncodedForm.EscapeString(targetUrl),
            string.IsNullOrEmpty(actionString) ? "" : actionString,
            Singleton<AccountManager>.Instance.UuId == "" ? "" : Singleton<AccountManager>.Instance.UuId
        });
    }

    public static bool GetIsSupportInAppBrowser()
    {
        // Always false, so TryOpenURLWithUniWebView never looks for a web view controller and
        // always falls back to OpenURL.
        return false;
    }

    public static void OpenURL(string targetURL, bool isNeedParentalGate, bool isParentalGateShowDimBackground, Action<bool> onFinishedParentalGate, bool needTracking = true, string trackingActionString = "")
    {
        // This callback is used directly when no gate is needed, or passed to the parental gate,
        // which calls it with the result.
        Action<bool> processOpenURLAfterParentalGate = isAllow =>
        {
            if (isAllow)
            {
                var parsedTargetURL = targetURL;
                if (needTracking)
                    parsedTargetURL = GetLogAndRedirectExternalURL(targetURL, trackingActionString);

                GameUtil.OpenURL(parsedTargetURL);
            }

            // The caller's callback runs only when a gate was shown, whether it passed or not;
            // without a gate it is never called.
            if (isNeedParentalGate && onFinishedParentalGate != null) onFinishedParentalGate(isAllow);
        };

        if (isNeedParentalGate)
            GenerateAndShowParentalGate(isParentalGateShowDimBackground, processOpenURLAfterParentalGate);
        else
            processOpenURLAfterParentalGate(true);
    }

    public static UniWebViewController TryOpenURLWithUniWebView(string targetURL,
        bool isNeedParentalGateIfFallback, bool isParentalGateShowDimBackground, Action<bool> onFinishedParentalGate,
        bool needTracking = true, string trackingActionString = "")
    {
        UniWebViewController uniWebViewController = null;

        // The controller is searched for only when in-app browsing is supported; otherwise it
        // stays null.
        if (GetIsSupportInAppBrowser()) uniWebViewController = FindObjectOfType<UniWebViewController>();

        if (uniWebViewController != null)
        {
            ShowURLWithUniWebView(uniWebViewController, targetURL, needTracking, trackingActionString);
        }
        else
        {
            OpenURL(targetURL, isNeedParentalGateIfFallback, isParentalGateShowDimBackground, onFinishedParentalGate,
                needTracking, trackingActionString);
        }

        // A null return tells the caller the link went through OpenURL rather than an in-app web
        // view.
        return uniWebViewController;
    }

    private static void ShowURLWithUniWebView(UniWebViewController uniWebViewController, string targetURL, bool needTracking = true, string trackingActionString = "")
    {
        var parsedTargetURL = targetURL;
        if (needTracking)
            parsedTargetURL = GetLogAndRedirectExternalURL(targetURL, trackingActionString);

        uniWebViewController.ShowWebViewWithURL(parsedTargetURL);
    }

    public static Texture2D GetQRCodeTexture(string text, int width, int height)
    {
        var writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new EncodingOptions
            {
                Height = height,
                Width = width
            }
        };
        // The texture is RGBA32 at the requested size, without mipmaps, to receive the pixels from
        // writer.Write.
        var qrcodeTexture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        var pixels = writer.Write(text);
        qrcodeTexture.SetPixels32(pixels);
        // Point filtering keeps the QR modules' edges hard when the texture is scaled on screen.
        qrcodeTexture.filterMode = FilterMode.Point;
        // Apply uploads the pixels set above; the texture shows nothing new until it is called.
        qrcodeTexture.Apply();
        return qrcodeTexture;
    }

    /// <summary>
    /// Sets every non-excepted Image and Text to startAlpha, then moves alpha by step each frame.
    /// The last Image, or the last Text if there are no Images, decides when the loop stops. With
    /// neither, the loop stops after one frame.
    /// </summary>
    public static IEnumerator FadeInOutCoroutine(float startAlpha, float targetAlpah, float step,
        GameObject fadeObject,
        Action onFinished = null, List<GameObject> exceptionalObjs = null)
    {
        // Equal start and target alpha end the coroutine at once, and onFinished is not called in
        // that case.
        if (startAlpha == targetAlpah) yield break;

        var isFadeIn = startAlpha < targetAlpah;
        var signedStep = isFadeIn ? step : -step;

        var images = new List<Image>();
        foreach (var image in fadeObject.GetComponentsInChildren<Image>())
        {
            // Excluded objects are matched by the GameObject the component sits on, so excluding a
            // parent does not exclude its children.
            if (exceptionalObjs != null && exceptionalObjs.Count > 0 && exceptionalObjs.Contains(image.gameObject)) continue;

            images.Add(image);
        }

        var texts = new List<Text>();
        foreach (var text in fadeObject.GetComponentsInChildren<Text>())
        {
            if (exceptionalObjs != null && exceptionalObjs.Count > 0 && exceptionalObjs.Contains(text.gameObject)) continue;

            texts.Add(text);
        }

        // Every collected element starts at the same alpha and gets the same step each frame, so
        // checking only the last one in the loop is enough to track them all.
        foreach (var image in images)
            image.color = new Color(image.color.r, image.color.g, image.color.b, startAlpha);

        foreach (var text in texts)
            text.color = new Color(text.color.r, text.color.g, text.color.b, startAlpha);

        while (true)
        {
            foreach (var image in images)
                image.color = new Color(image.color.r, image.color.g, image.color.b,
                    image.color.a + signedStep);

            foreach (var text in texts)
                text.color = new Color(text.color.r, text.color.g, text.color.b,
                    text.color.a + signedStep);

            bool isFinshed = false;
            if (images.Count > 0)
            {
                // isFinshed actually holds "still short of target", and the loop leaves when it
                // turns false. Alpha is not clamped: fading 0 to 1 with step 0.25 goes 0.25, 0.5,
                // 0.75, 1.0, then stops after the frame at 1.0.
                isFinshed = isFadeIn ? images[images.Count - 1].color.a < targetAlpah : images[images.Count - 1].color.a > targetAlpah;
            }
            else if (texts.Count > 0)
            {
                isFinshed = isFadeIn ? texts[texts.Count - 1].color.a < targetAlpah : texts[texts.Count - 1].color.a > targetAlpah;
            }

            yield return null;

            if (!isFinshed) break;
        }

        if (onFinished != null) onFinished();
    }

    public static IEnumerator SlideInOutCoroutine(Vector2 startAnchoredPos, Vector2 endAnchoredPos, float step, GameObject slideObject, Action onFinished = null)
    {
        // The step is a distance per frame, converted to a fraction of the whole path for Lerp.
        // For example, a 100-unit path with step 10 moves 0.1 of the way each frame.
        var initialDistance = Vector2.Distance(startAnchoredPos, endAnchoredPos);
        var eachStep = step / initialDistance;

        var objRT = slideObject.GetComponent<RectTransform>();
        float accuStep = 0;

        while (true)
        {
            // Lerp clamps t to 1, so once accuStep reaches 1 the position equals endAnchoredPos
            // exactly and the equality check below ends the loop after that frame.
            objRT.anchoredPosition = Vector2.Lerp(startAnchoredPos, endAnchoredPos, accuStep);
            accuStep += eachStep;

            yield return null;

            if (objRT.anchoredPosition == endAnchoredPos)
                break;
        }


        if (onFinished != null) onFinished();
    }

    public void StartCounterCoroutine(int start, int end, CounterType counterType)
    {
        // Only the newest handle per type is kept; a counter of the same type that is already
        // running is not stopped here and keeps firing events.
        CounterTypeCoroutineDict[counterType] = StartCoroutine(CounterCoroutine(start, end, counterType));
    }

    public void StopCounterCoroutine(CounterType counterType)
    {
        // Clearing the entry after stopping lets a second Stop call for the same type do nothing.
        if (CounterTypeCoroutineDict[counterType] != null)
        {
            StopCoroutine(CounterTypeCoroutineDict[counterType]);
            CounterTypeCoroutineDict[counterType] = null;
        }
    }

    public IEnumerator CounterCoroutine(int start, int end, CounterType counterType)
    {
        // The direction comes from comparing start and end. Each value from start to end inclusive
        // is raised, with a one-second wait after each.
        var isCountDown = start > end;
        var factor = isCountDown ? -1 : 1;

        // When start equals end, isCountDown is false and factor is +1, so only end + 1 is raised,
        // and it is raised at once.
        if (start == end)
        {
            if (CounterCountdownEvent != null)
            {
                CounterCountdownEvent(counterType, end + factor);
            }

            yield break;
        }

        // Counting 3 down to 0 raises 3, 2, 1 and 0 one second apart; after the wait that follows
        // 0, it raises -1.
        var accumulatedStep = start;
        while (isCountDown ? accumulatedStep >= end : accumulatedStep <= end)
        {
            if (CounterCountdownEvent != null)
            {
                CounterCountdownEvent(counterType, accumulatedStep);
            }

            yield return new WaitForSeconds(1);

            accumulatedStep = accumulatedStep + factor;
        }

        // The extra value one past the end is what listeners can use to tell that the count has
        // finished.
        if (CounterCountdownEvent != null)
        {
            CounterCountdownEvent(counterType, end + factor);
        }
    }

    public static bool TryConvertToLocalizedComparativeDateTimeDisplay(out string displayString, long targetTimestamp, bool isForwardCompare,
        DateTime? compareDateTime = null, DateTimeDisplayUnit minDisplayUnit = DateTimeDisplayUnit.Minute, bool isSingularUnitOnly = false, string numberCustomColorCode = null, int maxComparativeDateTimeInDayUnit = -1)
    {
        // Converts the timestamp with GameUtil and hands the DateTime to the overload below.
        var targetDateTime = GameUtil.ConvertTimestampLongToDateTime(targetTimestamp);

        return TryConvertToLocalizedComparativeDateTimeDisplay(out displayString, targetDateTime, isForwardCompare, compareDateTime,
            minDisplayUnit, isSingularUnitOnly, numberCustomColorCode, maxComparativeDateTimeInDayUnit);
    }

    public static bool TryConvertToLocalizedComparativeDateTimeDisplay(out string displayString, DateTime targetDateTime, bool isForwardCompare,
        DateTime? compareDateTime = null, DateTimeDisplayUnit minDisplayUnit = DateTimeDisplayUnit.Minute, bool isSingularUnitOnly = false, string numberCustomColorCode = null, int maxComparativeDateTimeInDayUnit = -1)
    {
        // Defaults to local DateTime.Now when no reference time is given.
        if (!compareDateTime.HasValue)
            compareDateTime = DateTime.Now;

        TimeSpan timeSpan;
        // A forward compare measures time until the target (target minus reference); otherwise it
        // measures time since the target (reference minus target).
        if (isForwardCompare)
        {
            timeSpan = targetDateTime - compareDateTime.Value;
        }
        else
        {
            timeSpan = compareDateTime.Value - targetDateTime;
        }

        return TryConvertToLocalizedComparativeDateTimeDisplay(out displayString, targetDateTime, timeSpan, minDisplayUnit, isSingularUnitOnly, numberCustomColorCode, maxComparativeDateTimeInDayUnit);
    }

    public static bool TryConvertToLocalizedComparativeDateTimeDisplay(out string displayString, DateTime targetDateTime, TimeSpan timeSpanDifference,
        DateTimeDisplayUnit minDisplayUnit = DateTimeDisplayUnit.Minute,
        bool isSingularUnitOnly = false, string numberCustomColorCode = null, int maxComparativeDateTimeInDayUnit = -1)
    {
        DateTimeDisplayUnit? determinedUnit = null;
        var displayValue = -1;

        // Units are tried smallest first, starting at minDisplayUnit; the first whose total fits
        // its limit wins. For example, 90 minutes fails the 60-minute test, gives 1.5 hours, and
        // is floored to 1 hour.
        if (!determinedUnit.HasValue && minDisplayUnit <= DateTimeDisplayUnit.Minute)
        {
            var totalMinutes = timeSpanDifference.TotalMinutes;
            if (totalMinutes < 60)
            {
                displayValue = Convert.ToInt32(Math.Floor(totalMinutes));
                determinedUnit = DateTimeDisplayUnit.Minute;
            }
        }

        if (!determinedUnit.HasValue && minDisplayUnit <= DateTimeDisplayUnit.Hour)
        {
            var totalHours = timeSpanDifference.TotalHours;
            if (totalHours < 24)
            {
                displayValue = Convert.ToInt32(Math.Floor(totalHours));
                determinedUnit = DateTimeDisplayUnit.Hour;
            }
        }

        if (!determinedUnit.HasValue && minDisplayUnit <= DateTimeDisplayUnit.Day)
        {
            // A value of -1 means no limit was given and is replaced by the project default.
            if (maxComparativeDateTimeInDayUnit == -1)
            {
                maxComparativeDateTimeInDayUnit = GameDataConstant.DefaultMaxComparativeDateTimeInDayUnit;
            }

            var totalDays = timeSpanDifference.TotalDays;
            // With a limit of 6, a span of 6.9 days is under 7 and shows 6 days, while 7.2 days
            // falls through to the plain date.
            if (totalDays
                < maxComparativeDateTimeInDayUnit + 1) // +1 because max comparative day should include the last day for lets say "6 days ago"
            {
                displayValue = Convert.ToInt32(Math.Floor(totalDays));
                determinedUnit = DateTimeDisplayUnit.Day;
            }
        }


        // A span too large for every allowed unit gives the localized calendar date, and false
        // tells the caller no relative phrase was made.
        if (!determinedUnit.HasValue)
        {
            displayString = Singleton<LanguageManager>.Instance.GetLocalizedDateString(targetDateTime);
            return false;
        }

        // Spans below one unit, including negative ones such as a past target compared forward,
        // are raised to 1. So 20 seconds shows as 1 minute, and 30 minutes shows as 1 hour when
        // minDisplayUnit is Hour.
        if (displayValue < 1)
            displayValue = 1;

        displayString = Singleton<LanguageManager>.Instance.GetLocalizedDateTimeInUnit(determinedUnit.Value, displayValue, isSingularUnitOnly, numberCustomColorCode);

        return true;
    }

    public bool CheckIfEmailInputValid(InputField inputField)
    {
        if (inputField.text != "") // Also if text is empty, hide the check icon
        {
            // The case-insensitive pattern accepts a quoted or dot-separated local part, then a
            // domain that is either a bracketed IPv4 literal or dot-separated labels.
            return Regex.IsMatch(inputField.text,
            "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))" +
            "(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-0-9a-z]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase);
        }
        else return true;
    }

    public static void GenerateAndShowParentalGate(bool isShowDimBackground, Action<bool> onFinishedChecking = null)
    {
        // Each call loads and instantiates a new gate canvas from Resources.
        var parentalGateGameObject = (GameObject)Instantiate(Resources.Load("Prefabs/ParentalGateCanvas"));
        var parentalGateController = parentalGateGameObject.GetComponent<ParentalGateController>();

        // The callback is subscribed before ShowParentalGate, so the result cannot be raised
        // before anyone is listening.
        if (onFinishedChecking != null) parentalGateController.finishedCheckingEvent += onFinishedChecking;

        parentalGateController.ShowParentalGate(isShowDimBackground);
    }

    public static bool CheckIsTNCPPFileExist(LanguageManager.LangType langType = LanguageManager.LangType.Undefined)
    {
        // Undefined means the root language's file is checked.
        if (langType == LanguageManager.LangType.Undefined)
            langType = GameSetting.GetRootLanguage();

        return File.Exists(GetTNCPPFilePath(langType));
    }

    public static string GetTNCPPURLForDisplay()
    {
        var langType = Singleton<LanguageManager>.Instance.Lang;

        // Falls back to the root language when the current language has no local file. The root
        // file itself is not checked, so the returned URL may point to a missing file.
        if (!CheckIsTNCPPFileExist(langType))
            langType = GameSetting.GetRootLanguage();

        return "file://" + GetTNCPPFilePath(langType);
    }

    private static string GetTNCPPFilePath(LanguageManager.LangType langType)
    {
        // Files are named by the language code with ".html", inside the local folder given by
        // LocalTNCPPFolderPath.
        return Path.Combine(GameDataConstant.LocalTNCPPFolderPath,
             LanguageManager.GetLangCodeForTNCPP(langType) + ".html");
    }

    public static bool GetIsSupportExternalLogin()
    {
        // Constant false.
        return false;
    }

    public static bool GetIsSupportARFeature()
    {
        // Constant false, so GetIsSupportLearningKitFeature also returns false.
        return false;
    }

    public static bool GetIsSupportLearningKitFeature()
    {
        return GetIsSupportARFeature();
    }
}
