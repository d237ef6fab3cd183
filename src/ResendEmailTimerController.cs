/*
 * Drives a resend-email button with a 60-second cooldown. StartCounting starts a GameManager
 * counter, GameManager.CounterCountdownEvent reports the remaining time, and the button is
 * disabled with the seconds shown while the time is above zero. Language changes reload the font
 * and the localized label from the key given to Init.
 */
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;

public class ResendEmailTimerController : MonoBehaviour
{
    public Text resendEmailText;
    public GameObject resendEmailBtnObject;
    private Button resendEmailBtn;
    private CustomBtnBase resendEmailCustomBtn;

    const int ResendEmailTime = 60;

    string resendEmailStringKey;
    string resendEmailString;
    /// <summary>
    /// -1 means no countdown has been received yet, which shows the button as clickable.
    /// </summary>
    int currentCountdown = -1;

    bool isInitialized = false;

    public void Init(string resendEmailStringKey)
    {
        // The key is replaced on every call, but the component lookup and event subscriptions
        // happen only on the first call.
        this.resendEmailStringKey = resendEmailStringKey;

        if (!isInitialized)
        {
            resendEmailBtn = resendEmailBtnObject.GetComponent<Button>();
            resendEmailCustomBtn = resendEmailBtnObject.GetComponent<CustomBtnBase>();

            LanguageManager.onLangChangeEvent += OnLangChanged;
            GameManager.CounterCountdownEvent += OnCounterCountdown;

            isInitialized = true;
        }

        // Loads the text for the new key at once, using the last known countdown.
        OnLangChanged();
    }

    private void OnDestroy()
    {
        if (isInitialized)
        {
            LanguageManager.onLangChangeEvent -= OnLangChanged;
            GameManager.CounterCountdownEvent -= OnCounterCountdown;
        }
    }

    private void OnLangChanged()
    {
        resendEmailText.font = Singleton<LanguageManager>.Instance.GetFont();
        resendEmailString = Singleton<LanguageManager>.Instance.GetWord(resendEmailStringKey);

        SetResendEmailBtnAndText(currentCountdown);
    }

    private void OnCounterCountdown(GameManager.CounterType counterType, int remainTime)
    {
        // GameManager's countdown event is shared by all counter types, so ticks from other
        // counters are ignored.
        if (counterType == GameManager.CounterType.ResendEmail)
        {
            currentCountdown = remainTime;
            SetResendEmailBtnAndText(remainTime);
        }
    }

    private void SetResendEmailBtnAndText(int countdown)
    {
        // Set if resend email button interactable
        bool isCountingDown = false;
        // Zero and negative values count as not counting down. For example, 37 disables the button
        // and shows "label (37)", while 0 enables it and shows only the label.
        if (countdown > 0)
            isCountingDown = true;

        bool isResendEmailBtnInteractable = !isCountingDown;
        // A CustomBtnBase, when present, takes precedence over setting the Unity Button directly.
        if(resendEmailCustomBtn != null)
            resendEmailCustomBtn.SetIsInteractable(isResendEmailBtnInteractable);
        else
            resendEmailBtn.interactable = isResendEmailBtnInteractable;
        

        // Set UI text
        string countingDownTextAppendix = "";
        if (isCountingDown)
            countingDownTextAppendix = " (" + countdown.ToString() + ")";

        resendEmailText.text = resendEmailString + countingDownTextAppendix;
    }

    public void StartCounting()
    {
        // Requests a ResendEmail counter from GameManager with ResendEmailTime (60) and 0; its
        // tick events feed OnCounterCountdown, but only after Init has subscribed.
        Singleton<GameManager>.Instance.StartCounterCoroutine(ResendEmailTime, 0, GameManager.CounterType.ResendEmail);
    }
}
