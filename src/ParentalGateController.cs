/*
 * Runs one parental gate session. ShowParentalGate asks the model for a multiplication question,
 * has the view show it, and then waits for clicks. A correct answer fires finishedCheckingEvent
 * with true and destroys the gate. A wrong answer shows the mark for one second before a new
 * question. The close button ends the session with false.
 */
using UnityEngine;
using System.Collections;
using System;
using Dallatix;

public class ParentalGateController : MonoBehaviour
{
    /// <summary>
    /// Seconds a wrong answer stays marked before the question is replaced.
    /// </summary>
    private const float WrongAnsDisplayTime = 1f;

    public GameObject wholeParentalGateObject;
    public ParentalGateModel model;
    public ParentalGateView view;

    /// <summary>
    /// Fired at most once per session with whether the gate was passed; it is cleared after firing.
    /// </summary>
    public event Action<bool> finishedCheckingEvent;

    public void ShowParentalGate(bool isShowDimBackground)
    {
        PLLogManager.instance.logEvent("Trigger", PLLog.TouchEventType.TouchEventTypeUnknown, "Parental Gate", "trigger_Parental_Gate");
        GenerateNewQuestion();
        view.SetActive(true, isShowDimBackground);
    }

    private void CloseParentalGate(bool isAnsweredCorrectly)
    {
        // Clearing the event after invoking drops every listener, so a second close cannot report
        // again.
        if (finishedCheckingEvent != null)
        {
            finishedCheckingEvent(isAnsweredCorrectly);
            finishedCheckingEvent = null;
        }
            
        // Stops any pending WaitAndGenerateNewQuestion so it cannot run against the gate being
        // destroyed.
        StopAllCoroutines();
        Destroy(wholeParentalGateObject);
    }

    private void GenerateNewQuestion()
    {
        // The model keeps this question as the one CheckIsCorrect compares against.
        ParentalGateQAndA qAndA = model.GenerateQAndA();
        view.ResetQAndA(qAndA);
    }

    public void AnswerBtnClicked(ParentalGateAnsBtn ansBtn)
    {
        bool isCorrect = model.CheckIsCorrect(ansBtn.GetAnswer());
        view.SetAnsweredView(ansBtn, isCorrect);

        string label = isCorrect ? "tap_Correct_Answer" : "tap_Wrong_Answer";
        PLLogManager.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Parental Gate", label);

        if (isCorrect)
        {
            CloseParentalGate(isCorrect);
        }
        else
        {
            // Each wrong click starts its own one-second wait before a new question is generated.
            StartCoroutine(WaitAndGenerateNewQuestion());
        }
    }

    private IEnumerator WaitAndGenerateNewQuestion()
    {
        yield return new WaitForSeconds(WrongAnsDisplayTime);
        GenerateNewQuestion();
    }

    public void OnCloseBtnClick()
    {
        PLLogManager.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Parental Gate", "tap_Cancel_Parental_Gate");
        CloseParentalGate(false);
    }

}
