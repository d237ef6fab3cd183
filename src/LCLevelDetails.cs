/*
 * Serializable data classes for levels, their stages and the questions in each stage, with
 * per-language text held in LocalizationJSONClass. A level looks up a stage by id. A stage looks
 * up a question by id or steps to the next question in list order. Every lookup scans its list
 * linearly and returns the first match or null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LCLevelDetailsCollection
{
    public List<LCLevelDetails> levels;
}

[System.Serializable]
public class LCLevelDetails
{
    public int id;
    public int order;
    public LocalizationJSONClass levelName;
    public List<LCStageDetails> stages;

    public LCStageDetails GetStageDetails(int stageId)
    {
        foreach (var stage in stages)
        {
            if (stage.id == stageId)
            {
                return stage;
            }
        }
        return null;
    }
}

[System.Serializable]
public class LCStageDetails
{
    public int id;
    public string name;
    public int order;
    public LocalizationJSONClass learningObjective;
    public int totalStars;
    public List<QuestionInLCStageDetails> questions;

    public QuestionInLCStageDetails GetQuestionById(int questionId)
    {
        foreach (var question in questions)
        {
            if (questionId == question.id)
            {
                return question;
            }
        }
        return null;
    }

    /// <summary>
    /// Next means the following list entry, not the next order value. Example: with ids [5, 7, 9],
    /// current 7 gives the question with id 9. Current 9 hits the last-question check and gives
    /// null, as does an id not in the list or an empty list.
    /// </summary>
    public QuestionInLCStageDetails GetNextQuestionByCurrentId(int questionId)
    {
        // This early return keeps questions[i + 1] below from reading past the end when the match
        // is the final entry.
        if (GetIsLastQuestion(questionId))
        {
            return null;
        }

		for (int i = 0; i <= questions.Count - 1; i++)
		{
			if (questions[i].id == questionId)
			{
				return questions[i + 1];
			}
        }
        return null;
    }

    /// <summary>
    /// Only the final list entry's id is compared, so an empty list gives false.
    /// </summary>
    public bool GetIsLastQuestion(int questionId)
    {
        bool result = false;
        if (questions.Count > 0)
        {
            if (questions[questions.Count - 1].id == questionId)
            {
                result = true;
            }
        }
        return result;
    }
}

[System.Serializable]
public class QuestionInLCStageDetails
{
    public int id;
    public string type;
    public string order;
    public int qiqg_id = -1;
    public bool showTutorial;
    public string fileName;
    public QuestionInStagePopupInfo info;
}

[System.Serializable]
public class QuestionInStagePopupInfo
{
    public LocalizationJSONClass objective;
    public List<QuestionInStagePopupImageAndText> imagesAndText;
}

[System.Serializable]
public class QuestionInStagePopupImageAndText
{
    public LocalizationJSONClass image;
    public LocalizationJSONClass text;
}

[System.Serializable]
public class LocalizationJSONClass
{
    public string zh_HK;
    public string zh_CN;
    public string en_US;
    public string es_MX;
    public string th_TH;
    public string ko_KR;

    /// <summary>
    /// Language types not listed here fall back to the en_US text.
    /// </summary>
    public string GetValue(LanguageManager.LangType langType)
    {
        switch (langType)
        {
            case LanguageManager.LangType.English:
                return en_US;
            case LanguageManager.LangType.TraditionalChinese:
                return zh_HK;
            case LanguageManager.LangType.SimplifiedChinese:
                return zh_CN;
            case LanguageManager.LangType.Spanish:
                return es_MX;
            case LanguageManager.LangType.Thai:
                return th_TH;
            case LanguageManager.LangType.Korean:
                return ko_KR;
            default:
                return en_US;
        }
    }
    public string GetCurrentLangValue()
    {
        // Reads the language currently set on the LanguageManager singleton.
        return GetValue(LanguageManager.Instance.Lang);
    }
}
