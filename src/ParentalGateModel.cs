using UnityEngine;

/// <summary>
/// Keeps the question currently on screen and checks picked answers against it, with factors drawn
/// from 1 to 9.
/// </summary>
public class ParentalGateModel : MonoBehaviour
{
    private const int questionRangeFrom = 1;
    private const int questionRangeTo = 10;

    private ParentalGateQAndA currentQAndA;

    public ParentalGateQAndA GenerateQAndA()
    {
        ParentalGateQAndA ans = ParentalGateQAndA.GenerateQAndA(questionRangeFrom, questionRangeTo);
        currentQAndA = ans;
        return ans;
    }

    public bool CheckIsCorrect(int selectedAns)
    {
        // Before the first GenerateQAndA, every answer counts as wrong.
        if (currentQAndA == null)
        {
            return false;
        }

        return currentQAndA.correctAnswer == selectedAns;
    }

}
