/*
 * Binds one chapter entry to its data and UI, and opens a textbook when one of the chapter's two
 * book buttons is clicked. OpenBook compares the requested uuid with the book held in GameDataCtx.
 * From that it decides whether to show the loading screen, download material details first, or
 * reopen the current book directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapterInfo : MonoBehaviour
{

    private TextbookCanvasController textbookCanvasController;
    public ChapterInfoUI uiManager;

    TextbookDownloadManager.LevelAndChapterListJson.Chapter chapterDetails;

    public void Init(int lessonId, TextbookDownloadManager.LevelAndChapterListJson.Chapter chapterDetails, TextbookCanvasController textbookCanvasController)
    {
        this.chapterDetails = chapterDetails;
        this.textbookCanvasController = textbookCanvasController;

        uiManager.InitInfo(lessonId, chapterDetails);
    }

    public static void OpenBook(string uuid)
    {
        // True when no book is open or a different one is requested; both flags are captured as
        // locals before the callback runs, so later changes to GameDataCtx do not alter them.
        var isOpenNewBook = GameDataCtx.InteractiveLessonReadingBook == null
            || uuid != GameDataCtx.InteractiveLessonReadingBook.uuid;
        var isBackFromGame = GameDataCtx.InteractiveLessonReadingBook != null
            ? GameDataCtx.InteractiveLessonReadingBook.isBackFromGame : false;

        System.Action onDownloadSuccess = () =>
        {
            print("onDownloadSuccess");
            if (isOpenNewBook)
            {
                // A new book record starts on page 1 and is created only after the download
                // succeeds, with its page count taken from the download manager.
                GameDataCtx.InteractiveLessonReadingBook = new ILReadingBook(uuid, "bookName",
                    TextbookDownloadManager.Instance.GetBookMaxPageNum(uuid), 1);
            }
            TextbookCanvasController.Instance.InitAndOpenBook(isBackFromGame, isOpenNewBook);
        };

        if (isOpenNewBook || isBackFromGame || GameDataCtx.isILNeedToCallApi)
        {
            TextbookCanvasController.Instance.loadingScreen.gameObject.SetActive(true);
        }
        if (GameDataCtx.isILNeedToCallApi || isOpenNewBook)
        {
            print("call api: isOpenNew: " + isOpenNewBook + " isILNeedToCallApi: " + GameDataCtx.isILNeedToCallApi);
            TextbookDownloadManager.Instance.GetMaterialDetailJson(uuid, onDownloadSuccess);
        }
        else if (!isOpenNewBook || isBackFromGame)
        {
            // Reaching this branch means isOpenNewBook is false, so its condition holds and an
            // already-open book is reopened without a download.
            print("not api: isOpenNew: " + isOpenNewBook + " isBackFromGame: " + isBackFromGame);
            onDownloadSuccess();
        }

    }


    public void OnLeftBookBtnClick()
    {
        // The left button opens material 0 and the right button material 1.
        if (chapterDetails.materials[0] == null)
        {
            Debug.LogError("Material is empty!");

            return;
        }

        OpenBook(chapterDetails.materials[0].uuid);

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnRightBookBtnClick()
    {
        if (chapterDetails.materials[1] == null)
        {
            Debug.LogError("Material is empty!");

            return;
        }
        OpenBook(chapterDetails.materials[1].uuid);

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
}
