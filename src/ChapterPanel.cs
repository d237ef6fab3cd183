/*
 * Builds one chapter card in the stage-selection list from a stage's details. It reads the stage's
 * unlock state and stars for the selected program type, spawns one mission panel per question, and
 * records whether every question is completed and perfectly completed. SetChapterDetails must run
 * first, because it stores the stage details that the background, language and getter methods
 * read. It also subscribes OnLangChanged to the language-change event once, so titles and messages
 * are re-localised whenever the language switches, and OnDestroy removes that subscription.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LCEnum;


public class ChapterPanel : MonoBehaviour
{
    // whether the stage is unlocked or not
    private bool isUnlock;

    public Text chapterNoText;
    public Text chapterName;
    public Transform missionParent;
    public GameObject missionMask;

    public GameObject getFullVersionMessage;
    public Text getFullVersionMessageText;

    public GameObject subscriptionExpiredMessage;
    public Text subscriptionExpiredMessageText;

    public GameObject collaborationMessage;
    public Text collaborationMessageText;

    public GameObject overallStarStatusObject;
    public GameObject greenBar;
    public Text totalNumberOfStars;

    public GameObject greyOverlay;

    /// <summary>
    /// Null until SetChapterDetails stores it, yet SetBackgroundImageAndStarStatus and
    /// OnLangChanged dereference it.
    /// </summary>
    LCStageDetails stageDetails;
    /// <summary>
    /// Makes sure the language-change handler is added at most once, even if SetChapterDetails is
    /// called again on the same card.
    /// </summary>
    bool isAddedLangChangeEvent;

    public Sprite backgroundPanelSprite_FullVersion;
    public Sprite backgroundPanelSprite_Explorer;

    bool isStageCompleted;
    bool isStagePerfectlyCompleted;

    public void SetChapterDetails(LCStageDetails stageDetails, GameObject missionPanelSinglePrefab, GameObject missionPanelCollabPrefab)
    {
        // Check program valid or not
        bool isProgramValid = false;
        // The flag can only be set inside this branch, when the selected program is not currently
        // valid. Explorer sets it only without a full-version account, LearningKit only with an
        // activated learning kit, and any other type sets it unconditionally.
        if (!AccountManager.Instance.GetIsProgramCurrentlyValid(AccountManager.Instance.LCSelectedProgramType))
        {
            switch (AccountManager.Instance.LCSelectedProgramType)
            {
                case ProgramType.Explorer:
                    {
                        if (!AccountManager.Instance.IsFullVersionAccount)
                        {
                            isProgramValid = true;
                        }
                    }
                    break;

                case ProgramType.LearningKit:
                    {
                        if (AccountManager.Instance.HasActivatedLearningKit)
                        {
                            isProgramValid = true;
                        }
                    }
                    break;
                    
                default:
                    isProgramValid = true;
                    break;
            }
        }

        // Stored before SetBackgroundImageAndStarStatus runs, because that method reads
        // stageDetails.totalStars.
        this.stageDetails = stageDetails;

        LCStageStatus chosenStageStatus = AccountManager.Instance.GetLevelManager_LC().GetStageStatus(stageDetails.id, AccountManager.Instance.LCSelectedProgramType);
        isUnlock = chosenStageStatus.isUnlocked;
        SetBackgroundImageAndStarStatus(chosenStageStatus);
        // These locals start true and the first question that fails clears them. A stage with no
        // questions therefore counts as both completed and perfectly completed.
        bool isStageCompleted = true;
        bool isStagePerfectlyCompleted = true;

        foreach (QuestionInLCStageDetails question in stageDetails.questions)
        {
            GameObject newPanel;

            // mission panel prefab
            GameObject prefabToSpawn = (question.type == "collaborate") ? missionPanelCollabPrefab : missionPanelSinglePrefab;
            if (prefabToSpawn == null)
            {
                Debug.LogError("No mission panel template. Cannot SetChapterDetails.");
                // Returning here skips the remaining questions. The completion fields keep their
                // previous values, and the language subscription and text load are skipped.
                return;
            }

            // Passing false for worldPositionStays lets the mission parent's layout place the
            // panel, and the scale is reset to one afterwards.
            newPanel = Instantiate(prefabToSpawn, missionParent, false);
            newPanel.transform.localScale = Vector3.one;

            // fill details
            SelectQuestionPanelBase panel = newPanel.GetComponent<SelectQuestionPanelBase>();
            panel.SetDetails(question, isUnlock);

            // check completed states
            if (isStageCompleted && !panel.GetIsQuestionCompleted())
            {
                isStageCompleted = false;
            }
            if (isStagePerfectlyCompleted && !panel.GetIsQuestionPerfectlyCompleted())
            {
                isStagePerfectlyCompleted = false;
            }
        }
        // The stage counts as completed only if every panel reported its question as completed.
        // The getters below return these fields.
        this.isStageCompleted = isStageCompleted;
        this.isStagePerfectlyCompleted = isStagePerfectlyCompleted;

        // if there is no mission for this stage, disable the mask and show the collaboration message
        if (stageDetails.questions.Count == 0)
        {
            missionMask.SetActive(false);
            collaborationMessage.SetActive(true);
        }

        // Only Explorer and LearningKit show a message here. Other program types fall through the
        // switch without any message.
        if (isProgramValid)
        {
            switch (AccountManager.Instance.LCSelectedProgramType)
            {
                case ProgramType.Explorer:
                    getFullVersionMessage.SetActive(true);
                    break;

                case ProgramType.LearningKit:
                    subscriptionExpiredMessage.SetActive(true);
                    break;
            }
        }

        if (!isAddedLangChangeEvent)
        {
            LanguageManager.onLangChangeEvent += OnLangChanged;
            isAddedLangChangeEvent = true;
        }

        // load language words
        OnLangChanged();
    }

    public bool GetIsStageCompleted()
    {
        return isStageCompleted;
    }

    public bool GetIsStagePerfectlyCompleted()
    {
        return isStagePerfectlyCompleted;
    }

    // To set the Background Image and Star Status
    private void SetBackgroundImageAndStarStatus(LCStageStatus stageStatus)
    {
        Image imageComponent = gameObject.GetComponent<Image>();
        switch (AccountManager.Instance.LCSelectedProgramType)
        {
            case ProgramType.FullVersion:
            case ProgramType.LearningKit:
                imageComponent.sprite = backgroundPanelSprite_FullVersion;
                overallStarStatusObject.SetActive(true);
                // The bar fill is the fraction of stars collected. For example, 4 of 12 stars
                // gives a fill of 0.333 and the label "4/12".
                float progressValue = (float)stageStatus.collectedStars / (float)stageDetails.totalStars;
                greenBar.GetComponent<Image>().fillAmount = progressValue;
                totalNumberOfStars.text = stageStatus.collectedStars + "/" + stageDetails.totalStars;
                break;
            // Every program type other than FullVersion and LearningKit uses the Explorer
            // background and hides the star progress.
            default:
                imageComponent.sprite = backgroundPanelSprite_Explorer;
                overallStarStatusObject.SetActive(false);
                break;
        }
        // The card is resized to the pixel size of whichever sprite was chosen, since the two
        // backgrounds can differ in size.
        imageComponent.SetNativeSize();
    }

    public void ShowOverlay(bool isShow)
    {
        greyOverlay.SetActive(isShow);
    }

    public LCStageDetails GetStageDetails()
    {
        return stageDetails;
    }

    void OnDestroy()
    {
        // Unsubscribes so that the static event stops calling into a destroyed card.
        if (isAddedLangChangeEvent)
        {
            LanguageManager.onLangChangeEvent -= OnLangChanged;
        }
    }

    void OnLangChanged()
    {
        // Maps each Text to a word key. The second dictionary holds format parameters for the
        // texts that need them.
        Dictionary<Text, string> uiTextWordKeyDict = new Dictionary<Text, string>();
        Dictionary<Text, string[]> uiTextParameterDict = new Dictionary<Text, string[]>();

        if (AccountManager.Instance.LCSelectedProgramType == ProgramType.HourOfCode)
        {
            uiTextWordKeyDict.Add(chapterNoText, "HOC_STAGE_TITLE");
            uiTextWordKeyDict.Add(chapterName, "HOUR_OF_CODE");
        }
        else
        {
            // Explorer titles use the LESSON word and other programs use CHAPTER, with the stage
            // name passed in as the parameter.
            uiTextWordKeyDict.Add(chapterNoText, (AccountManager.Instance.LCSelectedProgramType == ProgramType.Explorer) ? "LESSON" : "CHAPTER");
            uiTextParameterDict.Add(chapterNoText, new string[] { stageDetails.name });
            string langValue = stageDetails.learningObjective.GetCurrentLangValue();
            // If the learning objective has no text in the current language, the card shows the
            // root language's text and switches the font to match, so its glyphs render.
            if (langValue != null)
            {
                chapterName.font = LanguageManager.instance.GetFont();
                chapterName.text = langValue;
            }
            else
            {
                chapterName.font = LanguageManager.Instance.GetFont(GameSetting.GetRootLanguage());
                chapterName.text = stageDetails.learningObjective.GetValue(GameSetting.GetRootLanguage());
            }
        }

        uiTextWordKeyDict.Add(collaborationMessageText, "COLLABORATION_MESSAGE");
        uiTextWordKeyDict.Add(getFullVersionMessageText, "GET_FULL_VERSION_PANEL_TITLE");
        uiTextWordKeyDict.Add(subscriptionExpiredMessageText, "SUBSCRIPTION_EXPIRED_DESCRIPTION");

        // All collected keys are applied in one call. chapterName is set directly above, except
        // for HourOfCode.
        LanguageManager.Instance.SetWord(uiTextWordKeyDict, uiTextParameterDict, false);
    }
}
