/// <summary>
/// SpeedMatch start corner: the board side (Left or Right player) and the corner of that side's
/// board (ARBoardVariable.SPEEMATCH_STARTPOS_POSITION_DICT gives its position).
/// </summary>
public enum StartPos
{
    Left_BottomLeft,
    Left_BottomRight,
    Left_TopLeft,
    Left_TopRight,
    Right_BottomLeft,
    Right_BottomRight,
    Right_TopLeft,
    Right_TopRight
}
