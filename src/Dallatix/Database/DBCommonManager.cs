using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Dallatix.Core;
using Dallatix.PixelLog;
using static Dallatix.Database.DBEnum;

namespace Dallatix.Database
{
    public static class DBCommonManager
    {
        /// <summary>
        /// Starts at the enum default NotReady; it is set by InitDB, by PrepareDB on a copy failure
        /// and by the final callback of PrepareAllDB.
        /// </summary>
        private static DBStatus currentDBStatus;

        /// <summary>
        /// Opened lazily by GetSqlDB and kept for the rest of the run; nothing in this class closes
        /// or resets them.
        /// </summary>
        private static SqliteDatabase plLogDB;
        private static SqliteDatabase gameDB;

        /// <summary>
        /// Per database, the ordered update script names: the entry at index i upgrades version i
        /// to i + 1, and the list count is the latest version. New scripts belong at the end,
        /// because reordering or removing entries would shift which script runs for an existing
        /// version.
        /// </summary>
        public static Dictionary<DBType, List<string>> UpdateSQLFileNameListDict = new Dictionary<DBType, List<string>>()
        {
            { DBType.PLLog, PixelLogDBUpdateDetails.PLLogDBUpdateSQLFileNameList},
            { DBType.GameDB, GameDBUpdateDetails.GameDBUpdateSQLFileNameList}
        };

        #region DB manage method

        /// <summary>
        /// Resets the status, then starts the preparation chain. The catch only covers exceptions
        /// raised while this call is on the stack. Whether the status reaches Ready before InitDB
        /// returns depends on when the copy and file-read callbacks run, so callers should read
        /// GetCurrentDBStatus.
        /// </summary>
        public static void InitDB()
        {
            currentDBStatus = DBStatus.NotReady;

            try
            {
                PrepareAllDB();
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                currentDBStatus = DBStatus.Failed;
            }
        }

        /// <summary>
        /// This method get the WRITABLE DB
        /// </summary>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static SqliteDatabase GetSqlDB(DBType dbType)
        {
            // Creates at most one SqliteDatabase per type on first request, always from the
            // persistent path, and returns null for an unknown type. Preparation only calls this
            // after the file exists there.
            switch (dbType)
            {
                case DBType.PLLog:
                    if (plLogDB == null)
                    {
                        plLogDB = new SqliteDatabase(GetDBPersistentPath(dbType));
                    }
                    return plLogDB;

                case DBType.GameDB:
                    if (gameDB == null)
                    {
                        gameDB = new SqliteDatabase(GetDBPersistentPath(dbType));
                    }

                    return gameDB;
                default:
                    return null;
            }
        }

        public static DBStatus GetCurrentDBStatus()
        {
            return currentDBStatus;
        }

        #endregion

        #region Common Statement

        /// <summary>
        /// Builds SELECT * with equality tests joined by AND, in the order string, int, then long
        /// entries. String values are quoted with each single quote doubled, and a null value
        /// becomes an empty literal; table and column names go in unchanged. For example, table t
        /// with string {name: a'b} and int {id: 5} gives SELECT * FROM t WHERE name = 'a''b' AND id
        /// = 5;
        /// </summary>
        public static string ConstructSimpleSelectAllStatement(string tableName, Dictionary<string, string> stringWhereClauseDict = null, Dictionary<string, int> intWhereClauseDict = null, Dictionary<string, long> longWhereClauseDict = null)
        {
            // Returned as is, apart from the closing semicolon, when no filter entries are given.
            string selectStatement = $"SELECT * FROM {tableName}";

            // Where clause
            if ((stringWhereClauseDict != null && stringWhereClauseDict.Count > 0) || (intWhereClauseDict != null && intWhereClauseDict.Count > 0) || (longWhereClauseDict != null && longWhereClauseDict.Count > 0))
            {
                // A where claus for each element
                List<string> whereElementList = new List<string>();

                // String where clause
                if (stringWhereClauseDict != null && stringWhereClauseDict.Count > 0)
                {
                    foreach (KeyValuePair<string, string> item in stringWhereClauseDict)
                    {
                        whereElementList.Add($"{item.Key} = '{item.Value?.Replace("'", "''")}'");
                    }
                }

                // int where clause
                if (intWhereClauseDict != null && intWhereClauseDict.Count > 0)
                {
                    foreach (KeyValuePair<string, int> item in intWhereClauseDict)
                    {
                        whereElementList.Add($"{item.Key} = {item.Value.ToString()}");
                    }
                }

                // long where clause
                if (longWhereClauseDict != null && longWhereClauseDict.Count > 0)
                {
                    foreach (KeyValuePair<string, long> item in longWhereClauseDict)
                    {
                        whereElementList.Add($"{item.Key} = {item.Value.ToString()}");
                    }
                }

                string whereClause = string.Join(" AND ", whereElementList.ToArray());
                selectStatement += $" WHERE {whereClause}";
            }

            // End with semi-colon
            selectStatement += ";";

            return selectStatement;
        }

        /// <summary>
        /// Lists columns and values in matching order, strings first, then ints, then longs, with
        /// the same quoting as the select builder. For example, table t with string {name: x} and
        /// long {ts: 10} gives INSERT INTO t (name, ts) VALUES ('x', 10);
        /// </summary>
        public static string ConstructSimpleInsertStatement(string tableName, Dictionary<string, string> stringInsertClauseDict = null, Dictionary<string, int> intInsertClauseDict = null, Dictionary<string, long> longInsertClauseDict = null)
        {
            string insertStatement = $"INSERT INTO {tableName}";

            // Insert clause
            if ((stringInsertClauseDict != null && stringInsertClauseDict.Count > 0) || (intInsertClauseDict != null && intInsertClauseDict.Count > 0) || (longInsertClauseDict != null && longInsertClauseDict.Count > 0))
            {
                // A insert claus for each element
                List<string> insertColList = new List<string>();
                // Kept in step with insertColList: each loop adds one column and its value
                // together, so both lists share an index.
                List<string> insertValueList = new List<string>();

                // String insert clause
                if (stringInsertClauseDict != null && stringInsertClauseDict.Count > 0)
                {
                    foreach (KeyValuePair<string, string> item in stringInsertClauseDict)
                    {
                        insertColList.Add(item.Key);
                        insertValueList.Add($"'{item.Value?.Replace("'", "''")}'");
                    }
                }

                // int insert clause
                if (intInsertClauseDict != null && intInsertClauseDict.Count > 0)
                {
                    foreach (KeyValuePair<string, int> item in intInsertClauseDict)
                    {
                        insertColList.Add(item.Key);
                        insertValueList.Add(item.Value.ToString());
                    }
                }

                // long insert clause
                if (longInsertClauseDict != null && longInsertClauseDict.Count > 0)
                {
                    foreach (KeyValuePair<string, long> item in longInsertClauseDict)
                    {
                        insertColList.Add(item.Key);
                        insertValueList.Add(item.Value.ToString());
                    }
                }

                string insertColStatement = string.Join(", ", insertColList.ToArray());
                string insertValueStatement = string.Join(", ", insertValueList.ToArray());

                insertStatement += $" ({insertColStatement}) VALUES ({insertValueStatement});";
            }
            else
            {
                insertStatement += $";";
            }

            return insertStatement;
        }

        /// <summary>
        /// Builds SET assignments and WHERE tests separately, each in the order string, int, then
        /// long, with string quoting as in the select builder; the two groups of dictionaries are
        /// independent. For example, table t with int update {score: 3} and string where {id: a}
        /// gives UPDATE t SET score = 3 WHERE id = 'a';
        /// </summary>
        public static string ConstructSimpleUpdateStatement(string tableName, Dictionary<string, string> stringUpdateClauseDict = null, Dictionary<string, int> intUpdateClauseDict = null, Dictionary<string, long> longUpdateClauseDict = null, Dictionary<string, string> stringWhereClauseDict = null, Dictionary<string, int> intWhereClauseDict = null, Dictionary<string, long> longWhereClauseDict = null)
        {
            List<string> updateValueList = new List<string>();
            List<string> whereList = new List<string>();

            if ((stringUpdateClauseDict != null && stringUpdateClauseDict.Count > 0) || (intUpdateClauseDict != null && intUpdateClauseDict.Count > 0) || (longUpdateClauseDict != null && longUpdateClauseDict.Count > 0))
            {
                // Update value clause

                // String Update value clause
                if (stringUpdateClauseDict != null && stringUpdateClauseDict.Count > 0)
                {
                    foreach (KeyValuePair<string, string> item in stringUpdateClauseDict)
                    {
                        updateValueList.Add($"{item.Key} = '{item.Value?.Replace("'", "''")}'");
                    }
                }

                // int Update value clause
                if (intUpdateClauseDict != null && intUpdateClauseDict.Count > 0)
                {
                    foreach (KeyValuePair<string, int> item in intUpdateClauseDict)
                    {
                        updateValueList.Add($"{item.Key} = {item.Value.ToString()}");
                    }
                }

                // long Update value clause
                if (longUpdateClauseDict != null && longUpdateClauseDict.Count > 0)
                {
                    foreach (KeyValuePair<string, long> item in longUpdateClauseDict)
                    {
                        updateValueList.Add($"{item.Key} = {item.Value.ToString()}");
                    }
                }
            }

            if ((stringWhereClauseDict != null && stringWhereClauseDict.Count > 0) || (intWhereClauseDict != null && intWhereClauseDict.Count > 0) || (longWhereClauseDict != null && longWhereClauseDict.Count > 0))
            {
                // Where clause

                // String where clause
                if (stringWhereClauseDict != null && stringWhereClauseDict.Count > 0)
                {
                    foreach (KeyValuePair<string, string> item in stringWhereClauseDict)
                    {
                        whereList.Add($"{item.Key} = '{item.Value?.Replace("'", "''")}'");
                    }
                }

                // int where clause
                if (intWhereClauseDict != null && intWhereClauseDict.Count > 0)
                {
                    foreach (KeyValuePair<string, int> item in intWhereClauseDict)
                    {
                        whereList.Add($"{item.Key} = {item.Value.ToString()}");
                    }
                }

                // long where clause
                if (longWhereClauseDict != null && longWhereClauseDict.Count > 0)
                {
                    foreach (KeyValuePair<string, long> item in longWhereClauseDict)
                    {
                        whereList.Add($"{item.Key} = {item.Value.ToString()}");
                    }
                }

            }

            string updateStatement = $"UPDATE {tableName}";
            if (updateValueList.Count > 0)
            {
                updateStatement += $" SET ";
                updateStatement += string.Join(", ", updateValueList.ToArray());
            }

            // Without where entries no WHERE clause is written, so the statement applies to every
            // row of the table.
            if (whereList.Count > 0)
            {
                updateStatement += $" WHERE ";
                updateStatement += string.Join(" AND ", whereList.ToArray());
            }

            updateStatement += $";";

            return updateStatement;
        }

        #endregion

        #region Private method

        /// <summary>
        /// Prepares PLLog first and only then GameDB, by passing the GameDB step as PLLog's
        /// completion callback. Ready is set in GameDB's completion, so both steps must finish
        /// first. If PLLog preparation fails, its callback never runs, which leaves GameDB
        /// unprepared and the status Failed.
        /// </summary>
        private static void PrepareAllDB()
        {
            Action onPLLogDBFinished = () =>
            {
                Action onGameDBFinished = () =>
                {
                    currentDBStatus = DBStatus.Ready;
                    Debug.Log("DB are ready in use");
                };

                PrepareDB(DBType.GameDB, onGameDBFinished);
            };

            PrepareDB(DBType.PLLog, onPLLogDBFinished);
        }

        /// <summary>
        /// Checks for the persistent file before copying so that the result can pick the branch
        /// afterwards: a freshly copied file is stamped with the latest version, while an existing
        /// one is upgraded by running update scripts.
        /// </summary>
        private static void PrepareDB(DBType dbType, Action onFinished)
        {
            bool isDBAlreadyExist = IsDBExistInLocal(dbType);

            Action<bool> onCopyFileFinished = (isSuccess) =>
             {
                 if (isSuccess)
                 {
                     // A new copy is marked latest without running any script, so the bundled file
                     // must already include every listed update; a change missing from the bundled
                     // file would never reach new installs.
                     if (isDBAlreadyExist)
                     {
                         // Exist
                         Action<bool> onUpdateFinished = (isUpdateSuccess) =>
                         {
                             if (onFinished != null)
                             {
                                 onFinished();
                             }
                         };

                         CheckUpdateDB(dbType, onUpdateFinished);
                     }
                     else
                     {
                         // Doesn't exist. Just set the current version to latest
                         SetToDBLatestVersion(dbType);
                         if (onFinished != null)
                         {
                             onFinished();
                         }
                     }
                 }
                 else
                 {
                     Debug.LogError($"{dbType} cannot be initialized. Please check.");
                     currentDBStatus = DBStatus.Failed;
                 }
             };

            // The copy is needed because the StreamingAssets file is read-only; all reads and
            // writes go to the persistent copy.
            if (isDBAlreadyExist == false)
            {
                // Since not exist in persistent data path, copy the file to persistent data path first.
                GameUtil.Instance.CopyLocalFile(GetDBStreamingAssetsPath(dbType), GetDBPersistentPath(dbType), false, onCopyFileFinished);
            }
            else
            {
                // An existing file skips the copy and reuses the same callback as a successful
                // copy.
                onCopyFileFinished(true);
            }
        }

        private static bool IsDBExistInLocal(DBType dbType)
        {
            if (File.Exists(GetDBPersistentPath(dbType)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any type other than PLLog falls back to the GameDB file name.
        /// </summary>
        private static string GetDBFileName(DBType dbType)
        {
            switch (dbType)
            {
                case DBType.PLLog:
                    return FrameworkConstant.PLLogDBName;

                case DBType.GameDB:
                    return "coding.db";

                default:
                    return "coding.db";
            }
        }

        /// <summary>
        /// The DB store in StreamingAssets and include in build. This path read only. Cannot write.
        /// </summary>
        /// <param name="dbType"></param>
        /// <returns></returns>
        private static string GetDBStreamingAssetsPath(DBType dbType)
        {
            return $"{Application.streamingAssetsPath}/{GetDBFileName(dbType)}";
        }

        /// <summary>
        /// Can read and write the DB.
        /// </summary>
        /// <param name="dbType"></param>
        /// <returns></returns>
        private static string GetDBPersistentPath(DBType dbType)
        {
            return $"{Application.persistentDataPath}/{GetDBFileName(dbType)}";
        }
        
        /// <summary>
        /// Update scripts live in a folder named after the database file, for example
        /// StreamingAssets/LocalDBUpdateSql/PLLog.db/&lt;script name&gt; for PLLog.
        /// </summary>
        private static string GetDBUpdateSqlFolderPath(DBType dbType)
        {
            return $"{Application.streamingAssetsPath}/{FrameworkConstant.LocalDBUpdateSqlFolderName}/{GetDBFileName(dbType)}";
        }

        #endregion

        #region Update DB Version method

        /// <summary>
        /// Treats the update list count as the latest version and compares it with the stored
        /// user_version. For example, with three scripts and a stored version of 1, the scripts at
        /// index 1 and 2 run and the version ends at 3. A stored version equal to or above the
        /// count runs nothing and reports success.
        /// </summary>
        private static void CheckUpdateDB(DBType dbType, Action<bool> onFinished)
        {
            Debug.Log("Start update local DB. DB Type : " + dbType.ToString());

            List<string> updateSqlList = new List<string>();
            if (UpdateSQLFileNameListDict.ContainsKey(dbType))
            {
                updateSqlList = UpdateSQLFileNameListDict[dbType];
            }
            int latestVersion = updateSqlList.Count;
            int currentVersion = GetDBVersion(dbType);

            if (currentVersion < latestVersion)
            {
                Debug.Log($"Current DB version = {currentVersion} and latest version = {latestVersion} . Need to update DB version");

                Action<bool> onUpdateVersionFinished = (isSuccess) =>
                {
                    if (isSuccess)
                    {
                        Debug.Log("Finished update local DB. DB Type : " + dbType.ToString());
                    }
                    else
                    {
                        Debug.LogError("Failed to update local DB. DB Type : " + dbType.ToString());
                    }

                    if (onFinished != null)
                    {
                        onFinished(isSuccess);
                    }
                };

                StartUpdateVersion(dbType, updateSqlList, currentVersion, latestVersion, onUpdateVersionFinished);
            }
            else
            {
                Debug.Log("Current DB version is latest. No need to update DB version");
                if (onFinished != null)
                {
                    onFinished(true);
                }
            }
        }

        private static int GetDBVersion(DBType dbType)
        {
            SqliteDatabase sqlDB = GetSqlDB(dbType);
            string query = "PRAGMA user_version";
            DataTable result = sqlDB.ExecuteQuery(query);
            Debug.Log($"DBVersion = {result.Rows[0]["user_version"]}");
            return int.Parse(result.Rows[0]["user_version"].ToString());
        }

        /// <summary>
        /// Writes the count of update scripts as the version, marking the database as needing none
        /// of them.
        /// </summary>
        private static void SetToDBLatestVersion(DBType dbType)
        {
            List<string> updateSqlList = new List<string>();
            if (UpdateSQLFileNameListDict.ContainsKey(dbType))
            {
                updateSqlList = UpdateSQLFileNameListDict[dbType];
            }
            int latestVersion = updateSqlList.Count;

            SetDBVersion(dbType, latestVersion);
        }

        private static void SetDBVersion(DBType dbType, int version)
        {
            SqliteDatabase sqlDB = GetSqlDB(dbType);
            string query = $"PRAGMA user_version = {version}";
            sqlDB.ExecuteQuery(query);
        }

        /// <summary>
        /// Runs one script per call and recurses from that script's completion callback, so scripts
        /// run strictly in order and each starts only after the previous one set its version.
        /// Because each finished step writes user_version, a failure stops the chain with the
        /// database at the last finished version, and the next CheckUpdateDB run resumes from
        /// there.
        /// </summary>
        private static void StartUpdateVersion(DBType dbType, List<string> updateSqlList, int fromVersion, int toVersion, Action<bool> onFinished)
        {
            if (fromVersion < toVersion)
            {
                // Guards the index into updateSqlList, so a target version above the list count
                // fails instead of throwing.
                if (fromVersion >= updateSqlList.Count)
                {
                    Debug.LogError($"Fail to update DB to version {fromVersion} . Version no exceed the update sql file count.");

                    if (onFinished != null)
                    {
                        onFinished(false);
                    }

                    return;
                }

                Action<bool> onUpdateFinished = (isSuccess) =>
               {
                   if (isSuccess)
                   {
                       // Update next version
                       StartUpdateVersion(dbType, updateSqlList, fromVersion + 1, toVersion, onFinished);
                   }
                   else
                   {
                       if (onFinished != null)
                       {
                           onFinished(false);
                       }
                   }
               };

                // The script at index fromVersion moves the database from fromVersion to
                // fromVersion + 1; for example, index 0 takes version 0 to 1.
                string sqlFileName = updateSqlList[fromVersion];
                string fullFilePath = $"{GetDBUpdateSqlFolderPath(dbType)}/{sqlFileName}";
                UpdateSQLFile(dbType, fullFilePath, fromVersion + 1, onUpdateFinished);
            }
            else
            {
                // Reach the LatestVersion, update finished.
                if (onFinished != null)
                {
                    onFinished(true);
                }
            }
        }

        /// <summary>
        /// Update DB version from current version and destination version (+1)
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="updateScriptFilePath"></param>
        /// <param name="destVersion"></param>
        /// <param name="onFinished"></param>
        private static void UpdateSQLFile(DBType dbType, string updateScriptFilePath, int destVersion, Action<bool> onFinished)
        {
            Debug.Log($"Try to update DB to version {destVersion}");
            // A null array from the file read is taken as a missing script, which fails this step
            // without changing the version.
            Action<string[]> onReadUpdateFileFinished = (textArray) =>
             {
                 if (textArray == null)
                 {
                     Debug.LogError($"Fail to update DB to version {destVersion} . Update script file does not exist : {updateScriptFilePath}");
                     if (onFinished != null)
                     {
                         onFinished(false);
                     }
                     return;
                 }

                 SqliteDatabase sqlDB = GetSqlDB(dbType);
                 // Each non-blank entry of the array is executed as its own statement, in array
                 // order; entries made only of whitespace are skipped.
                 foreach (string sql in textArray)
                 {
                     if (sql.Trim() != "")
                     {
                         sqlDB.ExecuteQuery(sql);
                     }
                 }

                 // Set only after all of the script's statements have run, so an exception partway
                 // through leaves the earlier version in place.
                 SetDBVersion(dbType, destVersion);

                 Debug.Log($"DB version updated to {destVersion}");
                 if (onFinished != null)
                 {
                     onFinished(true);
                 }
             };

            GameUtil.Instance.ReadStreamingAssetFile(updateScriptFilePath, true, onReadUpdateFileFinished);
        }

        #endregion
    }
}
