/*
 * Button that tints its own Image for each state and swaps to a separate sprite when disabled,
 * building on CustomBtnBase's state handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class NonInteractableSpriteBtn : CustomBtnBase
{
    public Color normalColor = new Color(1.00f, 1.00f, 1.00f);
    public Color highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f);
    public Color pressColor = new Color(0.78431374f, 0.78431374f, 0.78431374f);
    readonly Color disabledColor = Color.white;

    [Space(5)] public Sprite nonInteractableSprite;
    private Image btnImage;
    private Sprite interactableSprite;
    private Color btnImageBaseColor;

    /// <summary>
    /// Captures the sprite and color set in the editor, so every state is computed from these and
    /// not from the previous state's tint.
    /// </summary>
    protected override void Init()
    {
        btnImage = GetComponent<Image>();
        interactableSprite = btnImage.sprite;
        btnImageBaseColor = btnImage.color;
    }

    protected override void SetDisplay(BtnState btnState)
    {
        Sprite newSprite = interactableSprite;
        Color newColor = btnImageBaseColor;

        // Colors multiply per channel, alpha included. For a white base, Pressed gives about 0.784
        // gray at full alpha.
        switch (btnState)
        {
            case BtnState.Normal:
                {
                    newColor *= normalColor;
                    break;
                }

            case BtnState.Highlighted:
                {
                    newColor *= highlightedColor;
                    break;
                }

            case BtnState.Pressed:
                {
                    newColor *= pressColor;
                    break;
                }

            case BtnState.Disabled:
                {
                    // Disabled ignores the base color and shows the separate sprite untinted.
                    newSprite = nonInteractableSprite;
                    newColor = disabledColor;
                    break;
                }
        }

        btnImage.sprite = newSprite;
        btnImage.color = newColor;
    }
}
