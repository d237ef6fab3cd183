/// <summary>
/// Which local queue an entire-trial log goes to, and the extra details a queue needs.
/// </summary>
public class EntireTrialLogging
{
    /// <summary>
    /// Normal trials go to entire_trial_log; special-event trials (e.g. a campaign) go to
    /// entire_trial_log_sp_event, tagged with their event id.
    /// </summary>
    public enum LogType
    {
        Normal,
        SpecialEvent
    }

    public abstract class AdditionalInfo
    {
    }

    public class SPEventAdditionalInfo : AdditionalInfo
    {
        private string eventId;

        public SPEventAdditionalInfo(string eventId)
        {
            this.eventId = eventId;
        }

        public string GetEventId()
        {
            return eventId;
        }
    }
}
