/*
 * Fills the creative-space question detail panel's labels from a question record.
 * SetPanelBasicInfo gathers the localized labels into labelToKeyDict and labelToParamsDict. Each
 * Show method then passes them to the language manager in one SetWord call, clears them and
 * truncates over-long text. Labels with plain values, such as the completion count, best time and
 * link, are set directly. The two Show methods differ only in the buttons shown: Close and Start
 * for picking a question, or the Quit and Play holder after creating one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreativeSpaceQuestionDetailPanelUIManager : MonoBehaviour
{
    [SerializeField] public RawImage qrCodeRawImg;
    [SerializeField] public Text uniqueIdTxt;
    [SerializeField] public Text createInfoTxt;
    [SerializeField] public Text reachGoalTxt;
    [SerializeField] public Text crystalCountTxt;
    [SerializeField] public Text trapCountTxt;
    [SerializeField] public Text completedTxt;
    [SerializeField] public Text completeCountTxt;
    [SerializeField] public Text bestTimeTxt;
    [SerializeField] public Text bestPlayTxt;
    [SerializeField] public Text playOnDevicesTxt;
    [SerializeField] public Text playLinkUrlTxt;

    [SerializeField] public Button startBtn;
    [SerializeField] public Text startBtnTxt;
    [SerializeField] public Button closeBtn;

    [SerializeField] public GameObject playInfo;
    [SerializeField] public GameObject notPlayInfo;
    [SerializeField] public Text missionNotPlayedTxt;

    [SerializeField] public GameObject afterCreatedBtnsHolder;
    [SerializeField] public Button quitBtn;
    [SerializeField] public Text quitBtnTxt;
    [SerializeField] public Button playBtn;
    [SerializeField] public Text playBtnTxt;

    /// <summary>
    /// Per-call buffers: a label maps to its localization key and, when it has placeholders, to
    /// their values; both are emptied after each SetWord.
    /// </summary>
    private Dictionary<Text, string> labelToKeyDict = new Dictionary<Text, string>();
    private Dictionary<Text, string[]> labelToParamsDict = new Dictionary<Text, string[]>();

    void Start()
    {
        InitText();
    }

    private void AddOrUpdateLabelToKeyDict(Text text, string keyStr, string[] paramStrArr = null)
    {
        if (labelToKeyDict.ContainsKey(text))
        {
            labelToKeyDict[text] = keyStr;
        }
        else
        {
            labelToKeyDict.Add(text, keyStr);
        }

        // Only labels with placeholders get a parameter entry; a null array leaves the parameter
        // buffer untouched.
        if (paramStrArr != null)
        {
            if (labelToParamsDict.ContainsKey(text))
            {
                labelToParamsDict[text] = paramStrArr;
            }
            else
            {
                labelToParamsDict.Add(text, paramStrArr);
            }
        }
    }

    public void ShowSelectToPlayUI(CSQuestionDetails details, Texture2D qrCode, string playLink, string[] createInfos)
    {
        SetQrCodeImage(qrCode);
        SetPanelBasicInfo(details, playLink, createInfos);

        closeBtn.gameObject.SetActive(true);
        afterCreatedBtnsHolder.gameObject.SetActive(false);
        startBtn.gameObject.SetActive(true);

        // SetWord must follow SetPanelBasicInfo, since the labels it queued hold no text until
        // then; clearing afterwards keeps one question's keys from carrying into the next call.
        Singleton<LanguageManager>.Instance.SetWord(labelToKeyDict, labelToParamsDict, false);
        labelToKeyDict.Clear();
        labelToParamsDict.Clear();

        // Truncation runs last so it measures the final localized text.
        TruncateTextController.TruncateText(this.transform);
    }

    public void ShowAfterCreatePlayUI(CSQuestionDetails details, Texture2D qrCode, string playLink)
    {
        SetQrCodeImage(qrCode);
        SetPanelBasicInfo(details, playLink);
        
        closeBtn.gameObject.SetActive(false);
        afterCreatedBtnsHolder.gameObject.SetActive(true);
        startBtn.gameObject.SetActive(false);

        Singleton<LanguageManager>.Instance.SetWord(labelToKeyDict, labelToParamsDict, false);
        labelToKeyDict.Clear();
        labelToParamsDict.Clear();

        TruncateTextController.TruncateText(this.transform);
    }

    private void SetPanelBasicInfo(CSQuestionDetails details, string playLink, string[] createInfos = null)
    {
        AddOrUpdateLabelToKeyDict(uniqueIdTxt, "CS_MISSION_ID", new string[] { details.uniqueId });
        // Without supplied create infos, the label gets the formatted creation time and the
        // creator as its two parameters.
        AddOrUpdateLabelToKeyDict(createInfoTxt, "CS_LATEST_CREATE_INFO", createInfos == null ? new string[] { details.GetCreatedTimeFormatedString(), details.createdBy } : createInfos);

        // Zero or negative counts use the no-crystal key, exactly 1 the singular key, and larger
        // counts the plural key with the number, e.g. 3 gives the plural key with "3"; traps below
        // follow the same rule.
        if (details.crystals <= 0)
        {
            AddOrUpdateLabelToKeyDict(crystalCountTxt, "CS_NO_CRYSTAL");
        }
        else if (details.crystals == 1)
        {
            AddOrUpdateLabelToKeyDict(crystalCountTxt, "CS_COLLECT_CRYSTAL_SINGULAR", new string[] { details.crystals.ToString() });
        }
        else
        {
            AddOrUpdateLabelToKeyDict(crystalCountTxt, "CS_COLLECT_CRYSTAL_PLURAL", new string[] { details.crystals.ToString() });
        }

        if (details.traps <= 0)
        {
            AddOrUpdateLabelToKeyDict(trapCountTxt, "CS_NO_TRAP");
        }
        else if (details.traps == 1)
        {
            AddOrUpdateLabelToKeyDict(trapCountTxt, "CS_AVOID_TRAP_SINGULAR", new string[] { details.traps.ToString() });
        }
        else
        {
            AddOrUpdateLabelToKeyDict(trapCountTxt, "CS_AVOID_TRAP_PLURAL", new string[] { details.traps.ToString() });
        }

        // With no completions the played-info block is hidden and the not-played block shown, and
        // neither the completion count nor the best time is written.
        if (details.compltedCount <= 0)
        {
            playInfo.gameObject.SetActive(false);
            notPlayInfo.gameObject.SetActive(true);
        }
        else
        {
            playInfo.gameObject.SetActive(true);
            notPlayInfo.gameObject.SetActive(false);

            completeCountTxt.text = details.compltedCount.ToString();

            // The best time is either localized through the buffer or formatted and written
            // directly, depending on whether the best-player record is initialized.
            if (!details.bestPlayer.CheckIfInited())
            {
                AddOrUpdateLabelToKeyDict(bestTimeTxt, "CS_NO_BEST_PLAY");
            }
            else
            {
                bestTimeTxt.text = CSQuestionDetails.GetTimeSpendFormatedString(details.bestPlayer.timeSpend);
            }
        }

        playLinkUrlTxt.text = playLink;
    }

    private void InitText()
    {
        // A local dictionary, separate from the per-call buffers, so these fixed captions are
        // localized once and not re-sent by later Show calls.
        Dictionary<Text, string> labelToKeyDict = new Dictionary<Text, string>();

        labelToKeyDict.Add(quitBtnTxt, "QUIT");
        labelToKeyDict.Add(playBtnTxt, "PLAY");
        labelToKeyDict.Add(startBtnTxt, "START");
        labelToKeyDict.Add(reachGoalTxt, "CS_REACH_THE_GOAL");
        labelToKeyDict.Add(bestPlayTxt, "CS_BEST_PLAYED");
        labelToKeyDict.Add(missionNotPlayedTxt, "CS_MISSION_NOT_PLAYED");
        labelToKeyDict.Add(playOnDevicesTxt, "CS_PLAY_ON_DEVICES");

        Singleton<LanguageManager>.Instance.SetWord(labelToKeyDict, null, false);
    }

    private void SetQrCodeImage(Texture2D qrCode)
    {
        qrCodeRawImg.texture = qrCode;
    }
}
