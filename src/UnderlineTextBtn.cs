/*
 * Button that tints a Text and its underline Image together for each state, building on
 * CustomBtnBase's event handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnderlineTextBtn : CustomBtnBase
{
    public Color normalColor = new Color(1.00f, 1.00f, 1.00f);
    public Color highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f);
    public Color pressColor = new Color(0.78431374f, 0.78431374f, 0.78431374f);
    public Color disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f);

    [Space(5)] public Text btnText;
    public Image underlineImage;
    private Color textBaseColor;
    private Color underlineImageBaseColor;

    /// <summary>
    /// Base colors are captured once, so each state multiplies these and not a previously tinted
    /// color.
    /// </summary>
    protected override void Init()
    {
        textBaseColor = btnText.color;
        underlineImageBaseColor = underlineImage.color;
    }

    protected override void SetDisplay(BtnState btnState)
    {
        Color newTextColor = textBaseColor;
        Color newUnderlineColor = underlineImageBaseColor;

        // Both parts get the same per-channel multiply. Only the Disabled tint carries reduced
        // alpha, about 0.5. White text becomes (0.784, 0.784, 0.784, 0.502) when disabled, so the
        // button both dims and turns half transparent.
        switch (btnState)
        {
            case BtnState.Normal:
                {
                    newTextColor *= normalColor;
                    newUnderlineColor *= normalColor;
                    break;
                }

            case BtnState.Highlighted:
                {
                    newTextColor *= highlightedColor;
                    newUnderlineColor *= highlightedColor;
                    break;
                }

            case BtnState.Pressed:
                {
                    newTextColor *= pressColor;
                    newUnderlineColor *= pressColor;
                    break;
                }

            case BtnState.Disabled:
                {
                    newTextColor *= disabledColor;
                    newUnderlineColor *= disabledColor;
                    break;
                }
        }

        btnText.color = newTextColor;
        underlineImage.color = newUnderlineColor;
    }
}
