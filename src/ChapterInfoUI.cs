/*
 * Fills a chapter card with a localized chapter title, the chapter name, numbered book buttons and
 * a background chosen by lesson id.
 */
using Dallatix;
using UnityEngine;
using UnityEngine.UI;

public class ChapterInfoUI : MonoBehaviour
{
    [SerializeField] public Text chapterTxt;
    [SerializeField] public Text chapterDescTxt;
    [SerializeField] public Button[] bookBtns;
    [SerializeField] public Text[] bookBtnTxts;
    [SerializeField] public Sprite[] backGroundSprites;


    public void InitInfo(int lessonId, TextbookDownloadManager.LevelAndChapterListJson.Chapter chapterDetails)
    {
        chapterTxt.font = Singleton<LanguageManager>.Instance.GetFont();
        chapterTxt.text = Singleton<LanguageManager>.instance.GetWord("CHAPTER", new string[] { chapterDetails.orderInt.ToString() }, false);

        chapterDescTxt.font = Singleton<LanguageManager>.Instance.GetFont();
        chapterDescTxt.text = chapterDetails.name;

        for (int i = 0; i < bookBtnTxts.Length; i++)
        {
            bookBtnTxts[i].font = Singleton<LanguageManager>.Instance.GetFont();
            // Books are numbered two per chapter: chapter 3 gives labels 5 and 6 for buttons 0 and
            // 1.
            bookBtnTxts[i].text = (2 * (chapterDetails.orderInt - 1) + i + 1).ToString();

            // A button is clickable only if the chapter has a material at that index; with one
            // material the second button is disabled.
            if (chapterDetails.materials.Count > i)
            {
                bookBtns[i].interactable = true;
            }
            else
            {
                bookBtns[i].interactable = false;
            }
        }
        // The sprite changes only when lessonId indexes a non-null entry; otherwise the current
        // image stays.
        if (backGroundSprites != null && backGroundSprites.Length > lessonId && (backGroundSprites[lessonId] != null))
        {
            GetComponent<Image>().sprite = backGroundSprites[lessonId];
        }
    }

}
