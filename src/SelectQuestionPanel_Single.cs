/*
 * Mission panel for a single-player mission: it shows its order label, up to three earned stars
 * and a lock sprite, and it counts any star as completed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectQuestionPanel_Single : SelectQuestionPanelBase
{
    public Text questionNoText;
    public GameObject[] stars;
    public Image panelImage;
    public Sprite panelLockSprite;
    public Button selectButton;

    protected override bool GetIsCollaborationQuestion() { return false; }

    protected override void SetUI()
    {
        questionNoText.text = questionOrderString;
        questionNoText.gameObject.SetActive(isUnlocked);
        selectButton.interactable = isUnlocked;

        // The star display is capped at three; for example, 5 collected stars light stars 0 to 2.
        // The stars array therefore needs at least three entries once counts reach three or more.
        int starLimit = (noOfStarsCollected > 3) ? 3 : noOfStarsCollected;

        // Locked panels hide the number, disable the button and show no stars, whatever the stored
        // count.
        if (isUnlocked == true)
        {
            for (int i = 0; i < starLimit; i++)
            {
                stars[i].SetActive(true);
            }
        }
        else
        {
            panelImage.sprite = panelLockSprite;
        }
    }

    protected override void Selected(bool isQuestionUnlocked) { }
    protected override bool CheckIsCompleted() { return noOfStarsCollected > 0; }

    /// <summary>
    /// 3 or more stars counts as perfect, which is the requirement for unlocking a chapter.
    /// </summary>
    protected override bool CheckIsPerfectlyCompleted() { return noOfStarsCollected >= 3; }
}
