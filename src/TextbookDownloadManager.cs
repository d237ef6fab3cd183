/*
 * Parses textbook and classroom-material JSON into serializable classes, keeps the results in
 * lookup tables, and caches page images on local storage. Material detail requests go through
 * AccountManager, and the response is parsed by MaterialDetailsJson and stored in
 * GameDataCtx.ILUuidToMaterialDetailsDict. Page counts and page downloads then read that table by
 * uuid. TryDownLoadAndGetPathBookDetail picks a URL, maps it to a path under persistentDataPath,
 * and downloads only when no file exists there. Each detail store empties the shared table first,
 * so afterwards the table holds just the book stored last.
 */
using Dallatix.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;
using Dallatix.Core;
using SimpleJSON;

public class TextbookDownloadManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null until this component has awoken; if more than one instance
    /// exists, the last to wake replaces the earlier ones.
    /// </summary>
    public static TextbookDownloadManager Instance;
    /// <summary>
    /// File extension to use for each kind of downloadable resource.
    /// </summary>
    public Dictionary<ResourceType, string> resourceTypeExtensionDict = new Dictionary<ResourceType, string>() {
        { ResourceType.Image, ".jpg" },
        { ResourceType.Zip, ".zip" }
    };

    /// <summary>
    /// Subfolder name for each part of a textbook.
    /// </summary>
    public Dictionary<TextbookPart, string> textbookPartFolderPathDict = new Dictionary<TextbookPart, string>() {
        { TextbookPart.Cover, "BookCover" },
        { TextbookPart.Content, "Contents" },
        { TextbookPart.Thumbnail, "Thumbnail" },
        { TextbookPart.Whole, "" },
    };

    /// <summary>
    /// JSON keys shared by all the nested parsers below. The same key, such as name, order or id,
    /// is read from several different response formats.
    /// </summary>
    private const string KEY_LEVEL = "level";
    private const string KEY_NAME = "name";
    private const string KEY_DESCRIPTION = "description";
    private const string KEY_CONTENTS = "contents";
    private const string KEY_TYPE = "type";
    private const string KEY_CONTENT = "content";
    private const string KEY_THUMBNAIL = "thumbnail";
    private const string KEY_ORDER = "order";

    private const string KEY_CONTENTLISTS = "contentLists";
    private const string KEY_IMAGENAME = "imageName";
    private const string KEY_IMAGEURL = "imageUrl";
    private const string KEY_THUMBNAILURL = "thumbnailUrl";

    private const string KEY_MATERIALLISTS = "materialLists";
    private const string KEY_UUID = "uuid";
    private const string KEY_BOOKCOVERIMAGEURL = "bookCoverImageUrl";

    private const string KEY_LESSONLISTS = "lessonLists";
    private const string KEY_ID = "id";
    private const string KEY_REMARK = "remark";
    private const string KEY_ORDERINT = "orderInt";
    private const string KEY_CHAPTERS = "chapters";

    public const string TextbooksFolderName = "Textbooks";
    public const string BookFolderName = "Book";

    /// <summary>
    /// TryDownLoadAndGetPathBookDetail downloads the thumbnailUrl only for Thumbnail. Content and
    /// Image both download the imageUrl.
    /// </summary>
    public enum MaterialDetailPart
    {
        Content = 1,
        Image = 2,
        Thumbnail = 3,
    }

    public enum ResourceType
    {
        Image = 1,
        Zip = 2,
    }

    public enum TextbookPart
    {
        Cover = 0,
        Content = 1,
        Thumbnail = 2,
        Whole = 3,
    }

    /// <summary>
    /// Publishes this component as the static Instance before any Start runs.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// One textbook's metadata and ordered pages, built from a JSONNode by the second constructor.
    /// </summary>
    [Serializable]
    public class TextbookJson
    {
        public int level;//textbook level
        public string name;
        public string description;
        public List<TextbookContent> contents;
        [Serializable]
        public class TextbookContent
        {
            public string type;
            public string content;
            public string thumbnail;
            public int order;
        }

        public TextbookJson()
        {
        }

        /// <summary>
        /// The level and each order value go through int.Parse, which throws rather than
        /// defaulting. A non-integer value therefore aborts the whole construction, unlike the
        /// AsInt reads in the other parsers.
        /// </summary>
        public TextbookJson(JSONNode textBookJsonString)
        {
            level = int.Parse((string)textBookJsonString[KEY_LEVEL]);
            name = (string)textBookJsonString[KEY_NAME];
            description = (string)textBookJsonString[KEY_DESCRIPTION];
            contents = new List<TextbookContent>();
            JSONArray contentsArray = textBookJsonString[KEY_CONTENTS].AsArray;
            for (int i = 0; i < contentsArray.Count; i++)
            {
                JSONNode singleContent = contentsArray[i];
                TextbookContent newTextbookContent = new TextbookContent();
                newTextbookContent.type = (string)singleContent[KEY_TYPE];
                newTextbookContent.content = (string)singleContent[KEY_CONTENT];
                newTextbookContent.thumbnail = (string)singleContent[KEY_THUMBNAIL];
                newTextbookContent.order = int.Parse((string)singleContent[KEY_ORDER]);
                contents.Add(newTextbookContent);
            }
        }
    }

    public string debugJson;
    /// <summary>
    /// Searched by level in GetTextbookJsonClass.
    /// </summary>
    public List<TextbookJson> textbookJsonList = new List<TextbookJson>();//可以用level來Get(class內已有get Function)


    /// <summary>
    /// Lesson lists with their chapters, as returned by the level-and-chapter request.
    /// </summary>
    [Serializable]
    public class LevelAndChapterListJson
    {
        public List<LessonList> lessonLists;

        [Serializable]
        public class LessonList
        {
            public int id;
            public string name;
            public string remark;
            public int orderInt;
            public List<Chapter> chapters;
        }

        [Serializable]
        public class ChapterMaterial
        {
            public string uuid;
            public string name;
            public string bookCoverImageUrl;
        }

        [Serializable]
        public class Chapter
        {
            public string name;
            public string description;
            public int id;
            public string remark;
            public int orderInt;

            public List<ChapterMaterial> materials;
        }

        public LevelAndChapterListJson()
        {

        }

        /// <summary>
        /// Only id, remark and orderInt are copied for each lesson list and each chapter. Their
        /// name, description and materials are left at their defaults.
        /// </summary>
        public LevelAndChapterListJson(JSONNode jsonString)
        {
            lessonLists = new List<LessonList>();
            JSONArray lessonListsArray = jsonString[KEY_LESSONLISTS].AsArray;

            for (int i = 0; i < lessonListsArray.Count; i++)
            {
                JSONNode singleLessonList = lessonListsArray[i];
                LessonList newLessonList = new LessonList();
                // SimpleJSON's AsInt yields 0 for a missing or non-numeric value instead of
                // throwing.
                newLessonList.id = singleLessonList[KEY_ID].AsInt;
                newLessonList.remark = (string)singleLessonList[KEY_REMARK];
                newLessonList.orderInt = singleLessonList[KEY_ORDERINT].AsInt;

                newLessonList.chapters = new List<Chapter>();
                JSONArray chaptersArray = singleLessonList[KEY_CHAPTERS].AsArray;
                for (int j = 0; j < chaptersArray.Count; j++)
                {
                    JSONNode singleChapter = chaptersArray[j];
                    Chapter newChapter = new Chapter();
                    newChapter.id = singleChapter[KEY_ID].AsInt;
                    newChapter.remark = (string)singleChapter[KEY_REMARK];
                    newChapter.orderInt = singleChapter[KEY_ORDERINT].AsInt;

                    newLessonList.chapters.Add(newChapter);
                }
                lessonLists.Add(newLessonList);
            }
        }
    }

    /// <summary>
    /// Holds a parsed level-and-chapter response for other code to read.
    /// </summary>
    public LevelAndChapterListJson levelAndChapterList;

    /// <summary>
    /// The books available in one chapter, each with its uuid and cover image URL.
    /// </summary>
    [Serializable]
    public class MaterialLists
    {
        public List<SingleMaterialList> singleMaterialListList;
        [Serializable]
        public class SingleMaterialList
        {
            public string uuid;
            public string name;
            public string bookCoverImageUrl;
            public string coverImageName;
        }

        public MaterialLists()
        {

        }

        public MaterialLists(JSONNode jsonString)
        {
            singleMaterialListList = new List<SingleMaterialList>();
            JSONArray materialLists = jsonString[KEY_MATERIALLISTS].AsArray;
            for (int i = 0; i < materialLists.Count; i++)
            {
                JSONNode singleMaterialList = materialLists[i];

                SingleMaterialList newSingleMaterialList = new SingleMaterialList();

                newSingleMaterialList.uuid = (string)singleMaterialList[KEY_UUID];
                newSingleMaterialList.name = (string)singleMaterialList[KEY_NAME];
                newSingleMaterialList.bookCoverImageUrl = (string)singleMaterialList[KEY_BOOKCOVERIMAGEURL];
                // Keeps only the last path segment of the URL. For example, "a/b/cover.jpg"
                // becomes "cover.jpg".
                newSingleMaterialList.coverImageName = Path.GetFileName(newSingleMaterialList.bookCoverImageUrl);

                singleMaterialListList.Add(newSingleMaterialList);
            }
        }
    }
    /// <summary>
    /// Keyed by chapter id and filled by StoreMaterialListJsonClass. That method uses Add, so
    /// storing the same chapter twice throws ArgumentException.
    /// </summary>
    public Dictionary<int, MaterialLists> chapterToMaterialListDict = new Dictionary<int, MaterialLists>();


    /// <summary>
    /// The pages of one material, where order identifies a page and each page has an image and a
    /// thumbnail URL.
    /// </summary>
    [Serializable]
    public class MaterialDetailsJson
    {
        public List<MaterialDetailContent> contentLists;
        [Serializable]
        public class MaterialDetailContent
        {
            public int order;
            public string type;
            public string content;
            public string imageUrl;
            public string imageName;
            public string thumbnailUrl;
        }
        public MaterialDetailsJson()
        {
            
        }

        /// <summary>
        /// Page order is read with AsInt, so a missing order becomes 0. imageName is derived from
        /// imageUrl, while thumbnailUrl is kept whole.
        /// </summary>
        public MaterialDetailsJson(JSONNode materialDetailJsonString)
        {
            contentLists = new List<MaterialDetailContent>();
            JSONArray contentListArray = materialDetailJsonString[KEY_CONTENTLISTS].AsArray;

            for (int i = 0; i < contentListArray.Count; i++)
            {
                JSONNode singleMaterial = contentListArray[i];
                MaterialDetailContent newContentList = new MaterialDetailContent();
                newContentList.order = singleMaterial[KEY_ORDER].AsInt;
                newContentList.type = (string)singleMaterial[KEY_TYPE];
                newContentList.content = (string)singleMaterial[KEY_CONTENT];
                newContentList.imageUrl = (string)singleMaterial[KEY_IMAGEURL];
                newContentList.imageName = Path.GetFileName(newContentList.imageUrl);
                newContentList.thumbnailUrl = (string)singleMaterial[KEY_THUMBNAILURL];
                contentLists.Add(newContentList);
            }
        }
    }

    public Dictionary<string, MaterialDetailsJson> uuidToMaterialDetailsDict = new Dictionary<string, MaterialDetailsJson>();

    //Helper Function
    public static string GetJsonFilResourcerPath(string bookUuid, string fileNameWithExtension)
    {

        // Builds the path from the inside out. For bookUuid "u1" and file "u1.json" the result is
        // persistentDataPath/Cache/Classroom/Textbooks/u1/u1.json.
        string fileNameWithUUID = Path.Combine(bookUuid, fileNameWithExtension);
        string folderNameAdded = Path.Combine(TextbooksFolderName, fileNameWithUUID);

        string classroomFolderAdded = Path.Combine("Classroom", folderNameAdded);
        string cacheFolderAdded = Path.Combine("Cache", classroomFolderAdded);
        string downloadFileFullPath = Path.Combine(Application.persistentDataPath, cacheFolderAdded);
        return downloadFileFullPath;
    }


    /// <summary>
    /// Uses the same folder layout as GetJsonFilResourcerPath, so a book's cached JSON and its
    /// images end up in one folder named by its uuid.
    /// </summary>
    public static string GetTextbookResourcerPath(string bookUuid, string fileNameWithExtension)
    {
        string fileNameWithUUID = Path.Combine(bookUuid, fileNameWithExtension);
        string folderNameAdded = Path.Combine(TextbooksFolderName, fileNameWithUUID);

        string classroomFolderAdded = Path.Combine("Classroom", folderNameAdded);
        string cacheFolderAdded = Path.Combine("Cache", classroomFolderAdded);
        string downloadFileFullPath = Path.Combine(Application.persistentDataPath, cacheFolderAdded);
        return downloadFileFullPath;
    }

    /// <summary>
    /// Writes the question JSON only when no file exists at its path. An already cached file is
    /// never overwritten, even if the new download differs. The directory is created first because
    /// File.WriteAllText does not create missing folders.
    /// </summary>
    public static void SaveQuestionJsonToCache(CRMaterialQuestionDetails details, JSONNode downloadedJson)
    {
        string localPath = GetJsonFilResourcerPath(details.uuid, details.uuid + ".json");
        string directoryName = Path.GetDirectoryName(localPath);
        if (!File.Exists(localPath))
        {
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            File.WriteAllText(localPath, downloadedJson.ToString());
        }


    }
    /// <summary>
    /// Page count is the number of content entries stored for the book. The indexer throws
    /// KeyNotFoundException unless this uuid was the last one stored by
    /// StoreMaterialDetailJsonClass.
    /// </summary>
    public int GetBookMaxPageNum(string bookUuid)
    {
        return GameDataCtx.ILUuidToMaterialDetailsDict[bookUuid].contentLists.Count;
    }

    /// <summary>
    /// Linear search by level that returns the first match. When nothing matches, it logs an error
    /// and returns null; the placeholder object created at the start is then discarded.
    /// </summary>
    public TextbookJson GetTextbookJsonClass(int bookId)
    {
        bool found = false;
        TextbookJson correctTextbookJson = new TextbookJson();
        foreach (var eachTextBook in textbookJsonList)
        {
            if (eachTextBook.level == bookId)
            {
                found = true;
                correctTextbookJson = eachTextBook;
                break;
            }
        }
        if (!found)
        {
            Debug.LogError("Do not have JSON to download textbook");
            return null;
        }

        return correctTextbookJson;
    }

    /// <summary>
    /// The chapter lookup throws KeyNotFoundException if that chapter was never stored. Within the
    /// chapter, it returns the first book whose uuid matches, or logs an error and returns null.
    /// </summary>
    public MaterialLists.SingleMaterialList GetSingleMaterialList(int chapterId, string uuid)
    {
        MaterialLists.SingleMaterialList singleMaterialList = new MaterialLists.SingleMaterialList();
        List<MaterialLists.SingleMaterialList> materialLists = chapterToMaterialListDict[chapterId].singleMaterialListList;
        foreach (var eachBook in materialLists)
        {
            if (eachBook.uuid == uuid)
            {
                return eachBook;
            }
        }
        Debug.LogError("MaterialList Not found");
        return null;
    }

    public void Init()
    {
    }

    /// <summary>
    /// Passes both callbacks straight to AccountManager. Parsing and storing the result are left to
    /// that call and to the callers.
    /// </summary>
    public void GetLevelAndChapterJson(Action<LevelAndChapterListJson> onSuccess, Action<AccountManager.ErrorType> onFailure)
    {
        Singleton<AccountManager>.Instance.GetClassroomLevelAndChapterJson(onSuccess, onFailure);
    }

    /// <summary>
    /// On success, the JSONNode is turned back into a string and stored, and only then is onSuccess
    /// invoked. On failure, a network error popup appears. OK retries this same call with the same
    /// arguments, as often as the user chooses, and Cancel hides the textbook loading screen.
    /// </summary>
    public void GetMaterialDetailJson(string uuid, Action onSuccess)
    {
        Action<JSONNode> onRequestSuccess = (materialJson) =>
        {
            StoreMaterialDetailJsonClass(uuid, materialJson.ToString(), onSuccess);
        };
        Action<AccountManager.ErrorType> onRequestFailure = (errorType) =>
        {
            bool useOkCancelButton = false;
            bool onClickShouldClose = true;
            string descriptionLocalizationKey = "SERVER_CONNECTION_FAILED";
            Action onClickCancelButtonAction = () =>
            {
                TextbookCanvasController.Instance.loadingScreen.gameObject.SetActive(false);
            };
            Action onClickOKButtonAction = () =>
            {
                GetMaterialDetailJson(uuid,onSuccess);
            };
            GameManager.PopupGeneralNetworkErrorPanel(useOkCancelButton,
                        onClickShouldClose,
                        descriptionLocalizationKey,
                        onClickCancelButtonAction,
                        onClickOKButtonAction
                        );

        };
        Singleton<AccountManager>.Instance.GetClassroomMaterialDetailJson(uuid, onRequestSuccess, onRequestFailure);
    }

    /// <summary>
    /// An empty or null string is skipped silently, and onSuccess is not called. A chapter id that
    /// is already present makes Add throw before onSuccess runs.
    /// </summary>
    private void StoreMaterialListJsonClass(int chapterId, string jsonString, Action onSuccess)
    {
        print("StoreMaterialListJsonClass: chapterId: " + chapterId);
        if (!string.IsNullOrEmpty(jsonString))
        {
            MaterialLists materialListJsonClass = new MaterialLists(JSON.Parse(jsonString));
            chapterToMaterialListDict.Add(chapterId, materialListJsonClass);
            if (onSuccess != null)
            {
                onSuccess();
            }
        }
    }
    /// <summary>
    /// Clears the shared table before the empty check. Even an empty response therefore removes the
    /// previously stored book, and in that case onSuccess is not called.
    /// </summary>
    private void StoreMaterialDetailJsonClass(string uuid, string jsonString, Action onSuccess)
    {
        print("StoreMaterialDetailJsonClass: uuid: " + uuid);
        GameDataCtx.ILUuidToMaterialDetailsDict.Clear();
        if (!string.IsNullOrEmpty(jsonString))
        {
            print("string is not empty");
            MaterialDetailsJson materialDetailJsonClass = new MaterialDetailsJson(JSON.Parse(jsonString));
            GameDataCtx.ILUuidToMaterialDetailsDict.Add(uuid, materialDetailJsonClass);
            if (onSuccess != null)
            {
                print("onsuccess is not null");
                onSuccess();
            }
        }
    }

    /// <summary>
    /// Looks up a page by its order field, not by its position in the list, then starts a download
    /// and returns the cache path at once through destPath. The download may still be running when
    /// the method returns.
    /// </summary>
    public void TryDownLoadAndGetPathBookDetail(string uuid, int orderNum, MaterialDetailPart materialDetailPart, Action<DownloadEnum.DownloadResultType> onFinished, out string destPath)
    {
        bool found = false;
        MaterialDetailsJson.MaterialDetailContent correctContent = new MaterialDetailsJson.MaterialDetailContent();
        // Throws KeyNotFoundException when uuid is not the book currently stored in the shared
        // table.
        foreach (var eachContent in GameDataCtx.ILUuidToMaterialDetailsDict[uuid].contentLists)
        {
            if (eachContent.order == orderNum)
            {
                found = true;
                correctContent = eachContent;
                break;
            }
        }
        // When no page has this order, destPath is set empty and onFinished is never invoked. A
        // caller waiting for the callback gets none.
        if (!found)
        {
            Debug.LogError("Do not have JSON to download detail content");
            destPath = "";
            return;
        }

        string srcUrl;
        if (materialDetailPart == MaterialDetailPart.Thumbnail)
        {
            srcUrl = correctContent.thumbnailUrl;
        }
        else
        {
            srcUrl = correctContent.imageUrl;
        }

        // The cache file is named after the last segment of the chosen URL. For uuid "u1" and a
        // URL ending in "p3.jpg", the file is Cache/Classroom/Textbooks/u1/p3.jpg under
        // persistentDataPath.
        destPath = GetTextbookResourcerPath(uuid, Path.GetFileName(srcUrl));
        print("~~~: imageUrl: " + Path.GetFileName(correctContent.imageUrl) + " thnbd: " + Path.GetFileName(correctContent.thumbnailUrl));
        // Page images are requested with unzipping off and no pre-unzip action.
        CheckAndDownLoadResources(srcUrl, destPath, false, onFinished, null);
    }

    /// <summary>
    /// A file's existence is the only cache test. If the file exists, onFinished gets Success
    /// synchronously with no network request. Otherwise GameUtil downloads srcPath to destPath and
    /// is handed onFinished and the unzip options to use.
    /// </summary>
    private void CheckAndDownLoadResources(string srcPath, string destPath, bool isNeedUnzip, Action<DownloadEnum.DownloadResultType> onFinished, Action onBeforeUnzipAction = null)
    {
        if (!File.Exists(destPath))
        {
            Singleton<GameUtil>.instance.DownlaodFile(srcPath, destPath, isNeedUnzip, onFinished, onBeforeUnzipAction);
            return;
        }
        print("File already exist: srcPath: " + srcPath);
        if (onFinished != null)
        {
            onFinished(DownloadEnum.DownloadResultType.Success);
        }
    }
}
