/*
 * Holds a two-sided board of question and answer objects, each with a grid position and an id. The
 * constructor sorts every side's lists by id, and the Remove methods delete objects by id from
 * those lists. GetQAObjectById searches the board and then the collected lists, so objects taken
 * off the board can still be found. Static tables give each side's allowed cells and id sets.
 * ToString draws both sides on 5 by 5 grids with player markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class QuestionAndAnswer
{
    public Position position;
    public bool isQuestion;
    public int id;

    public QuestionAndAnswer(Position position, bool isQuestion, int id)
    {
        this.position = position;
        this.isQuestion = isQuestion;
        this.id = id;
    }
}

public class Board
{
    /// <summary>
    /// Both arrays are indexed by side, 0 or 1. ToString and GetQAObjectById loop over exactly two
    /// sides.
    /// </summary>
    public List<QuestionAndAnswer>[] arrayOfQuestionListBySide;
    public List<QuestionAndAnswer>[] arrayOfAnswerListBySide;
    public List<QuestionAndAnswer>[] answersTrim;
    public int numberOfQuestions;
    public List<QuestionAndAnswer> collectedQuestionList;
    public List<QuestionAndAnswer> collectedAnswerList;

    public Board(List<QuestionAndAnswer>[] arrayOfQuestionListBySide,
        List<QuestionAndAnswer>[] arrayOfAnswerListBySide)
    {
        this.arrayOfQuestionListBySide = arrayOfQuestionListBySide;
        // The sorted copy is written back into the caller's array, so the array passed in also
        // ends up ordered by id. For example, ids 13, 12 become 12, 13.
        for (int i = 0; i < this.arrayOfQuestionListBySide.Length; i++)
        {
            this.arrayOfQuestionListBySide[i] = this.arrayOfQuestionListBySide[i].OrderBy(u => u.id).ToList();
        }
        this.arrayOfAnswerListBySide = arrayOfAnswerListBySide;
        for (int i = 0; i < this.arrayOfAnswerListBySide.Length; i++)
        {
            this.arrayOfAnswerListBySide[i] = this.arrayOfAnswerListBySide[i].OrderBy(u => u.id).ToList();
        }
        // Clone copies only the array, so each answersTrim entry is the same List object as the
        // answer array's entry for that side until either slot is reassigned.
        answersTrim = (List<QuestionAndAnswer>[])this.arrayOfAnswerListBySide.Clone();
        // Set to 4 whatever the lists hold, matching the four ids per side in the id tables.
        numberOfQuestions = 4;
        collectedQuestionList = new List<QuestionAndAnswer>();
        collectedAnswerList = new List<QuestionAndAnswer>();
    }

    //have to do below functions, because i cannot use .clone on question list
    public void RemoveQuestionObjById(int questionId, int side)
    {
        // FindIndex returns -1 for an unknown id, so a missing id is ignored. With duplicate ids,
        // only the first match is removed.
        int targetIndex = arrayOfQuestionListBySide[side].FindIndex(u => u.id == questionId);
        if (targetIndex > -1)
            arrayOfQuestionListBySide[side].RemoveAt(targetIndex);
    }

    public void RemoveAnswerObjById(int answerId, int side)
    {
        int targetIndex = arrayOfAnswerListBySide[side].FindIndex(u => u.id == answerId);
        if (targetIndex > -1)
            arrayOfAnswerListBySide[side].RemoveAt(targetIndex);
        // Searched separately so the id is also removed when this slot holds a different list from
        // the answer array.
        int trimTargetIndex = answersTrim[side].FindIndex(u => u.id == answerId);
        if (trimTargetIndex > -1)
            answersTrim[side].RemoveAt(trimTargetIndex);
    }

    /// <summary>
    /// Rows run from y = 4 down to 0. Each row shows side 0's five cells, then a "  ||  "
    /// separator, then side 1's five cells, with no newline after the last row. Within a cell, a
    /// player marker takes precedence over a question ("Q" plus id), then an answer ("A" plus id),
    /// then "__".
    /// </summary>
    public string ToString(
        GameMapGeneralInfo.PlayerPositionAndDirection[] arrayOfPlayersPosAndDir = null)
    {
        string answer = "";

        for (int y = 4; y > -1; y--)
        {
            for (int s = 0; s < 2; s++)
            {
                for (int x = 0; x < 5; x++)
                {
                    Position checkPos = new Position(x, y);

                    // The player array index doubles as the side, so player 0 is drawn only on
                    // side 0. For example, player 1 at (2, 4) facing Left puts "< " in the third
                    // cell after the separator on the top row.
                    if (arrayOfPlayersPosAndDir != null &&
                        s < arrayOfPlayersPosAndDir.Length &&
                        arrayOfPlayersPosAndDir[s].position == checkPos)
                    {
                        string str = "";
                        switch (arrayOfPlayersPosAndDir[s].direction)
                        {
                            case GameMapGeneralInfo.Direction.Up:
                                str = "^ ";
                                break;
                            case GameMapGeneralInfo.Direction.Left:
                                str = "< ";
                                break;
                            case GameMapGeneralInfo.Direction.Down:
                                str = "v ";
                                break;
                            case GameMapGeneralInfo.Direction.Right:
                                str = " >";
                                break;
                        }
                        answer += Dallatix.Core.GameUtil.CPStringReplace("[{1}]", str);
                        continue;
                    }

                    var blockObj = arrayOfQuestionListBySide[s].Find(u => u.position == checkPos);

                    if (blockObj != null)
                    {
                        answer += Dallatix.Core.GameUtil.CPStringReplace("[{1}]", "Q" + blockObj.id);
                        continue;
                    }

                    blockObj = arrayOfAnswerListBySide[s].Find(u => u.position == checkPos);
                    if (blockObj != null)
                    {
                        answer += Dallatix.Core.GameUtil.CPStringReplace("[{1}]", "A" + blockObj.id);
                    }
                    else
                    {
                        answer += Dallatix.Core.GameUtil.CPStringReplace("[{1}]", "__");
                    }
                }

                if (s < 1)
                    answer += "  ||  ";
            }

            if (y > 0)
                answer += "\n";
        }

        return answer;
    }

    public static readonly List<Position>[] ARRAY_OF_QAOBJECT_POS_LIST_BY_SIDE =
    {
        new List<Position>
        {
            new Position(0, 1),
            new Position(1, 1),
            new Position(1, 3),
            new Position(2, 2),
            new Position(2, 4),
            new Position(3, 0),
            new Position(3, 2),
            new Position(3, 3)
        },
        new List<Position>
        {
            new Position(0, 2),
            new Position(1, 1),
            new Position(1, 3),
            new Position(2, 1),
            new Position(2, 4),
            new Position(3, 0),
            new Position(3, 2),
            new Position(4, 3)
        },
    };

    /// <summary>
    /// Side 0 owns question ids 12 to 15 and side 1 owns 8 to 11, while answers use 0 to 3 and 4 to
    /// 7. All sixteen ids are therefore distinct.
    /// </summary>
    public static readonly List<int>[] ARRAY_OF_QUESTION_ID_LIST_BY_SIDE =
    {
        new List<int> { 12, 13, 14, 15 },
        new List<int> { 8, 9, 10, 11 },
    };

    public static readonly List<int>[] ARRAY_OF_ANSWER_ID_LIST_BY_SIDE =
    {
        new List<int> { 0, 1, 2, 3 },
        new List<int> { 4, 5, 6, 7 },
    };

    /// <summary>
    /// Returns false at the first cell outside the side's allowed list. An empty list returns true.
    /// </summary>
    public static bool ValidateQAObjectPosition(List<Position> listOfPos, int side)
    {
        foreach (Position p in listOfPos)
        {
            if (!ValidateQAObjectPosition(p, side))
                return false;
        }

        return true;
    }

    public static bool ValidateQAObjectPosition(Position position, int side)
    {
        return ARRAY_OF_QAOBJECT_POS_LIST_BY_SIDE[side].Contains(position);
    }

    /// <summary>
    /// Searches side 0, then side 1, then the collected list of the same kind. Returns the first
    /// match, or null if the id appears nowhere.
    /// </summary>
    public QuestionAndAnswer GetQAObjectById(int objId, bool isQuestionObj)
    {
        QuestionAndAnswer answer = null;
        for (int i = 0; i < 2; i++)
        {
            if (isQuestionObj)
                answer = arrayOfQuestionListBySide[i].Find(u => u.id == objId);
            else
                answer = arrayOfAnswerListBySide[i].Find(u => u.id == objId);

            if (answer != null)
                return answer;
        }

        if (isQuestionObj)
            answer = collectedQuestionList.Find(u => u.id == objId);
        else
            answer = collectedAnswerList.Find(u => u.id == objId);
        return answer;
    }

    public List<Position> GetQuestionPositionList(int side)
    {
        // Positions come out in id order, because the constructor sorted the list and removals
        // keep the remaining order.
        return arrayOfQuestionListBySide[side].Select(u => u.position).ToList();
    }
}
