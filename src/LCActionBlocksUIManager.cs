using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Control each of the command panels that are existing
/// </summary>
public class LCActionBlocksUIManager : MonoBehaviour
{
    public GameObject commandLimitObject;
    public Image commandImage;
    public Text commandLimit;

    /// <summary>
    /// Hide the limit text box if is FOT
    /// </summary>
    public void HideLimitObject()
    {
        commandLimitObject.SetActive(false);
    }

    /// <summary>
    /// Display the command limit number
    /// </summary>
    /// <param name="limit"></param>
    public void SetCommandLimitText(int limit)
    {
        // Concat turns the int into its text form, e.g. 3 becomes "3".
        commandLimit.text = string.Concat(limit);
    }

    public void SetImageSprite(Sprite commandSprite)
    {
        commandImage.sprite = commandSprite;
    }

}
