using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using Dallatix.Core;
using Dallatix.UI.AlertPopup;
using UnityEngine.SceneManagement;
using Dallatix.MathPlayground.Classroom.CommanderPanelGame;


public class ResultPanel : MonoBehaviour
{

    public event Action restartQuestionEvent;
    public event Action startNextQuestionEvent;
    public event Action exitGameEvent;

    public GameObject resultPanel;

    public GameObject panelButtons;
    public Button nextLevelButton;
    public Animator playResultPanelAnimator;
    QuestionInLCStageDetails nextLevelQuestionInStageDetail = new QuestionInLCStageDetails();
    
    public Text areaValue;

    public GameObject crystalsAndSteps;
    public Text crystalText;
    public Text stepsCountText;
    public GameObject starParent;
    public GameObject[] stars;

    public GameObject difficulty;
    public GameObject pointerLight;
    public Text slideText;
    public Scrollbar difficultyScrollbar;
    public Animator difficultyColorAnimator;

    public Text[] localizedLabels; // 0 - result title, 1 - area mission completed, 2 - crystal name, 3 - steps/CMD name, 4 - comment on difficulty

    string difficultyTextEasy;
    string difficultyTextNormal;
    string difficultyTextHard;

    int savedDifficultyValue;

    LCStageDetails currentStageDetail;

    bool isLastQuestion_MERS = false;
    int nextQuestionId_MERS;
    int nextQuestionNum_MERS;

    private void Start()
    {
        CheckNextLevelButton();
        InitResultPanel();
        if (localizedLabels.Length > 0)
        {
            LanguageManager.onLangChangeEvent += OnLangChanged;
            OnLangChanged();
        }
    }

    private void OnDestroy()
    {
        if (localizedLabels.Length > 0)
        {
            LanguageManager.onLangChangeEvent -= OnLangChanged;
        }
    }

    void OnLangChanged()
    {
        var font = LanguageManager.Instance.GetFont();

        foreach (Text t in localizedLabels)
        {
            t.font = font;
        }
        areaValue.font = font;

        // Update texts
        localizedLabels[0].text = LanguageManager.Instance.GetWord("RESULT"); // Result
        localizedLabels[1].text = LanguageManager.Instance.GetWord("MISSION_COMPLETED"); // Mission Completed
        localizedLabels[2].text = LanguageManager.Instance.GetWord("CRYSTAL");

        if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomQuestion)
        {
            localizedLabels[3].text = LanguageManager.Instance.GetWord("ARBOARDGAME_COMMANDPANEL_TITLE");
        }
        else
        {
            localizedLabels[3].text = LanguageManager.Instance.GetWord("STEPS");
        }

        localizedLabels[4].text = LanguageManager.Instance.GetWord("COMMENT_ON_DIFFICULTY");

        difficultyTextEasy = LanguageManager.Instance.GetWord("EASY");
        difficultyTextNormal = LanguageManager.Instance.GetWord("NORMAL");
        difficultyTextHard = LanguageManager.Instance.GetWord("HARD");
    }


    public int GetDifficultyValue()
    {
        return savedDifficultyValue;
    }

    public void InitResultPanel()
    {
        if(GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            SetNextQuestionInfo_MERS();
        }

        currentStageDetail = AccountManager.instance.GetLevelManager_LC().GetStageDetails(AccountManager.Instance.ChosenLevelId, AccountManager.Instance.ChosenChapterId);
        CheckNextLevelButton();
        ResetResultPanel();
    }


    void HideResultPanelParent()
    {
        resultPanel.SetActive(false);
    }

    public void ResetResultPanel()
    {
        ResetStarsCount();
        SetDifficulty(0);

        starParent.SetActive(false);
        crystalsAndSteps.SetActive(false);
        difficulty.SetActive(false);
    }

    public void OpenResultPanel()
    {
        MicroBehaviourManager.instance.AddViewResultPanelLog(AccountManager.instance.ChosenLevelId, AccountManager.instance.ChosenLevelName, AccountManager.instance.ChosenChapterId, AccountManager.instance.ChosenChapterName, AccountManager.instance.ChosenStageId, AccountManager.instance.ChosenStageName);

        resultPanel.SetActive(true);
        playResultPanelAnimator.Play("ResultPanel_On", -1, 0);
     
        if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomQuestion)
        {
            StartCoroutine(ContinuePanelAnimationsLesson());
            return;
        }

        StartCoroutine(ContinuePanelAnimations());
    }

    public void SetStageMapDetailPanel(QuestionInLCStageDetails questionInStageDetail)
    {
        nextLevelQuestionInStageDetail = questionInStageDetail;
        Debug.Log("nextLevelQuestionInStageDetail :: " + nextLevelQuestionInStageDetail);
    }

    public void CheckNextLevelButton()
    {

        if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
            nextLevelButton.gameObject.SetActive(false);
            return;
        }

        if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            nextLevelButton.gameObject.SetActive(!isLastQuestion_MERS);
            return;
        }

        if (currentStageDetail == null)
        {
            return;
        }

        if (currentStageDetail.GetIsLastQuestion(AccountManager.instance.ChosenStageId))
        {
            nextLevelButton.gameObject.SetActive(false);
        }
    }


    public void SetAreaValue(string areaValueParam)
    {
        areaValue.text = areaValueParam;
    }


    IEnumerator ContinuePanelAnimationsLesson()
    {
        yield return new WaitForSeconds(0.45f);
        starParent.SetActive(true);
        yield return new WaitForSeconds(1);
        crystalsAndSteps.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        pointerLight.SetActive(true);
    }

    IEnumerator ContinuePanelAnimations()
    {
        yield return new WaitForSeconds(0.45f);
        starParent.SetActive(true);
        yield return new WaitForSeconds(1);
        crystalsAndSteps.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        difficulty.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        pointerLight.SetActive(true);
    }


    public void SetCrystalAndStepsCount(string crystalCount, string stepsCount)
    {
        crystalText.text = crystalCount;
        stepsCountText.text = stepsCount;

    }

    public void SetStarsCount(int numberOfStars)
    {
        for (int i = 0; i < numberOfStars; i++)
        {
            stars[i].SetActive(true);
        }
    }

    public void ResetStarsCount()
    {
        foreach (GameObject star in stars)
        {
            star.SetActive(false);
        }
    }

    public void OnDifficultyScrollValueChanged()
    {
        float currentValue = difficultyScrollbar.value;

        if (currentValue >= 0.834f)
        {
            difficultyColorAnimator.SetInteger("Fill", 3);
            SetSlideText(3);
        }

        else if (currentValue >= 0.5f)
        {
            difficultyColorAnimator.SetInteger("Fill", 2);
            SetSlideText(2);
        }

        else if (currentValue >= 0.18f)
        {
            difficultyColorAnimator.SetInteger("Fill", 1);
            SetSlideText(1);
        }

        else
        {
            difficultyColorAnimator.SetInteger("Fill", 0);
            SetSlideText(0);
        }
    }

    public void SetSlideText(int slideValue)
    {
        MicroBehaviourManager.instance.AddClickResultPanelDifficultyLog(AccountManager.instance.ChosenLevelId, AccountManager.instance.ChosenLevelName, AccountManager.instance.ChosenChapterId, AccountManager.instance.ChosenChapterName, AccountManager.instance.ChosenStageId, AccountManager.instance.ChosenStageName);
        savedDifficultyValue = slideValue;
        slideText.font = LanguageManager.Instance.GetFont();

        if (slideValue == 0)
        {
            slideText.text = "?";
        }
        else if (slideValue == 1)
        {
            slideText.text = difficultyTextEasy;
        }
        else if (slideValue == 2)
        {
            slideText.text = difficultyTextNormal;
        }
        else
        {
            slideText.text = difficultyTextHard;
        }
    }


    public void SetDifficulty(int difficultyValue)
    {

        if (difficultyValue == 0)
        {
            difficultyScrollbar.value = 0f;
        }
        else if (difficultyValue == 1)
        {
            difficultyScrollbar.value = 0.2f;
        }
        else if (difficultyValue == 2)
        {
            difficultyScrollbar.value = 0.6f;
        }
        else
        {
            difficultyScrollbar.value = 0.85f;
        }

        OnDifficultyScrollValueChanged();
    }



    public void ShowPanelButtons(bool isShow)
    {
        panelButtons.SetActive(isShow);
    }

    public void OnClickMainMenuButton()
    {
        if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
            Action exitGameCallback = () =>
            {
                exitGameEvent?.Invoke();
            };

#if !UNITY_EDITOR
            if(GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomMultiplayer)
            {
                LCStageResult.instance.SendClassroomCollabEntireTrialsToServer(exitGameCallback);
                return;
            }
            else if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomQuestion)
            {
                LCStageResult.instance.SendEntireTrialsToServer(false, exitGameCallback);
                return;
            }
#endif
            exitGameCallback.Invoke();
        }
        else
        {
            PLLogManager.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, SceneManager.GetActiveScene().name, "result_main_menu");
            MicroBehaviourManager.instance.AddClickResultPanelMainMenuLog(AccountManager.instance.ChosenLevelId, AccountManager.instance.ChosenLevelName, AccountManager.instance.ChosenChapterId, AccountManager.instance.ChosenChapterName, AccountManager.instance.ChosenStageId, AccountManager.instance.ChosenStageName);

            Action loginCallback = () =>
            {
                exitGameEvent?.Invoke();
            };

            LCStageResult.instance.SendEntireTrialsToServer(false, loginCallback);
        }
        AudioManager.Instance.PlayGeneralConfirmSFX();
    }

    public void OnClickRestartButton()
    {
        PLLogManager.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, SceneManager.GetActiveScene().name, "result_reset");
        MicroBehaviourManager.instance.AddClickResultPanelRestartBtnLog(AccountManager.instance.ChosenLevelId, AccountManager.instance.ChosenLevelName, AccountManager.instance.ChosenChapterId, AccountManager.instance.ChosenChapterName, AccountManager.instance.ChosenStageId, AccountManager.instance.ChosenStageName);

        Action loginCallback = () =>
        {
            HideResultPanelParent();
            restartQuestionEvent?.Invoke();
        };

        if(GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            LCStageResult.instance.SendEntireTrialsToServer(false, loginCallback);
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
#if !UNITY_EDITOR
            if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomMultiplayer)
            {
                LCStageResult.instance.SendClassroomCollabEntireTrialsToServer(loginCallback);
            }
            else if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomQuestion)
            {
                LCStageResult.instance.SendEntireTrialsToServer(false, loginCallback);
            }
            else
            {
                loginCallback.Invoke();
            }
#else
            loginCallback.Invoke();
#endif
        }
        else
        {
            LCStageResult.instance.SendDifficultyToServer(loginCallback);
        }
        AudioManager.Instance.PlayGeneralConfirmSFX();
    }

    public void OnClickNextButton()
    {
        MicroBehaviourManager.instance.AddClickResultPanelNextBtnLog(AccountManager.instance.ChosenLevelId, AccountManager.instance.ChosenLevelName, AccountManager.instance.ChosenChapterId, AccountManager.instance.ChosenChapterName, AccountManager.instance.ChosenStageId, AccountManager.instance.ChosenStageName);
        PLLogManager.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, SceneManager.GetActiveScene().name, "result_next_level");

        Action loginCallback = () =>
        {
            GameDataCtx.showNextLevelPopUp = true;
            
            LCGameSocket.instance.ResetSavedGameJson();
            HideResultPanelParent();
            if (nextLevelQuestionInStageDetail != null && nextLevelQuestionInStageDetail.order != null)
            {
                AccountManager.Instance.ChosenStageId = nextLevelQuestionInStageDetail.id;
                AccountManager.Instance.ChosenStageNum = int.Parse(nextLevelQuestionInStageDetail.order);
                GameDataCtx.isSinglePlayer = true;
                GameDataCtx.isShowTutorial = nextLevelQuestionInStageDetail.showTutorial;
            }

            if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
            {
                startNextQuestionEvent?.Invoke();
            }
            else
            {
                if (!isLastQuestion_MERS)
                {
                    AccountManager.Instance.ChosenStageId = nextQuestionId_MERS;
                    AccountManager.Instance.ChosenStageNum = nextQuestionNum_MERS;
                }

                GameUtil.Instance.LoadScene(SceneMapping.Scene.StageMap);
            }                
        };

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            LCStageResult.instance.SendEntireTrialsToServer(false, loginCallback);
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
            loginCallback.Invoke();
        }
        else
        {
            LCStageResult.instance.SendDifficultyToServer(loginCallback);
        }
        AudioManager.Instance.PlayGeneralConfirmSFX();
    }

    private void SetNextQuestionInfo_MERS()
    {
        var allStageIds = GameDataCtx.stageIds.Split(',');
        var allStageNums = GameDataCtx.stageNums.Split(',');

        int idx = Array.IndexOf(allStageIds, AccountManager.instance.ChosenStageId + "");

        if (allStageIds.Length > idx + 1 && (allStageIds[idx + 1] != ""))
        {
            isLastQuestion_MERS = false;
            nextQuestionId_MERS = int.Parse(allStageIds[idx + 1]);
            nextQuestionNum_MERS = int.Parse(allStageNums[idx + 1]);
        }
        else
        {
            isLastQuestion_MERS = true;
        }
    }

}
