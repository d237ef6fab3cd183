using System.Collections.Generic;

/// <summary>
/// Fixed tables about the actions of CommandDetails: which ones the player plays on the map, which
/// hold child blocks, their language keys, their palette order and the prefab kind they use.
/// </summary>
public static class CommandMapping
{
    /// <summary>
    /// Language key of the word shown on a block. Every action that can be put on a block needs an
    /// entry, since the lookup uses the indexer. Both function blocks share "FUNCTION"; the block
    /// appends " 1" or " 2".
    /// </summary>
    public static readonly Dictionary<CommandDetails.CommandActions, string> CommandActionLangKeyDict = new Dictionary<CommandDetails.CommandActions, string>()
    {
        { CommandDetails.CommandActions.Up, "NORTH" },
        { CommandDetails.CommandActions.Down, "SOUTH" },
        { CommandDetails.CommandActions.Left, "WEST" },
        { CommandDetails.CommandActions.Right, "EAST" },
        { CommandDetails.CommandActions.Forward, "FORWARD" },
        { CommandDetails.CommandActions.RotateLeft, "TURN_LEFT" },
        { CommandDetails.CommandActions.RotateRight, "TURN_RIGHT" },
        { CommandDetails.CommandActions.Collect, "COLLECT" },
        { CommandDetails.CommandActions.Jump, "JUMP" },
        { CommandDetails.CommandActions.Stop, "STOP" },
        { CommandDetails.CommandActions.Loop, "LOOP" },
        { CommandDetails.CommandActions.If, "IF" },
        { CommandDetails.CommandActions.FunctionOne, "FUNCTION" },
        { CommandDetails.CommandActions.FunctionTwo, "FUNCTION" }
    };

    /// <summary>
    /// Actions whose block holds a list of child blocks.
    /// </summary>
    public static readonly List<CommandDetails.CommandActions> WithChildCommandActionList = new List<CommandDetails.CommandActions>()
    {
        CommandDetails.CommandActions.Loop,
        CommandDetails.CommandActions.If
    };

    /// <summary>
    /// Order of the palette in the game scene (the order of the command labels in
    /// GameLanguageManager, then the if and function blocks). A level's action that is missing
    /// here is never shown.
    /// </summary>
    public static readonly List<CommandDetails.CommandActions> CommandActionListInGameSceneDisplayOrder = new List<CommandDetails.CommandActions>()
    {
        CommandDetails.CommandActions.Up,
        CommandDetails.CommandActions.Down,
        CommandDetails.CommandActions.Left,
        CommandDetails.CommandActions.Right,
        CommandDetails.CommandActions.Forward,
        CommandDetails.CommandActions.RotateLeft,
        CommandDetails.CommandActions.RotateRight,
        CommandDetails.CommandActions.Jump,
        CommandDetails.CommandActions.Stop,
        CommandDetails.CommandActions.Collect,
        CommandDetails.CommandActions.Loop,
        CommandDetails.CommandActions.If,
        CommandDetails.CommandActions.FunctionOne,
        CommandDetails.CommandActions.FunctionTwo
    };

    /// <summary>
    /// Prefab kind of each action; the lookup uses the indexer, so every action put on a block
    /// needs an entry.
    /// </summary>
    public static readonly Dictionary<CommandDetails.CommandActions, CommandDetails.CommandType> CommandTypeActionsDict = new Dictionary<CommandDetails.CommandActions, CommandDetails.CommandType>()
    {
        { CommandDetails.CommandActions.Up, CommandDetails.CommandType.Action },
        { CommandDetails.CommandActions.Down, CommandDetails.CommandType.Action },
        { CommandDetails.CommandActions.Left, CommandDetails.CommandType.Action },
        { CommandDetails.CommandActions.Right, CommandDetails.CommandType.Action },
        { CommandDetails.CommandActions.Forward, CommandDetails.CommandType.Action },
        { CommandDetails.CommandActions.RotateLeft, CommandDetails.CommandType.Action },
        { CommandDetails.CommandActions.RotateRight, CommandDetails.CommandType.Action },
        { CommandDetails.CommandActions.Collect, CommandDetails.CommandType.Action },
        { CommandDetails.CommandActions.Jump, CommandDetails.CommandType.Action },
        { CommandDetails.CommandActions.Stop, CommandDetails.CommandType.Action },
        { CommandDetails.CommandActions.Loop, CommandDetails.CommandType.Loop },
        { CommandDetails.CommandActions.If, CommandDetails.CommandType.If },
        { CommandDetails.CommandActions.FunctionOne, CommandDetails.CommandType.Function },
        { CommandDetails.CommandActions.FunctionTwo, CommandDetails.CommandType.Function }
    };

    /// <summary>
    /// True for the actions the player character performs on the map (moves, turns, jump, collect,
    /// wait); false for the control blocks (loop, if, function calls) and NotCommand.
    /// </summary>
    public static bool CheckIsPlayerActionType(CommandDetails.CommandActions commandAction)
    {
        CommandDetails.CommandType commandType;
        return CommandTypeActionsDict.TryGetValue(commandAction, out commandType) && commandType == CommandDetails.CommandType.Action;
    }
}
