/// <summary>
/// The block language's vocabulary. The numbers of CommandActions, LoopTypeEnum and IfTypeEnum are
/// stored: CommandActions as the map JSON's preset "type" and limitation "typeId" and as the answer
/// JSON's "actionId", LoopTypeEnum as the loop count, IfTypeEnum as the answer's "condition".
/// Changing a number changes what is read from and sent to the server.
/// </summary>
public class CommandDetails
{
    /// <summary>
    /// Limitation typeId 13 is not a command: it caps the whole command list (LCMapDataInfo), so no
    /// action may take it.
    /// </summary>
    public enum CommandActions
    {
        /// <summary>
        /// An empty slot, e.g. in the pending-command list; never placed on a block.
        /// </summary>
        NotCommand = 0,
        Up = 1,
        Down = 2,
        Left = 3,
        Right = 4,
        Forward = 5,
        RotateLeft = 6,
        RotateRight = 7,
        Collect = 8,
        Jump = 9,
        Loop = 10,
        If = 11,
        /// <summary>
        /// Wait one step in place.
        /// </summary>
        Stop = 12,
        FunctionOne = 14,
        FunctionTwo = 15
    }

    /// <summary>
    /// The kind of block prefab an action is built with (CommandMapping.CommandTypeActionsDict ->
    /// GameSceneAssetRef's prefab list): a plain action block, a loop, an if, or a function call.
    /// </summary>
    public enum CommandType
    {
        Action,
        Loop,
        If,
        Function
    }

    /// <summary>
    /// Each value is the loop count itself; the infinite loop is 999.
    /// </summary>
    public enum LoopTypeEnum
    {
        LoopCountOne = 1,
        LoopCountTwo = 2,
        LoopCountThree = 3,
        LoopCountFour = 4,
        LoopCountFive = 5,
        LoopCountInfinity = 999
    }

    /// <summary>
    /// The if conditions, numbered 1 to 4 as the answer JSON's "condition" and the map's condition
    /// ids.
    /// </summary>
    public enum IfTypeEnum
    {
        GoodCrystal = 1,
        CanGoLeft = 2,
        CanGoRight = 3,
        CantGoForward = 4
    }
}
