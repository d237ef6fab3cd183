/*
 * Serializable record of one question: identifier, difficulty, player count, popup info and order.
 */
using UnityEngine;

[System.Serializable]
public class CRMaterialQuestionDetails
{
    public string uuid;

    public string difficulty;

    public int noOfPlayers;

    public QuestionInStagePopupInfo info;

    public int order;
}
