using UnityEngine;

namespace Dallatix
{
    /// <summary>
    /// Levelled log behind the CPLOG_* wrappers of LogableClass and LogableMonoBahaviour. Every
    /// record is printed to the Unity console with its level and category.
    /// </summary>
    public static class Log
    {
        public enum Category
        {
            General,
        }

        public enum Level
        {
            Trivial,
            Minor,
            Normal,
            Important,
            Critical,
        }

        public static void Record(Category category, Level level, string message)
        {
            Debug.Log("[" + level + "][" + category + "] " + message);
        }
    }
}
