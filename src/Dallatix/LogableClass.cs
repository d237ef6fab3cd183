using System;
using System.Reflection;

namespace Dallatix
{
    // ! ----- Since PellazoModules use Dallatix.Log, Log need to be put in the Dallatix namespace

    public class LogableClass
    {
        /// <summary>
        /// Each wrapper adds the calling class and method to the message, then records it at the
        /// matching level.
        /// </summary>
        protected static void CPLOG_Trace(string message, Log.Category cat = Log.Category.General)
        {
            Log.Record(cat, Log.Level.Trivial, AddClassMethodToMsg(message));
        }
        protected static void CPLOG_Minor(string message, Log.Category cat = Log.Category.General)
        {
            Log.Record(cat, Log.Level.Minor, AddClassMethodToMsg(message));
        }
        protected static void CPLOG_Normal(string message, Log.Category cat = Log.Category.General)
        {
            Log.Record(cat, Log.Level.Normal, AddClassMethodToMsg(message));
        }
        protected static void CPLOG_Important(string message, Log.Category cat = Log.Category.General)
        {
            Log.Record(cat, Log.Level.Important, AddClassMethodToMsg(message));
        }
        protected static void CPLOG_Critical(string message, Log.Category cat = Log.Category.General)
        {
            Log.Record(cat, Log.Level.Critical, AddClassMethodToMsg(message));
        }

        /// <summary>
        /// Frame 2 is the real caller only when this is reached through exactly one wrapper. A
        /// direct call names the caller's caller instead.
        /// </summary>
        public static string AddClassMethodToMsg(string message)
        {
            var msg = message;
            // Any failure while reading the stack leaves the message unchanged instead of
            // throwing.
            try
            {
                // Because message is wrapped by the local function, need to get mothed info from StackTrace Frame(2)
                // Frame(0): stacktrace local function
                // Frame(1): local function
                // Frame(2): calling function

                // Get calling method
                MethodBase methodBase = new System.Diagnostics.StackTrace().GetFrame(2).GetMethod();
                // Get calling class
                string className = methodBase.ReflectedType.Name;
                msg = className + "." + methodBase.Name + " : " + message;
            }
            catch (Exception)
            {
            }

            return msg;
        }


    }
}
