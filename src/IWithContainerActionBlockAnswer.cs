/// <summary>
/// A placed block with a pop-up container of settings (the loop count buttons, the if
/// conditions). The command manager keeps the one that is open and closes it when another panel
/// takes the focus.
/// </summary>
public interface IWithContainerActionBlockAnswer
{
    /// <summary>
    /// isClosedByClick true also writes the micro-behaviour log of the close.
    /// </summary>
    void CloseContainerPanel(bool isClosedByClick = true);
}
