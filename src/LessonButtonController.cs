/*
 * Drives one lesson entry in the lesson list. Init copies the lesson's name, id and order onto the
 * button. It records the text and background colors present at that moment as the unselected
 * colors, then applies the lock state and picks an icon. A click asks the TextbookCanvasController
 * to show this lesson's chapters. That controller then calls ToggleSelectedColor on every lesson
 * button, so highlighting is applied from outside rather than by the click itself.
 */
using UnityEngine;
using UnityEngine.UI;
public class LessonButtonController : MonoBehaviour
{
    public Button lessonBtn;
    public Text lessonBtnTxt;
    public GameObject lockIcon;
    public GameObject arrowIcon;
    public Image lessonIcon;
    public Color lessonBtnSelectedColor;
    private Color lessonBtnOriginalColor;
    public Color lessonNameSelectedColor;
    private Color lessonNameOriginalColor;
    public Sprite[] lessonIconArry;

    private TextbookCanvasController textbookCanvasController;
    private int lessonId;
    private int lessonOrder;
    private bool isLocked = false;
    public void Init(TextbookDownloadManager.LevelAndChapterListJson.LessonList lessonList, bool isLocked,TextbookCanvasController textbookCanvasController)
    {
        lessonBtnTxt.font = LanguageManager.Instance.GetFont();
        lessonBtnTxt.text = lessonList.name;
        // Captured here because unselecting restores exactly this color, so Init must run before
        // any ToggleSelectedColor call.
        lessonNameOriginalColor = lessonBtnTxt.color;
        lessonId = lessonList.id;
        lessonOrder = lessonList.orderInt;
        this.isLocked = isLocked;
        this.textbookCanvasController = textbookCanvasController;
        // Read from this object's own Image before any selection tint is applied; reading it after
        // a ToggleSelectedColor(true) would store the selected color as the original.
        lessonBtnOriginalColor = gameObject.GetComponent<Image>().color;
        SetIsLock(this.isLocked);
        SetIcon(lessonOrder);

    }
    /// <summary>
    /// A locked button is non-interactable, so OnLessonBtnClick cannot fire for it; the lock and
    /// arrow icons are always shown opposite to each other.
    /// </summary>
    public void SetIsLock(bool isLocked)
    {
        lessonBtn.interactable = !isLocked;
        lockIcon.SetActive(isLocked);
        arrowIcon.SetActive(!isLocked);

    }

    void SetIcon(int lessonOrder)
    {
        // Lesson order is 1-based: order 1 uses lessonIconArry[0]. An order of 0, one past the
        // array, or a null entry leaves the prefab's existing sprite.
        var index = lessonOrder - 1;
        if (lessonIconArry!=null && index >= 0 && index < lessonIconArry.Length && lessonIconArry[index] != null)
        {
            lessonIcon.sprite = lessonIconArry[index];
        }
    }

    public void ToggleSelectedColor(bool isSelect)
    {
        if (isSelect)
        {
            lessonBtnTxt.color = lessonNameSelectedColor;
            // The arrow follows the text color, not the background color.
            arrowIcon.GetComponent<Image>().color = lessonNameSelectedColor;
            gameObject.GetComponent<Image>().color = lessonBtnSelectedColor;
        }
        else
        {
            lessonBtnTxt.color = lessonNameOriginalColor;
            arrowIcon.GetComponent<Image>().color = lessonNameOriginalColor;
            gameObject.GetComponent<Image>().color = lessonBtnOriginalColor;
        }
       

    }
    public int GetLessonId()
    {
        return lessonId;
    }
    public void OnLessonBtnClick()
    {
        textbookCanvasController.ShowDesireScrollRect(lessonId);
        AudioManager.Instance.PlayGeneralConfirmSFX();
    }
}
