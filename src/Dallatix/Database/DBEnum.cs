/*
 * Groups the nested enums for database readiness, which database is meant, and a log's upload
 * state.
 */
namespace Dallatix.Database
{
    public class DBEnum
    {
        public enum DBStatus
        {
            NotReady,
            Ready,
            Failed
        }

        public enum DBType
        {
            PLLog,
            GameDB
        }

        public enum LogUploadStatus
        {
            NotYetUploaded,

            Uploaded,

            InProgress
        }
    }

}
