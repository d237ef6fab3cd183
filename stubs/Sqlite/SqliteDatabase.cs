// Stand-in for the Unity SQLite wrapper that src uses (SqliteDatabase, DataTable, DataRow in the
// global namespace), run over Microsoft.Data.Sqlite. The wrapper's types stay global so that a file
// with `using System.Data;` (PLLog.cs) still finds these rather than System.Data's.
// Like the wrapper, each call opens the database file, runs the SQL and closes it again. A bare
// file name resolves under Application.persistentDataPath; a full path is used as it is. Column
// values come back as the wrapper gave them: INTEGER as int (long when it does not fit), REAL as
// double, TEXT as string, BLOB as byte[], NULL as null. SQL errors surface as
// Microsoft.Data.Sqlite.SqliteException.
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class SqliteDatabase
{
    private readonly string pathDB;

    public SqliteDatabase(string dbName)
    {
        // Path.Combine keeps a rooted dbName as it is.
        pathDB = Path.Combine(Application.persistentDataPath, dbName);
    }

    private SqliteConnection Open()
    {
        var builder = new SqliteConnectionStringBuilder
        {
            DataSource = pathDB,
            Mode = SqliteOpenMode.ReadWriteCreate,
            Pooling = false
        };
        var connection = new SqliteConnection(builder.ToString());
        connection.Open();
        return connection;
    }

    /// <summary>Runs the query and returns the rows of its first result set (none for a statement without rows).</summary>
    public DataTable ExecuteQuery(string query)
    {
        var dataTable = new DataTable();
        using (var connection = Open())
        using (var command = connection.CreateCommand())
        {
            command.CommandText = query;
            using (var reader = command.ExecuteReader())
            {
                var columns = new List<string>();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    columns.Add(reader.GetName(i));
                }
                while (reader.Read())
                {
                    var row = new DataRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[columns[i]] = ReadValue(reader, i);
                    }
                    dataTable.Rows.Add(row);
                }
            }
        }
        return dataTable;
    }

    public void ExecuteNonQuery(string query)
    {
        using (var connection = Open())
        using (var command = connection.CreateCommand())
        {
            command.CommandText = query;
            command.ExecuteNonQuery();
        }
    }

    /// <summary>Runs every statement of the script in turn.</summary>
    public void ExecuteScript(string script)
    {
        ExecuteNonQuery(script);
    }

    private static object ReadValue(SqliteDataReader reader, int ordinal)
    {
        if (reader.IsDBNull(ordinal))
        {
            return null;
        }
        object value = reader.GetValue(ordinal);
        if (value is long longValue && longValue >= int.MinValue && longValue <= int.MaxValue)
        {
            return (int)longValue;
        }
        return value;
    }
}

public class DataTable
{
    public List<DataRow> Rows { get; } = new List<DataRow>();
}

/// <summary>One result row keyed by column name; an unknown column gives null.</summary>
public class DataRow : Dictionary<string, object>
{
    public new object this[string column]
    {
        get
        {
            object value;
            return TryGetValue(column, out value) ? value : null;
        }
        set { base[column] = value; }
    }
}
