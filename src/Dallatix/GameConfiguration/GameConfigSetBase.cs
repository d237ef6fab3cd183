/*
 * Holds one named set of game configuration values as public fields and exposes them through
 * reflection. Callers first get each field as a name plus a type category, then read or write it
 * by that same pair. Fields added by subclasses take part without extra code.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Dallatix.GameConfiguration
{
    public abstract class GameConfigSetBase
    {
        public string gameConfigSetName;
        public string overrideBundleId;
        public GameConfigBaseEnum.Environment environment;
        public string baseURL;
        public string plLogURL;
        public GameConfigBaseEnum.AnalyticsType analyticsType;
        public string analyticsTracker;
        public GameConfigBaseEnum.AndroidAppPlatform androidAppPlatform;
        public string hockeyAppIdAndroid;
        public string hockeyAppSecretAndroid;
        public string hockeyAppIdIOS;
        public string hockeyAppSecretIOS;
        public bool isUseAssetBundle;

        // -------- NOT FOR MODIFY BELLOW -------

        public Dictionary<string, GameConfigBaseEnum.GameConfigType> GetGameConfigSearchKeys()
        {
            Dictionary<string, GameConfigBaseEnum.GameConfigType> gameConfigDictionary = new Dictionary<string, GameConfigBaseEnum.GameConfigType>();

            // GetType() gives the runtime subclass, so its public fields are included too.
            // GetFields does not guarantee any order, so nothing should rely on the order of the
            // returned dictionary.
            FieldInfo[] fieldInfos = GetType().GetFields();

            foreach (FieldInfo fieldInfo in fieldInfos)
            {
                // The name check comes first so that this string field gets its own category
                // instead of String.
                if (fieldInfo.Name == "gameConfigSetName")
                {
                    gameConfigDictionary.Add(fieldInfo.Name, GameConfigBaseEnum.GameConfigType.GameConfigSetName);
                }
                else if (fieldInfo.FieldType == typeof(string))
                {
                    // Contains matches the suffix anywhere in the name, and Replace removes every
                    // occurrence. For example, apiKey_CustomString becomes the key apiKey. Add
                    // throws if a plain field named apiKey also exists, because both give the same
                    // key.
                    if (fieldInfo.Name.Contains("_CustomString"))
                    {
                        string fieldName = fieldInfo.Name.Replace("_CustomString", "");
                        gameConfigDictionary.Add(fieldName, GameConfigBaseEnum.GameConfigType.CustomString);
                    }
                    else
                    {
                        gameConfigDictionary.Add(fieldInfo.Name, GameConfigBaseEnum.GameConfigType.String);
                    }

                }
                else if (fieldInfo.FieldType.IsEnum)
                {
                    gameConfigDictionary.Add(fieldInfo.Name, GameConfigBaseEnum.GameConfigType.Enum);
                }
                else if (fieldInfo.FieldType == typeof(bool))
                {
                    gameConfigDictionary.Add(fieldInfo.Name, GameConfigBaseEnum.GameConfigType.Bool);
                }
            }
            // Fields of any other type, such as int or float, match no branch and are absent from
            // the result.
            return gameConfigDictionary;
        }

        public object GetFieldValue(string fieldName, GameConfigBaseEnum.GameConfigType gameConfigType)
        {
            string tempFieldName = fieldName;
            if (gameConfigType == GameConfigBaseEnum.GameConfigType.CustomString)
            {
                // Adding the suffix back reverses the stripping done in GetGameConfigSearchKeys. A
                // key from that dictionary, given with its category, therefore finds the right
                // field.
                tempFieldName += "_CustomString";
            }
            // GetField returns null when no public field has this name, and GetValue then throws
            // NullReferenceException.
            return this.GetType().GetField(tempFieldName).GetValue(this);
        }

        public void SetFieldValue(string fieldName, GameConfigBaseEnum.GameConfigType gameConfigType, object fieldValue)
        {
            string tempFieldName = fieldName;
            if (gameConfigType == GameConfigBaseEnum.GameConfigType.CustomString)
            {
                tempFieldName += "_CustomString";
            }
            // SetValue throws if fieldValue cannot be assigned to the field's type, for example a
            // string given for a bool field.
            this.GetType().GetField(tempFieldName).SetValue(this, fieldValue);
        }
    }

}
