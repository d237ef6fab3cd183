/// <summary>
/// One played question: a row of entire_trial_log (or its special-event twin) and the source of
/// the result bodies sent to the server. GameUtil.ConvertToClass maps the table's columns onto
/// these public fields by name, ignoring case, so the field names follow the columns.
/// </summary>
public class EntireTrial
{
    public int id;
    public int user_id;
    /// <summary>
    /// A numeric question id, or the unique id of a creative-space question.
    /// </summary>
    public string question_id;
    /// <summary>
    /// The question's id inside its question group; -1 when it has none.
    /// </summary>
    public int qiqg_id = -1;
    public string status;
    /// <summary>
    /// A JSON object whose members are merged into the uploaded result.
    /// </summary>
    public string trials_json;
    public string difficulty;
    /// <summary>
    /// Unix seconds of the play.
    /// </summary>
    public long timestamp;
    /// <summary>
    /// An APICallHandler.SendToServerStatus value; a new trial is NotYetSent (0).
    /// </summary>
    public int is_sent_to_server;

    public EntireTrial()
    {
    }

    public EntireTrial(int userId, string questionId, int qiqgId, string status, string trialsJson, string difficulty, long timestamp)
    {
        this.user_id = userId;
        this.question_id = questionId;
        this.qiqg_id = qiqgId;
        this.status = status;
        this.trials_json = trialsJson;
        this.difficulty = difficulty;
        this.timestamp = timestamp;
    }

    /// <summary>
    /// Creative-space results: the question is named by its unique id, and there is no user,
    /// question group or difficulty.
    /// </summary>
    public EntireTrial(string questionId, string status, string trialsJson, long timestamp)
    {
        this.question_id = questionId;
        this.status = status;
        this.trials_json = trialsJson;
        this.timestamp = timestamp;
    }

    public bool GetIsValidQuestionInQuestionGroupId()
    {
        return qiqg_id > 0;
    }
}
