/*
 * Displays one answer choice of the parental gate. It shows a number, switches its sprite to show
 * unselected, correct or wrong, and forwards clicks to the ParentalGateController in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParentalGateAnsBtn : MonoBehaviour
{
    private ParentalGateController controller;
    private int answer;

    public Sprite unselectedSprite = null;
    public Sprite correctSprite = null;
    public Sprite wrongSprite = null;

    public Image btnImage = null;
    public Text answerText = null;

    /// <summary>
    /// The controller is looked up only on the first reset; each reset also clears the answered
    /// look back to the unselected sprite.
    /// </summary>
    public void ResetBtn(int answer)
    {
        if (controller == null)
        {
            controller = FindObjectOfType<ParentalGateController>();
        }

        this.answer = answer;

        answerText.text = answer.ToString();
        SetDisplay(false, false);
    }

    public int GetAnswer()
    {
        return answer;
    }

    /// <summary>
    /// When isSelected is false, isCorrect is ignored and the unselected sprite is always shown.
    /// </summary>
    private void SetDisplay(bool isSelected, bool isCorrect)
    {
        if (!isSelected)
        {
            btnImage.sprite = unselectedSprite;
            return;
        }

        if (isCorrect)
        {
            btnImage.sprite = correctSprite;
            return;
        }

        btnImage.sprite = wrongSprite;
    }

    public void SetAnsweredDisplay(bool isCorrect)
    {
        SetDisplay(true, isCorrect);
    }

    public void OnBtnClick()
    {
        // Clicks before the first ResetBtn, or when no controller was found, do nothing.
        if (controller == null)
        {
            return;
        }

        controller.AnswerBtnClicked(this);
    }

}
