/*
 * Shows one page's thumbnail. Init sets the page number, clears the highlight and shows the
 * loading icon until SetImage supplies the texture. A click asks the edit-mode controller to jump
 * to that page.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextbookThumbnail : MonoBehaviour
{
    public int page;

    private TextbookEditModeController textbookEditModeController;

    public Text pageNumTxt;
    public Image highlightImage;
    public RawImage thumbNailImage;
    public GameObject loadingIcon;

    public AspectRatioFitter thumbnailAspectRatioFilter;

    public void Init(TextbookEditModeController textbookEditModeController, int page)
    {
        this.page = page;
        this.textbookEditModeController = textbookEditModeController;
        pageNumTxt.text = page.ToString();
        UnhighlightThumbnail();

        loadingIcon.SetActive(true);
    }

    public void SetImage(Texture2D texture)
    {
        thumbNailImage.texture = texture;

        // Hiding the icon marks the thumbnail as loaded. The aspect ratio follows the texture, so
        // an 800×600 texture gives about 1.333.
        loadingIcon.SetActive(false);

        // set aspect ratio
        thumbnailAspectRatioFilter.aspectRatio = (float)texture.width / texture.height;
    }

    public void HighlightThumbnail()
    {
        // Only alpha changes here; the highlight's RGB colour is kept.
        highlightImage.color = new Color(highlightImage.color.r, highlightImage.color.g, highlightImage.color.b, 255);
    }

    public void UnhighlightThumbnail()
    {
        highlightImage.color = new Color(highlightImage.color.r, highlightImage.color.g, highlightImage.color.b, 0);
    }

    public void OnThumbnailBtnClick()
    {
        textbookEditModeController.JumpToPage(page);

        AudioManager.Instance.PlayGeneralConfirmSFX();
    }
}
