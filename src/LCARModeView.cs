using Dallatix.Tutorial;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View for the AR mode button and the base scale slider.
/// </summary>
public class LCARModeView : MonoBehaviour
{
    public Button arButton;
    public GameObject[] toggleIcon;
    public Slider baseSlider;

    /// <summary>
    /// Classroom mode and multiplayer always hide the button, whatever isShow says.
    /// </summary>
    public void ShowArModeButton(bool isShow)
    {
        if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
            arButton.gameObject.SetActive(false);
            return;
        }

        //LCARModeView can only be displayed in single player mode
        if (!GameDataCtx.isSinglePlayer)
        {
            arButton.gameObject.SetActive(false);
            return;
        }

        if (isShow)
        {
            arButton.gameObject.SetActive(true);
            // Showing the button also makes it and the slider interactable again.
            ChangeArModeInteractable(true);
        }
        else
        {
            arButton.gameObject.SetActive(false);
        }
    }

    public void ChangeArModeInteractable(bool isInteractable)
    {
        arButton.interactable = isInteractable;
        baseSlider.interactable = isInteractable;
    }

    public void SwitchArButtonOn(bool switchOn)
    {
    }
}
