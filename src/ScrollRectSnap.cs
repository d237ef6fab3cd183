using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages a horizontal ScrollRect of equally wide screens: NextPage and PrevPage move it to the
/// neighbouring screen's position. The page is read from the scroll position each time, so a page
/// reached by dragging counts too.
/// </summary>
public class ScrollRectSnap : MonoBehaviour
{
    public ScrollRect scrollRect;
    /// <summary>
    /// Number of screens (pages) in the content.
    /// </summary>
    public int screens = 1;

    public void NextPage()
    {
        SnapToScreen(GetCurrentScreen() + 1);
    }

    public void PrevPage()
    {
        SnapToScreen(GetCurrentScreen() - 1);
    }

    /// <summary>
    /// Screen i of n sits at the normalized position i / (n - 1), so 0 is the first and 1 the last.
    /// </summary>
    private int GetCurrentScreen()
    {
        if (screens <= 1)
        {
            return 0;
        }
        return Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * (screens - 1));
    }

    /// <summary>
    /// Out-of-range pages are clamped, so NextPage on the last page stays there.
    /// </summary>
    private void SnapToScreen(int screen)
    {
        if (screens <= 1)
        {
            scrollRect.horizontalNormalizedPosition = 0f;
            return;
        }
        screen = Mathf.Clamp(screen, 0, screens - 1);
        scrollRect.horizontalNormalizedPosition = (float)screen / (screens - 1);
    }
}
