/*
 * Serializable record of one student in a collaborative classroom, including whether that student
 * is already online.
 */
using Dallatix.Core;
using UnityEngine;
using SimpleJSON;

#pragma warning disable 0649

[System.Serializable]
public class CollaborativeClassroomStudentDetails
{
    public string uuid;
    
    public int amsID;

    public string name;

    public string studentID;

    public string deviceID;

    public string appVersion;

    public bool online;
}
