/*
 * Drives the in-game buttons and collaboration overlays. In single-player games outside ACG mode
 * it restores the pause and speed buttons and swaps which speed button is visible. In
 * collaboration it shows the ready-go canvas with its sound and hides it when the simulation
 * starts. It also shows the try-again button when the animation ends and hides it when that button
 * is used.
 */
using UnityEngine;
using UnityEngine.UI;
using static InGameManager;

public class InGameUIManager : MonoBehaviour
{
    public GameObject fastForwardButton_x1;
    public GameObject fastForwardButton_x2;

    public GameObject pauseButton;
    public GameObject tryAgainButton;
    
    [Header("Collaboration")]
    [Space(5)]
    public GameObject readyGoCanvas;

    public void ResetGameButtons()
    {
        // Reset restores normal speed: x1 shown, x2 hidden, and all three buttons made clickable
        // again.
        if (GameDataCtx.isSinglePlayer && GameDataCtx.CurrentInGameGameMode != GameDataCtx.InGameGameMode.ACG)
        {
            pauseButton.SetActive(true);
            fastForwardButton_x1.SetActive(true);
            fastForwardButton_x2.SetActive(false);

            UpdateGameEndButtonStatus(true);
        }
    }

    private void UpdateGameEndButtonStatus(bool isEnabled)
    {
        // Each of the three objects must carry a Button component, or GetComponent returns null
        // and this throws.
        pauseButton.GetComponent<Button>().interactable = isEnabled;
        fastForwardButton_x1.GetComponent<Button>().interactable = isEnabled;
        fastForwardButton_x2.GetComponent<Button>().interactable = isEnabled;
    }

    public void SetAnimationSpeed(int animSpeed)
    {
        if (GameDataCtx.isSinglePlayer && GameDataCtx.CurrentInGameGameMode != GameDataCtx.InGameGameMode.ACG) // no animation speed for ACG
        {
            // Only one speed button is visible at a time; values other than 1 and 2, such as 0 or
            // 3, fall back to the x1 state.
            switch (animSpeed)
            {
                case 1:

                    fastForwardButton_x1.SetActive(true);
                    fastForwardButton_x2.SetActive(false);

                    break;

                case 2:

                    fastForwardButton_x1.SetActive(false);
                    fastForwardButton_x2.SetActive(true);

                    break;

                default:
                    fastForwardButton_x1.SetActive(true);
                    fastForwardButton_x2.SetActive(false);
                    break;
            }
        }
    }

    public void CollaborationReadyToStartSimulation()
    {
        readyGoCanvas.SetActive(true);
        AudioManager.instance.PlayReadyGo();
    }

    public void CollaborationStartSimulation()
    {
        readyGoCanvas.SetActive(false);
    }

    public void CollaborationAnimationEnd()
    {
        tryAgainButton.SetActive(true);
    }

    public void CollaborationTryAgainButton()
    {
        tryAgainButton.SetActive(false);
    }
}
