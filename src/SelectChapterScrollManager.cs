/*
 * Builds the chapter list for one lesson. Init stores the canvas controller and the lesson id,
 * then instantiates one chapterPrefab per chapter under chapterParent and initializes its
 * ChapterInfo with that id. TextbookCanvasController compares GetLessonId with the selected lesson
 * to show or hide this scroll.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SelectChapterScrollManager : MonoBehaviour
{
    public ScrollRect chapterScrollRect;

    public float refreshScrollYPos = 1.005f;
    public float loadNextScrollYPos = 0.001f;

    public GameObject chapterPrefab;

    public Transform chapterParent;
    List<ChapterInfo> chapterInfoList = new List<ChapterInfo>();
    TextbookCanvasController textbookCanvasController;
    int lessonId;
    public void Init(TextbookCanvasController textbookCanvasController, TextbookDownloadManager.LevelAndChapterListJson.LessonList lessonList)
    {
        this.textbookCanvasController = textbookCanvasController;
        // Must be set before GetContent, since each ChapterInfo receives it.
        this.lessonId = lessonList.id;
        GetContent(lessonList.chapters);

    }


    /// <summary>
    /// Appends to the existing list without clearing, so a second call adds more chapter entries.
    /// An empty list creates nothing; a null list throws in the foreach.
    /// </summary>
    public void GetContent(List<TextbookDownloadManager.LevelAndChapterListJson.Chapter> chapterList)
    {
        foreach (var chapter in chapterList)
        {

            GameObject chapterPrefabInstance = Instantiate(chapterPrefab, chapterParent);
            ChapterInfo chapterInfo = chapterPrefabInstance.GetComponent<ChapterInfo>();
            chapterInfo.Init(lessonId,chapter,textbookCanvasController);
            chapterInfoList.Add(chapterInfo);
        }
    }

    public int GetLessonId()
    {
        return lessonId;
    }
}
