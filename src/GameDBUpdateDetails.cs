using System.Collections.Generic;

/// <summary>
/// Upgrade scripts for the game database (coding.db), read by DBCommonManager from
/// StreamingAssets/LocalDBUpdateSql/coding.db/. Script N upgrades version N to N+1, so entries
/// may only be appended.
/// </summary>
public class GameDBUpdateDetails
{
    public static List<string> GameDBUpdateSQLFileNameList = new List<string>() {
        "update_from_0_to_1.sql"
    };

    public GameDBUpdateDetails()
    {

    }
}
