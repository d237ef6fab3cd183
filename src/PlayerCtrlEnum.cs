/*
 * Holds enums for player control type and animation finish status.
 */
using UnityEngine;

public class PlayerCtrlEnum : MonoBehaviour
{
    public enum ControlType
    {
        InControl,
        Robot
    }

    public enum AnimFinishStatus
    {
        GoNext,
        Stop,
        Reset
    }
}
