/*
 * Loads level, stage and question definitions for each program type from local JSON files, and
 * keeps per-program-type progress for stages and questions in memory. The constructor fills the
 * definition cache through ReloadAllDetails. Lookups by level id then scan every cached list, and
 * stage or question lookups go through the level they find. Progress arrives from a server JSON
 * array through UpdateStatus or from saved strings through ApplyCachedStatus, and each change is
 * written back as delimited strings on the AccountManager singleton. Status methods index the
 * per-type dictionaries directly, so they expect one of the five program types seeded in the
 * constructor; Undefined has no entry and would throw KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dallatix.Core;
using UnityEngine;

public class LCLevelManager
{
    #region Member

    /// <summary>
    /// Maps each program type to its definition file name inside the LevelDetails folder. A type
    /// missing here gets a warning and a null path from GetLevelDetailsJSONFileName.
    /// </summary>
    private static readonly Dictionary<LCEnum.ProgramType, string> LevelDetailsJSONFileNameByProgramTypeDict = new Dictionary<LCEnum.ProgramType, string>()
    {
        {LCEnum.ProgramType.FullVersion, "levelstage_full_version.json"},
        {LCEnum.ProgramType.Explorer, "levelstage_explorer.json"},
        {LCEnum.ProgramType.HourOfCode, "levelstage_hour_of_code.json"},
        {LCEnum.ProgramType.LearningKit, "levelstage_learning_kit.json"},
        {LCEnum.ProgramType.CodingParty, "levelstage_coding_party_2019.json"}
    };

    /// <summary>
    /// Definition lists keyed by program type. A value may be null when the file name is unknown or
    /// the file yields no collection, and readers skip such entries.
    /// </summary>
    private Dictionary<LCEnum.ProgramType, List<LCLevelDetails>> levelDetailsListDict;
    /// <summary>
    /// Stage progress per program type, keyed by stage id. The inner dictionaries are created once
    /// in the constructor and are only cleared afterwards, never replaced.
    /// </summary>
    private Dictionary<LCEnum.ProgramType, Dictionary<int, LCStageStatus>> stageStatusDictByProgramType;
    /// <summary>
    /// Question progress per program type, keyed by question id, with the same lifetime as the
    /// stage dictionary.
    /// </summary>
    private Dictionary<LCEnum.ProgramType, Dictionary<int, LCQuestionStatus>> questionStatusDictByProgramType;
    
    /// <summary>
    /// Separates whole entries in a saved status string, e.g. two stages are saved as 6,1,3|7,0,0.
    /// </summary>
    private const string StatusPlayerPrefDelimiter = "|";
    /// <summary>
    /// Separates the fields of one entry. It must differ from the entry delimiter, or splitting on
    /// load would mix fields with entries.
    /// </summary>
    private const string StatusPlayerPrefSubDelimiter = ",";

    #endregion

    #region Constructor

    public LCLevelManager()
    {
        levelDetailsListDict = new Dictionary<LCEnum.ProgramType, List<LCLevelDetails>>();

        // One empty inner dictionary per program type, so status methods can index by program type
        // without a key check.
        stageStatusDictByProgramType = new Dictionary<LCEnum.ProgramType, Dictionary<int, LCStageStatus>>()
        {
            {LCEnum.ProgramType.Explorer, new Dictionary<int, LCStageStatus>()},
            {LCEnum.ProgramType.FullVersion, new Dictionary<int, LCStageStatus>()},
            {LCEnum.ProgramType.HourOfCode, new Dictionary<int, LCStageStatus>()},
            {LCEnum.ProgramType.LearningKit, new Dictionary<int, LCStageStatus>()},
            {LCEnum.ProgramType.CodingParty, new Dictionary<int, LCStageStatus>()}
        };

        questionStatusDictByProgramType = new Dictionary<LCEnum.ProgramType, Dictionary<int, LCQuestionStatus>>()
        {
            {LCEnum.ProgramType.Explorer, new Dictionary<int, LCQuestionStatus>()},
            {LCEnum.ProgramType.FullVersion, new Dictionary<int, LCQuestionStatus>()},
            {LCEnum.ProgramType.HourOfCode, new Dictionary<int, LCQuestionStatus>()},
            {LCEnum.ProgramType.LearningKit, new Dictionary<int, LCQuestionStatus>()},
            {LCEnum.ProgramType.CodingParty, new Dictionary<int, LCQuestionStatus>()}
        };

        // Definitions are loaded eagerly, so the local JSON files are read during construction.
        ReloadAllDetails();
    }

    #endregion
    
    #region Public - Set Data

    public void ReloadAllDetails()
    {
        // Every enum value except Undefined is reloaded, forcing each list to be read again from
        // disk.
        var validProgramTypeList = GetValidProgramTypeList();
        foreach (var programType in validProgramTypeList)
        {
            ReloadDetails(programType);
        }
    }

    public void ReloadDetails(LCEnum.ProgramType programType)
    {
        // Undefined has no definition file, so it is ignored instead of caching a null list for
        // it.
        if (programType == LCEnum.ProgramType.Undefined)
            return;
        
        // Forcing the reload drops the cached list first, so a changed file on disk replaces the
        // old definitions.
        LoadLevelDetailsList(programType, true);
    }

    #endregion
    
    #region Private - Load Data

    /// <summary>
    /// Without isForceReload an existing entry, even a null one, is kept and the file is not read
    /// again.
    /// </summary>
    private void LoadLevelDetailsList(LCEnum.ProgramType programType, bool isForceReload = false)
    {
        if (isForceReload)
        {
            // Remove does nothing when the key is absent, so a forced first load also works.
            levelDetailsListDict.Remove(programType);
        }

        if (!levelDetailsListDict.ContainsKey(programType))
        {
            var fetchedLevelDetailsList = GenerateLevelDetailsList(programType);
            // A null result is stored too, so the type counts as loaded and a later non-forced
            // call will not read the file again.
            levelDetailsListDict.Add(programType, fetchedLevelDetailsList);
        }
    }
    
    /// <summary>
    /// Returns null for Undefined; otherwise it returns the result of reading the local file, which
    /// may itself be null.
    /// </summary>
    private List<LCLevelDetails> GenerateLevelDetailsList(LCEnum.ProgramType programType)
    {
        if (programType == LCEnum.ProgramType.Undefined)
            return null;
        
        var levelDetailsList = LoadDetailsByJSONFile(programType);
        return levelDetailsList;
    }
    
    /// <summary>
    /// Fetches the collection through APICallHandler instead of the local file, and hands
    /// onLevelDetailsFetched either a new list of the levels or null when the reply is null.
    /// </summary>
    private void LoadDetailsByAPIReturn(LCEnum.ProgramType programType, Action<List<LCLevelDetails>> onLevelDetailsFetched)
    {
        var jsonFileName = GetLevelDetailsJSONFileName(programType);
        if (jsonFileName == null)
        {
            Debug.LogWarning($"The JSON file name of ProgramType = {programType} is not yet set. Return null.");
            // Returns without calling onLevelDetailsFetched, so a caller waiting on that callback
            // gets no reply.
            return;
        }

        Action<LCLevelDetailsCollection> onAPIReturned = levelDetailsCollection =>
        {
            if (levelDetailsCollection != null)
            {
                var newLevelDetailsList = new List<LCLevelDetails>();
                newLevelDetailsList.AddRange(levelDetailsCollection.levels);
                onLevelDetailsFetched(newLevelDetailsList);
            }
            else
            {
                onLevelDetailsFetched(null);
            }
        };
        Singleton<APICallHandler>.Instance.GetLevelDetailsJSONByProgramType(programType, onAPIReturned);
    }
    
    private List<LCLevelDetails> LoadDetailsByJSONFile(LCEnum.ProgramType programType)
    {
        var fileName = GetLevelDetailsJSONFileName(programType);
        if (fileName == null)
            return null;
        
        var levelDetailsCollection = GameUtil.GetClassFromLocalJSONFile<LCLevelDetailsCollection>(fileName, false);
        if (levelDetailsCollection != null)
        {
            var newLevelDetailsList = new List<LCLevelDetails>();
            // The levels are copied into a new List, so the cache holds its own list rather than
            // the collection's container.
            newLevelDetailsList.AddRange(levelDetailsCollection.levels);
            return newLevelDetailsList;
        }

        return null;
    }

    #endregion

    #region Public - Get JSON File Path
    /// <summary>
    /// The full-version file serves as the marker. If it is missing from the persistent path, all
    /// definition files are treated as needing a copy.
    /// </summary>
    public static bool CheckIsNeedToCopyStreamingAssets()
    {
        return !File.Exists(GameUtil.GetLocalJSONFilePersistentPath(GetLevelDetailsJSONFileName(LCEnum.ProgramType.FullVersion)));
    }

    /// <summary>
    /// Empties the local LevelDetails folder before copying the bundled zip into it, so files from
    /// an earlier copy are removed first. onFinished is passed straight to CopyLocalFile.
    /// </summary>
    public static void CopyFilesFromStreamingAssets(Action<bool> onFinished)
    {
        string pathFromDataPath = Path.Combine(FrameworkConstant.LocalJSONFileFolderPath, GetJSONBaseFolderName());
        GameUtil.DeleteAllFilesInFolder(pathFromDataPath);
        Singleton<GameUtil>.Instance.CopyLocalFile(GameDataConstant.StreamingAssetsLevelDetailsJSONsZipPath, pathFromDataPath, true, onFinished);
    }

    private static string GetJSONBaseFolderName()
    {
        return "LevelDetails";
    }

    public static string GetJSONBaseFolderPath()
    {
        return Path.Combine(FrameworkConstant.LocalJSONFileFolderPath, GetJSONBaseFolderName());
    }
    
    /// <summary>
    /// Returns a path relative to the JSON folder. For example, FullVersion gives LevelDetails
    /// combined with levelstage_full_version.json using the platform's path separator.
    /// </summary>
    public static string GetLevelDetailsJSONFileName(LCEnum.ProgramType programType)
    {
        if (!LevelDetailsJSONFileNameByProgramTypeDict.ContainsKey(programType))
        {
            Debug.LogWarning($"The JSON file name of ProgramType = {programType} is not yet set. Return null.");
            return null;
        }

        return Path.Combine(GetJSONBaseFolderName(), LevelDetailsJSONFileNameByProgramTypeDict[programType]);
    }

    /// <summary>
    /// Question map files are resolved relative to the same LevelDetails folder, using the fileName
    /// from the question definition. Returns null when the level, stage or question is not found.
    /// </summary>
    public string GetQuestionMapDataJSONFileName(int levelId, int stageId, int questionId)
    {
        var questionDetails = GetQuestionDetails(levelId, stageId, questionId);
        if (questionDetails == null)
            return null;
        
        return Path.Combine(GetJSONBaseFolderName(), questionDetails.fileName);
    }
    #endregion
    
    #region Public - Get Status
    
    /// <summary>
    /// Returns Undefined when no cached list contains the level id.
    /// </summary>
    public LCEnum.ProgramType GetProgramTypeByLevelId(int levelId)
    {
        return GetProgramTypeLevelDetailsPair(levelId).Key;
    }
    
    #endregion

    #region Public - Get Details

    /// <summary>
    /// Returns the cached list itself, not a copy, so changes made by the caller affect later
    /// lookups. Returns null when the type was never loaded or its load produced null.
    /// </summary>
    public List<LCLevelDetails> GetLevelDetailsList(LCEnum.ProgramType programType)
    {
        if (!levelDetailsListDict.ContainsKey(programType))
        {
            return null;
        }
        return levelDetailsListDict[programType];
    }
    
    /// <summary>
    /// Null when no loaded program type has a level with this id.
    /// </summary>
    public LCLevelDetails GetLevelDetails(int levelId)
    {
        return GetProgramTypeLevelDetailsPair(levelId).Value;
    }

    /// <summary>
    /// Returns the id of the first level whose order matches, or -1 when none matches or the type
    /// has no list. For example, order 3 in a list with orders 1, 2 and 3 returns the third level's
    /// id.
    /// </summary>
    public int GetLevelIdByOrder(LCEnum.ProgramType programType, int order)
    {
        var levelDetailsList = GetLevelDetailsList(programType);
        if (levelDetailsList != null)
        {
            foreach (var levelDetails in levelDetailsList)
            {
                if (levelDetails.order == order)
                {
                    return levelDetails.id;
                }
            }
        }

        return -1;
    }
    
    #region Check Program Type and Get Details

    /// <summary>
    /// -1 marks a level id that is not found in any program type.
    /// </summary>
    public int GetLevelOrderById(int levelId)
    {
        var foundLevelDetails = GetLevelDetails(levelId);
        if (foundLevelDetails == null)
            return -1;
        return foundLevelDetails.order;
    }
    
    /// <summary>
    /// Returns -1 when the level belongs to a different program type than the one asked for, so a
    /// caller can reject ids from another program.
    /// </summary>
    public int CheckProgramTypeAndGetLevelOrderById(LCEnum.ProgramType programType, int levelId)
    {
        var levelDetailsPair = GetProgramTypeLevelDetailsPair(levelId);
        if (programType != levelDetailsPair.Key)
            return -1;
        return levelDetailsPair.Value.order;
    }

    #endregion
    
    /// <summary>
    /// Null when the level is unknown; otherwise the level's own stage list.
    /// </summary>
    public List<LCStageDetails> GetStageDetailsList(int levelId)
    {
        var levelDetails = GetLevelDetails(levelId);
        if (levelDetails == null)
        {
            return null;
        }

        return levelDetails.stages;
    }
   
    public LCStageDetails GetStageDetails(int levelId, int stageId)
    {
        var levelDetails = GetLevelDetails(levelId);
        if (levelDetails == null)
        {
            return null;
        }

        return levelDetails.GetStageDetails(stageId);
    }

    /// <summary>
    /// Reading an unknown stage id inserts a default status, so this getter also creates entries
    /// that the next save will write out. The default's starting flags follow the account's
    /// selected program type, not the programType argument.
    /// </summary>
    public LCStageStatus GetStageStatus(int stageId, LCEnum.ProgramType programType)
    {
        if (!stageStatusDictByProgramType[programType].ContainsKey(stageId))
        {
            Debug.Log($"Stage status with stageId = {stageId} is not yet added to stageStatusDict. Add default StageStatus.");
            var defaultStageStatus = new LCStageStatus(stageId);
            stageStatusDictByProgramType[programType].Add(stageId, defaultStageStatus);
            return defaultStageStatus;
        }

        return stageStatusDictByProgramType[programType][stageId];
    }

    /// <summary>
    /// Creates the entry, or overwrites both fields of the existing one. Incoming values replace
    /// local ones rather than merging with them.
    /// </summary>
    private void SetStageStatus(int stageId, bool isUnlocked, int collectedStars, LCEnum.ProgramType programType)
    {
        if (!stageStatusDictByProgramType[programType].ContainsKey(stageId))
        {
            var newStageStatus = new LCStageStatus(stageId, isUnlocked, collectedStars);
            stageStatusDictByProgramType[programType].Add(stageId, newStageStatus);
        }
        else
        {
            stageStatusDictByProgramType[programType][stageId].UpdateIsUnlocked(isUnlocked);
            stageStatusDictByProgramType[programType][stageId].UpdateCollectedStars(collectedStars);
        }
    }

    /// <summary>
    /// As with stages, an unknown question id gets a default entry that is added and returned.
    /// </summary>
    public LCQuestionStatus GetQuestionStatus(int questionId, LCEnum.ProgramType programType)
    {
        if (!questionStatusDictByProgramType[programType].ContainsKey(questionId))
        {
            Debug.Log($"Question status with questionId = {questionId} is not yet added to questionStatusDict. Add default QuestionStatus.");
            var defaultQuestionStatus = new LCQuestionStatus(questionId);
            questionStatusDictByProgramType[programType].Add(questionId, defaultQuestionStatus);
            return defaultQuestionStatus;
        }

        return questionStatusDictByProgramType[programType][questionId];
    }

    /// <summary>
    /// Overwrites all three fields of an existing entry with the given values, including lowering
    /// stars.
    /// </summary>
    private void SetQuestionStatus(int questionId, bool isNextActiveLevel, bool isCompleted, int collectedStars, LCEnum.ProgramType programType)
    {
        if (!questionStatusDictByProgramType[programType].ContainsKey(questionId))
        {
            var newQuestionStatus = new LCQuestionStatus(questionId, isNextActiveLevel, isCompleted, collectedStars);
            questionStatusDictByProgramType[programType].Add(questionId, newQuestionStatus);
        }
        else
        {
            questionStatusDictByProgramType[programType][questionId].UpdateIsNextActiveLevel(isNextActiveLevel);
            questionStatusDictByProgramType[programType][questionId].UpdateIsCompleted(isCompleted);
            questionStatusDictByProgramType[programType][questionId].UpdateCollectedStars(collectedStars);
        }
    }

    /// <summary>
    /// Marks the question completed and keeps the higher star count. If this question held the
    /// next-active flag, the flag moves to the following question in the stage, and then the status
    /// is saved.
    /// </summary>
    public void UpdateQuestionStatusAfterCompletedQuestion(int levelId, int stageId, int questionId, int collectedStars, LCEnum.ProgramType programType)
    {
        LCQuestionStatus nextActiveQuestionStatus;
        if (!questionStatusDictByProgramType[programType].ContainsKey(questionId))
        {
            Debug.Log($"Question status with questionId = {questionId} is not yet added to questionStatusDict. Add QuestionStatus.");
            // A question without a prior entry is created already flagged as next active, so the
            // block below passes the flag on.
            nextActiveQuestionStatus = new LCQuestionStatus(questionId, true, true, collectedStars);
            questionStatusDictByProgramType[programType].Add(questionId, nextActiveQuestionStatus);
        }
        else
        {
            nextActiveQuestionStatus = questionStatusDictByProgramType[programType][questionId];
            // Keeps the best result. For example, stored 3 and new 1 stays 3, while new 2 over
            // stored 1 becomes 2.
            int newCollectedStars = Mathf.Max(nextActiveQuestionStatus.collectedStars, collectedStars);
            nextActiveQuestionStatus.UpdateCollectedStars(newCollectedStars);
            nextActiveQuestionStatus.UpdateIsCompleted(true);
        }

        // Only the question holding the flag advances it, so replaying an earlier question leaves
        // the current next-active question unchanged.
        if (nextActiveQuestionStatus.isNextActiveLevel)
        {
            nextActiveQuestionStatus.UpdateIsNextActiveLevel(false);
            // The next question comes from the stage definition. When there is no next question,
            // no other question is flagged.
            var nextLevelQuestionDetails = GetStageDetails(levelId, stageId).GetNextQuestionByCurrentId(questionId);
            if (nextLevelQuestionDetails != null)
            {
                // GetQuestionStatus creates the next question's entry if it is absent, so the flag
                // always lands on a stored status.
                var nextLevelQuestionStatus = GetQuestionStatus(nextLevelQuestionDetails.id, programType);
                nextLevelQuestionStatus.UpdateIsNextActiveLevel(true);
            }
        }

        // Each completion persists the whole program type's status strings, not only the changed
        // question.
        SaveCurrentStatusToPlayerPrefs(programType);
    }

    public QuestionInLCStageDetails GetQuestionDetails(int levelId, int stageId, int questionId)
    {
        var stageDetails = GetStageDetails(levelId, stageId);
        if (stageDetails == null)
        {
            return null;
        }

        return stageDetails.GetQuestionById(questionId);
    }
    
    #endregion

    #region Public - Update Status Data

    /// <summary>
    /// Merges server progress into memory and then saves. The progress is shaped as levels, each
    /// with stages, each with questions. A null or empty array skips the merge but still rewrites
    /// the saved strings from memory.
    /// </summary>
    public void UpdateStatus(SimpleJSON.JSONArray levelsNode, LCEnum.ProgramType programType)
    {
        if (levelsNode != null && levelsNode.Count > 0)
        {
            UpdateLevelsStatus(levelsNode, programType);
        }
        
        SaveCurrentStatusToPlayerPrefs(programType);
    }

    private void UpdateLevelsStatus(SimpleJSON.JSONArray levelsNode, LCEnum.ProgramType programType)
    {
        foreach (SimpleJSON.JSONNode levelNode in levelsNode)
        {
            if (levelNode != null)
            {
                SimpleJSON.JSONArray stagesNode = levelNode["stages"].AsArray;
                UpdateStagesStatus(stagesNode, programType);
            }
        }
    }

    private void UpdateStagesStatus(SimpleJSON.JSONArray stagesNode, LCEnum.ProgramType programType)
    {
        foreach (SimpleJSON.JSONNode stageNode in stagesNode)
        {
            if (stageNode != null)
            {
                // Reads id, unlocked and collectedStars; each stage is stored before its questions
                // are handled.
                SetStageStatus(stageNode["id"].AsInt, stageNode["unlocked"].AsBool, stageNode["collectedStars"].AsInt, programType);
                SimpleJSON.JSONArray questionsNode = stageNode["questions"].AsArray;
                UpdateQuestionsStatus(questionsNode, programType);
            }
        }
    }

    private void UpdateQuestionsStatus(SimpleJSON.JSONArray questionsNode, LCEnum.ProgramType programType)
    {
        foreach (SimpleJSON.JSONNode questionNode in questionsNode)
        {
            if (questionNode != null)
            {
                // More than three stars is logged as an error, but the value is still stored
                // unchanged.
                if (questionNode["userStarsCollected"].AsInt > 3)
                {
                    Debug.LogError("userStarsCollected > 3 !! | programtype: " + programType + "| questionNode: ID: " + questionNode["id"].AsInt + "| collected stars: " + questionNode["userStarsCollected"].AsInt);
                }
                // The question fields come from id, nextActiveLevel, completed and
                // userStarsCollected.
                SetQuestionStatus(questionNode["id"].AsInt, questionNode["nextActiveLevel"].AsBool, questionNode["completed"].AsBool, questionNode["userStarsCollected"].AsInt, programType);
            }
        }
    }

    #endregion
    
    #region Private - Save/Get Player Prefs

    /// <summary>
    /// Scans every program type's list in dictionary order and returns the first level with a
    /// matching id. Null lists from failed loads are skipped. When nothing matches, the result
    /// pairs Undefined with null.
    /// </summary>
    private KeyValuePair<LCEnum.ProgramType, LCLevelDetails> GetProgramTypeLevelDetailsPair(int levelId)
    {
        foreach (var levelDetailsListKV in levelDetailsListDict)
        {
            if (levelDetailsListKV.Value != null)
            {
                foreach (var levelDetails in levelDetailsListKV.Value)
                {
                    if (levelDetails.id == levelId)
                        return new KeyValuePair<LCEnum.ProgramType, LCLevelDetails>(levelDetailsListKV.Key, levelDetails);
                }
            }
        }

        return new KeyValuePair<LCEnum.ProgramType, LCLevelDetails>(LCEnum.ProgramType.Undefined, null);
    }
    
    /// <summary>
    /// Built from the enum itself, so every value other than Undefined is included, whether or not
    /// it has a file name or a status dictionary.
    /// </summary>
    public List<LCEnum.ProgramType> GetValidProgramTypeList()
    {
        var resultList = new List<LCEnum.ProgramType>();
        var programTypeArr = Enum.GetValues(typeof(LCEnum.ProgramType));
        foreach (LCEnum.ProgramType programType in programTypeArr)
        {
            if (programType != LCEnum.ProgramType.Undefined)
                resultList.Add(programType);
        }

        return resultList;
    }
    
    #region Template
    
    /// <summary>
    /// Empties the in-memory stage and question status for one program type. With clearPlayerPrefs
    /// the saved strings are also set to null, which makes ApplyCachedStatus return false until a
    /// new save.
    /// </summary>
    public void ClearAllStatus(bool clearPlayerPrefs, LCEnum.ProgramType programType)
    {
        if (stageStatusDictByProgramType.ContainsKey(programType))
        {
            stageStatusDictByProgramType[programType].Clear();
        }
        if (questionStatusDictByProgramType.ContainsKey(programType))
        {
            questionStatusDictByProgramType[programType].Clear();
        }
        
        if (clearPlayerPrefs)
        {
            ClearCurrentStatusPlayerPrefs(programType);
        }
    }
    
    /// <summary>
    /// Serializes each status dictionary into entry strings joined by the entry delimiter and
    /// stores them on AccountManager under the program type's property. An empty dictionary writes
    /// nothing, so the previously saved string for that part stays in place.
    /// </summary>
    private void SaveCurrentStatusToPlayerPrefs(LCEnum.ProgramType programType)
    {
        if (stageStatusDictByProgramType[programType] != null && stageStatusDictByProgramType[programType].Count > 0)
        {
            var stagesStatusStrList = new List<string>();
            foreach (var stageStatus in stageStatusDictByProgramType[programType].Values)
            {
                stagesStatusStrList.Add(LCStageStatus.ToPlayerPrefString(stageStatus, StatusPlayerPrefSubDelimiter));
            }

            // For example, stage 6 unlocked with 3 stars and stage 7 locked with none give
            // 6,1,3|7,0,0.
            var stagesStatusStr = string.Join(StatusPlayerPrefDelimiter, stagesStatusStrList.ToArray());
            switch (programType)
            {
                case LCEnum.ProgramType.Explorer:
                    Singleton<AccountManager>.Instance.StagesStatus_EP = stagesStatusStr;
                    break;
                case LCEnum.ProgramType.FullVersion:
                    Singleton<AccountManager>.Instance.StagesStatus_FullVersion = stagesStatusStr;
                    break;
                case LCEnum.ProgramType.HourOfCode:
                    Singleton<AccountManager>.Instance.StagesStatus_HOC = stagesStatusStr;
                    break;
                case LCEnum.ProgramType.LearningKit:
                    Singleton<AccountManager>.Instance.StagesStatus_LK = stagesStatusStr;
                    break;
                case LCEnum.ProgramType.CodingParty:
                    Singleton<AccountManager>.Instance.StagesStatus_CP = stagesStatusStr;
                    break;
                default:
                    Debug.LogWarning($"SaveCurrentStatusToPlayerPrefs :: {programType} invalid. Nothing to save in StagesStatus.");
                    break;
            }
        }
        
        // Questions use the same layout with four fields per entry, e.g. 6,1,0,3|7,0,0,0.
        if (questionStatusDictByProgramType[programType] != null && questionStatusDictByProgramType[programType].Count > 0)
        {
            var questionsStatusStrList = new List<string>();
            foreach (var questionStatus in questionStatusDictByProgramType[programType].Values)
            {
                questionsStatusStrList.Add(LCQuestionStatus.ToPlayerPrefString(questionStatus, StatusPlayerPrefSubDelimiter));
            }

            var questionsStatusStr = string.Join(StatusPlayerPrefDelimiter, questionsStatusStrList.ToArray());
            switch (programType)
            {
                case LCEnum.ProgramType.Explorer:
                    Singleton<AccountManager>.Instance.QuestionsStatus_EP = questionsStatusStr;
                    break;
                case LCEnum.ProgramType.FullVersion:
                    Singleton<AccountManager>.Instance.QuestionsStatus_FullVersion = questionsStatusStr;
                    break;
                case LCEnum.ProgramType.HourOfCode:
                    Singleton<AccountManager>.Instance.QuestionsStatus_HOC = questionsStatusStr;
                    break;
                case LCEnum.ProgramType.LearningKit:
                    Singleton<AccountManager>.Instance.QuestionsStatus_LK = questionsStatusStr;
                    break;
                case LCEnum.ProgramType.CodingParty:
                    Singleton<AccountManager>.Instance.QuestionsStatus_CP = questionsStatusStr;
                    break;
                default:
                    Debug.LogWarning($"SaveCurrentStatusToPlayerPrefs :: {programType} invalid. Nothing to save in QuestionsStatus.");
                    break;
            }
        }
    }
    
    /// <summary>
    /// Parses the saved stage string into the stage dictionary, adding new ids and replacing
    /// existing ones. Ids not in the string keep their current entries.
    /// </summary>
    private bool ConvertPlayerPrefsToStagesStatus(LCEnum.ProgramType programType)
    {
        var stagesStatusStr = "";
        switch (programType)
        {
            case LCEnum.ProgramType.Explorer:
                stagesStatusStr = Singleton<AccountManager>.Instance.StagesStatus_EP;
                break;
            case LCEnum.ProgramType.FullVersion:
                stagesStatusStr = Singleton<AccountManager>.Instance.StagesStatus_FullVersion;
                break;
            case LCEnum.ProgramType.HourOfCode:
                stagesStatusStr = Singleton<AccountManager>.Instance.StagesStatus_HOC;
                break;
            case LCEnum.ProgramType.LearningKit:
                stagesStatusStr = Singleton<AccountManager>.Instance.StagesStatus_LK;
                break;
            case LCEnum.ProgramType.CodingParty:
                stagesStatusStr = Singleton<AccountManager>.Instance.StagesStatus_CP;
                break;
            default:
                Debug.LogWarning($"ConvertPlayerPrefsToStagesStatus :: {programType} invalid. Nothing to convert.");
                return false;
        }

        // StringSplitOptions.None keeps empty pieces, so a doubled delimiter yields an empty piece
        // that fails to parse and stops the load.
        var stagesStatusStrArr = stagesStatusStr.Split(new string[]{StatusPlayerPrefDelimiter}, StringSplitOptions.None);
        foreach (var stageStatusStr in stagesStatusStrArr)
        {
            var stageStatus = LCStageStatus.GenerateFromPlayerPrefString(stageStatusStr, StatusPlayerPrefSubDelimiter);

            if (stageStatus != null)
            {
                if (!stageStatusDictByProgramType[programType].ContainsKey(stageStatus.stageId))
                {
                    stageStatusDictByProgramType[programType].Add(stageStatus.stageId, stageStatus);
                }
                else
                {
                    // Replaces the object rather than updating it, so a reference obtained earlier
                    // from GetStageStatus no longer matches the dictionary.
                    stageStatusDictByProgramType[programType][stageStatus.stageId] = stageStatus;
                }
            }
            else
            {
                Debug.LogWarning("Having error when converting player prefs to stages status. Return false.");
                // Entries parsed before the failing one are already in the dictionary.
                // ApplyCachedStatus clears them after this false return.
                return false;
            }
        }

        return true;
    }
    
    /// <summary>
    /// Same procedure as the stage version, applied to questions with four fields per entry.
    /// </summary>
    private bool ConvertPlayerPrefsToQuestionsStatus(LCEnum.ProgramType programType)
    {
        var questionsStatusStr = "";
        switch (programType)
        {
            case LCEnum.ProgramType.Explorer:
                questionsStatusStr = Singleton<AccountManager>.Instance.QuestionsStatus_EP;
                break;
            case LCEnum.ProgramType.FullVersion:
                questionsStatusStr = Singleton<AccountManager>.Instance.QuestionsStatus_FullVersion;
                break;
            case LCEnum.ProgramType.HourOfCode:
                questionsStatusStr = Singleton<AccountManager>.Instance.QuestionsStatus_HOC;
                break;
            case LCEnum.ProgramType.LearningKit:
                questionsStatusStr = Singleton<AccountManager>.Instance.QuestionsStatus_LK;
                break;
            case LCEnum.ProgramType.CodingParty:
                questionsStatusStr = Singleton<AccountManager>.Instance.QuestionsStatus_CP;
                break;
            default:
                Debug.LogWarning($"ConvertPlayerPrefsToQuestionsStatus :: {programType} invalid. Nothing to convert.");
                return false;
        }

        var questionsStatusStrArr = questionsStatusStr.Split(new string[]{StatusPlayerPrefDelimiter}, StringSplitOptions.None);
        foreach (var questionStatusStr in questionsStatusStrArr)
        {
            var questionStatus = LCQuestionStatus.GenerateFromPlayerPrefString(questionStatusStr, StatusPlayerPrefSubDelimiter);

            if (questionStatus != null)
            {
                if (!questionStatusDictByProgramType[programType].ContainsKey(questionStatus.questionId))
                {
                    questionStatusDictByProgramType[programType].Add(questionStatus.questionId, questionStatus);
                }
                else
                {
                    // As with stages, the stored object is replaced, not updated in place.
                    questionStatusDictByProgramType[programType][questionStatus.questionId] = questionStatus;
                }
            }
            else
            {
                Debug.LogWarning("Having error when converting player prefs to question status. Return false.");
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Null is the marker that ApplyCachedStatus checks to tell that no status has been saved.
    /// </summary>
    private void ClearCurrentStatusPlayerPrefs(LCEnum.ProgramType programType)
    {
        switch (programType)
        {
            case LCEnum.ProgramType.Explorer:
                Singleton<AccountManager>.Instance.StagesStatus_EP = null;
                Singleton<AccountManager>.Instance.QuestionsStatus_EP = null;
                break;
            case LCEnum.ProgramType.FullVersion:
                Singleton<AccountManager>.Instance.StagesStatus_FullVersion = null;
                Singleton<AccountManager>.Instance.QuestionsStatus_FullVersion = null;
                break;
            case LCEnum.ProgramType.HourOfCode:
                Singleton<AccountManager>.Instance.StagesStatus_HOC = null;
                Singleton<AccountManager>.Instance.QuestionsStatus_HOC = null;
                break;
            case LCEnum.ProgramType.LearningKit:
                Singleton<AccountManager>.Instance.StagesStatus_LK = null;
                Singleton<AccountManager>.Instance.QuestionsStatus_LK = null;
                break;
            case LCEnum.ProgramType.CodingParty:
                Singleton<AccountManager>.Instance.StagesStatus_CP = null;
                Singleton<AccountManager>.Instance.QuestionsStatus_CP = null;
                break;
            default:
                Debug.LogWarning($"ClearCurrentStatusPlayerPrefs :: {programType} invalid. Nothing to clear in PlayerPrefs.");
                break;
        }
    }

    /// <summary>
    /// Loads the saved status for one program type into memory. Both saved strings must be
    /// non-null; otherwise it returns false without touching memory.
    /// </summary>
    public bool ApplyCachedStatus(LCEnum.ProgramType programType)
    {
        switch (programType)
        {
            case LCEnum.ProgramType.Explorer:
                if (Singleton<AccountManager>.Instance.StagesStatus_EP == null || Singleton<AccountManager>.Instance.QuestionsStatus_EP == null)
                {
                    Debug.Log($"Haven't saved status for {programType}before. Return false.");
                    return false;
                }
                break;
            case LCEnum.ProgramType.FullVersion:
                if (Singleton<AccountManager>.Instance.StagesStatus_FullVersion == null || Singleton<AccountManager>.Instance.QuestionsStatus_FullVersion == null)
                {
                    Debug.Log($"Haven't saved status for {programType}before. Return false.");
                    return false;
                }
                break;
            case LCEnum.ProgramType.HourOfCode:
                if (Singleton<AccountManager>.Instance.StagesStatus_HOC == null || Singleton<AccountManager>.Instance.QuestionsStatus_HOC == null)
                {
                    Debug.Log($"Haven't saved status for {programType}before. Return false.");
                    return false;
                }
                break;
            case LCEnum.ProgramType.LearningKit:
                if (Singleton<AccountManager>.Instance.StagesStatus_LK == null || Singleton<AccountManager>.Instance.QuestionsStatus_LK == null)
                {
                    Debug.Log($"Haven't saved status for {programType}before. Return false.");
                    return false;
                }
                break;
            case LCEnum.ProgramType.CodingParty:
                if (Singleton<AccountManager>.Instance.StagesStatus_CP == null || Singleton<AccountManager>.Instance.QuestionsStatus_CP == null)
                {
                    Debug.Log($"Haven't saved status for {programType}before. Return false.");
                    return false;
                }
                break;
            default:
                Debug.LogWarning($"ApplyCachedStatus :: {programType} invalid. No cached value to apply.");
                return false;
        }
        
        var isConverted = ConvertPlayerPrefsToStagesStatus(programType);
        // Questions are parsed only if the stages parsed, because && short-circuits.
        isConverted = isConverted && ConvertPlayerPrefsToQuestionsStatus(programType);

        if (isConverted)
            return true;

        Debug.LogWarning("Having error when converting player prefs to status. Clear status and player prefs.");
        // On any parse failure, the partly loaded status and the saved strings are both cleared,
        // so the same bad save is not read again.
        ClearAllStatus(true, programType);

        return false;
    }
    
    #endregion
    
    #endregion
}
