/*
 * Gives Unity components the same five levelled logging helpers as LogableClass, each sending its
 * level and category to Log.Record after LogableClass.AddClassMethodToMsg adds the caller's class
 * and method name to the front of the message.
 */
using UnityEngine;

namespace Dallatix
{
    // ! ----- Since PellazoModules use Dallatix.Log, Log need to be put in the Dallatix namespace
    public class LogableMonoBahaviour : MonoBehaviour
    {
        /// <summary>
        /// Category defaults to General. The name prefix is read two stack frames above
        /// AddClassMethodToMsg, so these helpers must be called directly from the method that
        /// should be named, not through a further wrapper.
        /// </summary>
        protected static void CPLOG_Trace(string message, Log.Category cat = Log.Category.General)
        {
            Log.Record(cat, Log.Level.Trivial, LogableClass.AddClassMethodToMsg(message));
        }
        protected static void CPLOG_Minor(string message, Log.Category cat = Log.Category.General)
        {
            Log.Record(cat, Log.Level.Minor, LogableClass.AddClassMethodToMsg(message));
        }
        protected static void CPLOG_Normal(string message, Log.Category cat = Log.Category.General)
        {
            Log.Record(cat, Log.Level.Normal, LogableClass.AddClassMethodToMsg(message));
        }
        protected static void CPLOG_Important(string message, Log.Category cat = Log.Category.General)
        {
            Log.Record(cat, Log.Level.Important, LogableClass.AddClassMethodToMsg(message));
        }
        protected static void CPLOG_Critical(string message, Log.Category cat = Log.Category.General)
        {
            Log.Record(cat, Log.Level.Critical, LogableClass.AddClassMethodToMsg(message));
        }
    }

}
