/*
 * Lists the standard button styles by colour, in two sets marked by the LC and SOD suffixes.
 */
using UnityEngine;

public class StandardUIEnum {
    public enum StandardButtonStyle {
        GeneralYellow_LC            = 0
        , GeneralWhite_LC           = 1
        , GeneralBlue_LC            = 2
        , GeneralBlack_SOD          = 3
        , GeneralRed_SOD            = 4
        , GeneralGreen_SOD          = 5
        , GeneralBrown_SOD          = 6
    }
}
