/*
 * Record of one ThunderGo question for a user: its JSON text, creation timestamp and integer
 * status flags. The parameterless constructor leaves defaults; the other sets id to -1 and both
 * flags to 0.
 */
using UnityEngine;

public class ThunderGoQuestion
{
    public int id;
    public int user_id;
    public string question_Json;
    public long timestamp;

    public int is_sent_to_server;
    public int is_question_solved;

    public ThunderGoQuestion()
    {

    }

    public ThunderGoQuestion(int user_id, string questionJson, long createTimestamp)
    {
        id = -1;    // no defined id yet
        this.user_id = user_id;
        question_Json = questionJson;
        timestamp = createTimestamp;
        is_sent_to_server = 0;
        is_question_solved = 0;
    }
}
