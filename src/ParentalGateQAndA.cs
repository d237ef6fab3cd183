/*
 * Builds a multiplication question from two random factors and supplies distinct wrong answers for
 * the buttons. Factors are drawn with System.Random.Next, whose upper bound is exclusive. With the
 * range 1 to 10, each factor is 1 to 9; for example, 3 and 7 give a correct answer of 21.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Dallatix.Core;

public class ParentalGateQAndA
{
    public int multiplier { get; private set; }
    public int multiplicand { get; private set; }
    public int correctAnswer { get; private set; }

    /// <summary>
    /// Cache of wrong answers. It only grows, so repeated calls return the same leading values.
    /// </summary>
    private List<int> wrongAnswerList = new List<int>();

    private int questionRangeFrom;
    private int questionRangeTo;
    private System.Random rand;

    private ParentalGateQAndA()
    {
    }

    public static ParentalGateQAndA GenerateQAndA(int questionRangeFrom, int questionRangeTo)
    {
        // An empty or inverted range yields null instead of a question.
        if (questionRangeFrom >= questionRangeTo)
        {
            Debug.LogError("questionRangeTo must be greater than questionRangeFrom. Please check.");
            return null;
        }

        ParentalGateQAndA instance = new ParentalGateQAndA();
        instance.questionRangeFrom = questionRangeFrom;
        instance.questionRangeTo = questionRangeTo;
        // The seed is the current millisecond, so it falls between 0 and 999.
        instance.rand = new System.Random(System.DateTime.Now.Millisecond);

        instance.multiplier = instance.rand.Next(questionRangeFrom, questionRangeTo);
        instance.multiplicand = instance.rand.Next(questionRangeFrom, questionRangeTo);
        instance.correctAnswer = instance.multiplier * instance.multiplicand;

        return instance;
    }

    public List<int> GetWrongAnswerList(int noOfWrongAns)
    {
        // lazy loading

        int currentListSize = wrongAnswerList.Count;
        // New values are generated only when the cache holds fewer than requested.
        if (currentListSize < noOfWrongAns)
        {
            int difference = noOfWrongAns - currentListSize;
            int divisorMin = questionRangeFrom * questionRangeFrom;
            // Wrong answers span every product the range can give; with 1 to 10 that is 1 through
            // 81. The + 1 below makes 81 itself reachable.
            int divisorMax = (questionRangeTo - 1) * (questionRangeTo - 1);

            int generatedNum = 0;
            while (generatedNum < difference)
            {
                int randNum = rand.Next(divisorMin, divisorMax + 1);
                // Rejects the correct answer and duplicates, so the loop repeats until enough
                // distinct values are found.
                if (randNum != correctAnswer && !wrongAnswerList.Contains(randNum))
                {
                    wrongAnswerList.Add(randNum);
                    generatedNum++;
                }
            }
        }

        // GetRange returns a new list, so callers can add to it without changing the cache.
        return wrongAnswerList.GetRange(0, noOfWrongAns);
    }

}
