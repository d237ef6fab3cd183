/*
 * Scores a finished solution with one to three stars against condition strings read from a preset
 * JSON. SetStarCondition must be called first, because it keeps the star_2 and star_3 strings that
 * both CheckResultStarCondition overloads read. A condition string is a set of clauses joined by
 * "&&", such as "no_of_cmds<=10&&loop(n)>=2". EvaluateConditions splits it and parses each
 * clause's key, operator and integer, and IsConditionMet looks up the matching measured value and
 * compares it.
 */
using System.Collections.Generic;
using UnityEngine;

public class LCStarConditionManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awoken instance.
    /// </summary>
    public static LCStarConditionManager instance;

    Transform currentParent;
    string starCondition3String;
    string starCondition2String;

    void Awake()
    {
        instance = this;
    }

    #region JSON keys

    [System.Serializable]
    public class LanguageCodeJSON
    {
        public string en_US;
        public string zh_HK;
        public string zh_CN;
    }

    [System.Serializable]
    public class StarConditionJSON
    {
        public string star_1;
        public string star_2;
        public string star_3;

        public LanguageCodeJSON star_1_display;
        public LanguageCodeJSON star_2_display;
        public LanguageCodeJSON star_3_display;
    }

    [System.Serializable]
    public class LoopConditionJson
    {
        public int loopCount;
        public int loopCommandCount;

        /// <summary>
        /// Only the loop count is set here; loopCommandCount starts at 0 and is filled in by the
        /// caller.
        /// </summary>
        public LoopConditionJson(int loopCount)
        {
            this.loopCount = loopCount;
        }
    }

    [System.Serializable]
    public class IfConditionJson
    {
        public int ifConditionId;
        public int ifCommandCount;

        public IfConditionJson(int _ifConditionId)
        {
            ifConditionId = _ifConditionId;
        }
    }
    #endregion
    /// <summary>
    /// The two-character operators come before their one-character prefixes, so "&lt;=" is not
    /// matched as "&lt;". Each index also equals the matching ConditionOperator value, which
    /// IsConditionMet relies on.
    /// </summary>
    string[] operatorsArray = new[] { "<=", "<", ">=", ">", "=" };

    /// <summary>
    /// The declaration order is the index EvaluateConditions loops over, 0 to 5. loop is 2 and
    /// ifCondition is 3, matching the literals checked there.
    /// </summary>
    public enum ConditionKeys
    {
        no_of_cmds,
        no_of_cst,
        loop,
        ifCondition,
        fcn1,
        fcn2,
    }

    public enum ConditionOperator
    {
        LessThanOrEqual,
        LessThan,
        GreaterThanOrEqual,
        GreaterThan,
        Equal
    }

    public void SetStarCondition(string presetConditionJson)
    {
        print("presetConditionJson :: " + presetConditionJson);
        StarConditionJSON starCondition = new StarConditionJSON();
        // The star_2 and star_3 strings are kept and later evaluated by EvaluateConditions, with
        // star_1 given by default.
        starCondition = JsonUtility.FromJson<StarConditionJSON>(presetConditionJson);
        print("starCondition.3 :: " + starCondition.star_3);
        print("starCondition.2 :: " + starCondition.star_2);
        starCondition3String = starCondition.star_3;
        starCondition2String = starCondition.star_2;
    }

    public int CheckResultStarCondition(int numberOfCommands, int numberOfCrystals, Dictionary<CommandDetails.LoopTypeEnum, LoopConditionJson> loopConditionDict,
            Dictionary<CommandDetails.IfTypeEnum, IfConditionJson> ifConditionDict, int function1Count, int function2Count)
    {
        print("check result star condition");
        // One star is the floor. A missing or empty star_2 condition grants the second star
        // without any check.
        int resultStarCount = 1;
        if (starCondition2String == null || starCondition2String == "")
        {
            resultStarCount = 2;
        }
        else if (EvaluateConditions(starCondition2String, numberOfCommands, numberOfCrystals, loopConditionDict, ifConditionDict, function1Count, function2Count))
        {
            resultStarCount = 2;
        }
        // An empty star_3 condition gives three stars even when star_2 failed. Otherwise the third
        // star needs both star 2 and the star_3 conditions. For example, star_2 "no_of_cmds<=10"
        // and star_3 "no_of_cmds<=6" with 8 commands give 2 stars.
        if (starCondition3String == null || starCondition3String == "")
        {
            resultStarCount = 3;
        }
        else if (resultStarCount == 2 && EvaluateConditions(starCondition3String, numberOfCommands, numberOfCrystals, loopConditionDict, ifConditionDict, function1Count, function2Count))
        {
            resultStarCount = 3;
        }
        print("resultStarCount:: " + resultStarCount);
        return resultStarCount;
    }

    /// <summary>
    /// Works like the other overload, but takes the command, loop, if and function counts from a
    /// single result object.
    /// </summary>
    public int CheckResultStarCondition(CommandManagerDetails.ResultStarConditionJson resultStarConditionJson, int numberOfCrystals)
    {
        print("check result star condition");
        int resultStarCount = 1;
        if (starCondition2String == null || starCondition2String == "")
        {
            resultStarCount = 2;
        }
        else if (EvaluateConditions(starCondition2String, resultStarConditionJson.numberOfCommands, numberOfCrystals,
            resultStarConditionJson.loopConditionDict, resultStarConditionJson.ifConditionDict, resultStarConditionJson.functionOneCount, resultStarConditionJson.functionTwoCount))
        {
            resultStarCount = 2;
        }
        if (starCondition3String == null || starCondition3String == "")
        {
            resultStarCount = 3;
        }
        else if (resultStarCount == 2 && EvaluateConditions(starCondition3String, resultStarConditionJson.numberOfCommands, numberOfCrystals,
            resultStarConditionJson.loopConditionDict, resultStarConditionJson.ifConditionDict, resultStarConditionJson.functionOneCount, resultStarConditionJson.functionTwoCount))
        {
            resultStarCount = 3;
        }
        print("resultStarCount:: " + resultStarCount);
        return resultStarCount;
    }

    bool EvaluateConditions(string conditionJsonToEvaluate, int numberOfCommands, int numberOfCrystals,
        Dictionary<CommandDetails.LoopTypeEnum, LoopConditionJson> loopConditionDict, Dictionary<CommandDetails.IfTypeEnum, IfConditionJson> ifConditionDict,
        int function1Count, int function2Count)
    {
        // Each clause must be met. The result is true only when the count of met clauses equals
        // the number of clauses.
        string[] andsplitString = conditionJsonToEvaluate.Split(new string[] { "&&" }, System.StringSplitOptions.None);
        int currentConditionKey = 0;
        int conditionMetCount = 0;
        int conditionToMeetCount = andsplitString.Length;
        foreach (string currentCondition in andsplitString)
        {
            print("currentCondition :: " + currentCondition);
            // Keys are tried in enum order and the first key the clause contains wins. ifCondition
            // is searched as "if".
            for (int i = 0; i <= 5; i++)
            {
                ConditionKeys currentConditionKeyEnum = (ConditionKeys)i;
                string conditionKeyToSearchFor = currentConditionKeyEnum.ToString();
                if (currentConditionKeyEnum == ConditionKeys.ifCondition)
                {
                    conditionKeyToSearchFor = "if";
                }
                if (currentCondition.Contains(conditionKeyToSearchFor))
                {
                    currentConditionKey = i;
                    int operatorIndex = 0;
                    // Finds the first operator in the array that occurs in the clause. For
                    // "loop(n)>=2", "<=" and "<" are absent, so ">=" is taken at index 2.
                    foreach (string routineOperator in operatorsArray)
                    {
                        if (currentCondition.Contains(routineOperator))
                        {
                            break;
                        }
                        operatorIndex++;
                    }
                    string currentOperator = operatorsArray[operatorIndex];

                    string[] operatorSplitString = currentCondition.Split(new string[] { currentOperator }, System.StringSplitOptions.None);
                    int conditionValue = 0;
                    if (operatorSplitString.Length >= 2)
                    {
                        // The text after the operator must be an integer: "loop(n)>=2" splits into
                        // "loop(n)" and "2", giving 2. With no text after the operator, the value
                        // stays 0.
                        conditionValue = int.Parse(operatorSplitString[1]);
                    }
                    string loopOrIfValue = "";

                    if (currentConditionKey == 3 || currentConditionKey == 2)
                    {
                        string[] loopOrIfSplitString = currentCondition.Split('(');
                        if (loopOrIfSplitString.Length >= 2)
                        {
                            // Only the single character after "(" is kept, so "loop(n)" gives "n"
                            // and "if(3)" gives "3". Multi-digit arguments are cut to their first
                            // digit.
                            loopOrIfValue = loopOrIfSplitString[1].Substring(0, 1); // to remove trailing )
                        }
                    }
                    if (!IsConditionMet(numberOfCommands, numberOfCrystals,loopConditionDict, ifConditionDict, function1Count, function2Count, operatorIndex,
                        currentConditionKeyEnum, conditionValue, loopOrIfValue))
                    {
                        // A failed clause stops the key search without counting, so the whole
                        // string evaluates false.
                        break;
                    }
                    conditionMetCount++;
                    break;
                }
            }

        }
        print("condition to meet:: " + conditionToMeetCount + "    conditionMetCount:: " + conditionMetCount);
        // A clause that contains none of the six keys is never counted either, so it also makes
        // the result false.
        if (conditionToMeetCount == conditionMetCount)
        {
            print("condition is met");
            return true;
        }
        return false;
    }

    bool IsConditionMet(int numberOfCommands, int numberOfCrystals, Dictionary<CommandDetails.LoopTypeEnum, LoopConditionJson> loopConditionDict,
        Dictionary<CommandDetails.IfTypeEnum, IfConditionJson> ifConditionDict, int function1Count, int function2Count, int operationIndex,
        ConditionKeys condition, int conditionValue, string loopOrIfValue)
    {
        bool isConditionMet = false;
        int valueToCompare = 0;
        if (condition == ConditionKeys.no_of_cmds)
        {
            valueToCompare = numberOfCommands;
        }
        else if (condition == ConditionKeys.no_of_cst)
        {
            valueToCompare = numberOfCrystals;
        }
        else if (condition == ConditionKeys.fcn1)
        {
            valueToCompare = function1Count;
        }
        else if (condition == ConditionKeys.fcn2)
        {
            valueToCompare = function2Count;
        }
        else if (condition == ConditionKeys.loop)
        {
            // "n" sums the command counts of every loop, "k" sums those with a loopCount of 999,
            // and a digit sums only the loops whose loopCount equals it.
            int loopCommandCount = 0;
            if (loopOrIfValue.Contains("n"))
            {
                foreach (var loopCondition in loopConditionDict)
                {
                    loopCommandCount += loopCondition.Value.loopCommandCount;
                }
            }
            else if (loopOrIfValue.Contains("k"))
            {
                foreach (var loopCondition in loopConditionDict)
                {
                    if (loopCondition.Value.loopCount == 999)
                    {
                        loopCommandCount += loopCondition.Value.loopCommandCount;
                    }
                }
            }
            else
            {
                foreach (var loopCondition in loopConditionDict)
                {
                    if (loopCondition.Value.loopCount == int.Parse(loopOrIfValue))
                    {
                        loopCommandCount += loopCondition.Value.loopCommandCount;
                    }
                }
            }
            valueToCompare = loopCommandCount;
        }
        else if (condition == ConditionKeys.ifCondition)
        {
            // For if blocks, "n" sums all command counts, while "k" and ids above 4 stop the loop
            // with a count of 0. A digit adds the count of the first entry with that id and then
            // stops.
            int ifCommandCount = 0;
            foreach (var ifCondition in ifConditionDict)
            {
                if (loopOrIfValue.Contains("n"))
                {
                    ifCommandCount += ifCondition.Value.ifCommandCount;
                }
                else if (loopOrIfValue.Contains("k"))
                {
                    print("k does not exist in loop");
                    break;
                }
                else
                {
                    if (int.Parse(loopOrIfValue) > 4)
                    {
                        print("id cannot be greater than 4");
                        break;
                    }
                    else if (ifCondition.Value.ifConditionId == int.Parse(loopOrIfValue))
                    {
                        ifCommandCount += ifCondition.Value.ifCommandCount;
                        break;
                    }
                }
            }
            valueToCompare = ifCommandCount;
        }
        print("condition :: " + condition + "    valuetoCompare:: " +
            valueToCompare + "  operator:: " + operatorsArray[operationIndex] + "     conditionValue :: " + conditionValue);
        // Index 0 is LessThanOrEqual. The remaining branches compare the index against the
        // ConditionOperator values, which follow the same order as operatorsArray.
        if (operationIndex == 0)
        {
            if (valueToCompare <= conditionValue)
            {
                isConditionMet = true;
            }
        }
        else if ((int)ConditionOperator.LessThan == operationIndex)
        {
            if (valueToCompare < conditionValue)
            {
                isConditionMet = true;
            }
        }
        else if ((int)ConditionOperator.GreaterThanOrEqual == operationIndex)
        {
            if (valueToCompare >= conditionValue)
            {
                isConditionMet = true;
            }
        }
        else if ((int)ConditionOperator.GreaterThan == operationIndex)
        {
            if (valueToCompare > conditionValue)
            {
                isConditionMet = true;
            }
        }
        else if ((int)ConditionOperator.Equal == operationIndex)
        {
            if (valueToCompare == conditionValue)
            {
                isConditionMet = true;
            }
        }
        print("is condition met :::" + isConditionMet);
        return isConditionMet;
    }
}
