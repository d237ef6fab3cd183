/*
 * Shows the parental gate question, fills the answer buttons with one correct and several wrong
 * values, and keeps the instruction and result texts localized. The controller calls ResetQAndA
 * for each question, SetActive to show the panel, and SetAnsweredView after a pick. Localized text
 * comes from LanguageManager, both on show and whenever the language changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Dallatix;
using Dallatix.Core;

public class ParentalGateView : MonoBehaviour
{
    /// <summary>
    /// Maps each answer-state message to its localization key.
    /// </summary>
    private static readonly Dictionary<AnswerDetailsType, string> AnswerDetailsKeyDict = new Dictionary<AnswerDetailsType, string>
    {
        {AnswerDetailsType.Instruction, "PARENTAL_GATE_TAP_ANSWER"},
        {AnswerDetailsType.Correct, "PARENTAL_GATE_CORRECT"},
        {AnswerDetailsType.Wrong, "PARENTAL_GATE_TRY_AGAIN"},
    };

    private List<ParentalGateAnsBtn> ansBtnList = new List<ParentalGateAnsBtn>();
    /// <summary>
    /// Chooses which key OnLangChanged applies to answerDetailsText.
    /// </summary>
    private AnswerDetailsType currentAnswerDetailsType;
    
    public GameObject dimBackground;
    public GameObject parentalGatePanelObject;
    public Text questionText;
    public Transform ansBtnContainer;

    // this part can be extracted into another sub-controller
    // the sole purpose of the sub-controller is to handle localization
    private bool isInitialized;
    /// <summary>
    /// Ensures the language-change handler is subscribed only once and unsubscribed in OnDestroy
    /// only if it was added.
    /// </summary>
    private bool hasAddedLangChangeEvent;

    [Header("Localization")]
    public Text askYourParentsText;
    public Text answerDetailsText;

    public void ResetQAndA(ParentalGateQAndA question)
    {
        // Buttons are collected once, on the first question. GetComponentsInChildren skips
        // inactive objects by default, so only buttons active at that moment are used.
        if (!isInitialized)
        {
            ansBtnList.Clear();
            ansBtnList.AddRange(ansBtnContainer.GetComponentsInChildren<ParentalGateAnsBtn>());

            isInitialized = true;
        }

        questionText.text = ConstructQuestionStr(question);
        AssignAnswers(question);
        // Resets the state so the next language refresh, such as the one SetActive does, shows the
        // instruction key.
        currentAnswerDetailsType = AnswerDetailsType.Instruction;
    }

    public void SetActive(bool isActive, bool isShowDimBackground)
    {
        if (isActive)
        {
            if (!hasAddedLangChangeEvent)
            {
                LanguageManager.onLangChangeEvent += OnLangChanged;
                hasAddedLangChangeEvent = true;
            }

            // Applies the current language right away, because the texts are otherwise set only on
            // a language change or in SetAnsweredView.
            OnLangChanged();
        }

        // The dim background shows only when the gate is active and dimming was requested; hiding
        // the gate always hides it.
        dimBackground.SetActive(isActive && isShowDimBackground);
        parentalGatePanelObject.SetActive(isActive);
    }

    void OnDestroy()
    {
        if (hasAddedLangChangeEvent)
        {
            LanguageManager.onLangChangeEvent -= OnLangChanged;
        }
    }

    private void OnLangChanged()
    {
        Dictionary<Text, string> updateDict = new Dictionary<Text, string>();
        updateDict.Add(askYourParentsText, "PARENTAL_GATE_ASK_PARENTS");
        // The answer-details text follows currentAnswerDetailsType, so after a language change it
        // shows instruction, correct or try-again.
        updateDict.Add(answerDetailsText, AnswerDetailsKeyDict[currentAnswerDetailsType]);

        LanguageManager.Instance.SetWord(updateDict);
    }

    private string ConstructQuestionStr(ParentalGateQAndA question)
    {
        return question.multiplier.ToString() + " x " + question.multiplicand.ToString() + " = ?";
    }

    /// <summary>
    /// With four buttons, three wrong answers are requested, the correct one is appended, and the
    /// four values go through GameUtil.RandomList. The resulting order assigns one value to each
    /// button, so the correct answer's position depends on that call.
    /// </summary>
    private void AssignAnswers(ParentalGateQAndA question)
    {
        int ansCount = ansBtnList.Count;
        List<int> wrongAnsList = question.GetWrongAnswerList(ansCount - 1);
        wrongAnsList.Add(question.correctAnswer);
        wrongAnsList = GameUtil.RandomList(wrongAnsList);

        for (int i = 0; i < ansCount; i++)
        {
            ansBtnList[i].ResetBtn(wrongAnsList[i]);
        }
    }

    public void SetAnsweredView(ParentalGateAnsBtn selectedAnsBtn, bool isCorrect)
    {
        if (isCorrect)
        {
            currentAnswerDetailsType = AnswerDetailsType.Correct;
        } else
        {
            currentAnswerDetailsType = AnswerDetailsType.Wrong;
        }

        selectedAnsBtn.SetAnsweredDisplay(isCorrect);
        // Sets the text at once in the current language; later language changes re-apply it
        // through OnLangChanged.
        answerDetailsText.text = LanguageManager.Instance.GetWord(AnswerDetailsKeyDict[currentAnswerDetailsType]);
    }

    private enum AnswerDetailsType
    {
        Instruction,
        Correct,
        Wrong
    }

}
