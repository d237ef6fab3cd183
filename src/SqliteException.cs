/*
 * Exception type carrying only a message, for SQLite errors.
 */
using System;
using UnityEngine;

public class SqliteException : Exception
{
    
    public SqliteException(string message)
        :  base(message)
    {
    }
}
