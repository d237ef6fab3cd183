/*
 * Learning-center language button that shows its selected state by toggling an indicator object.
 */
using UnityEngine;

public class LCLanguageButton : LanguageButtonBase
{
    public GameObject indicator;

    public override void SetSelected(bool isSelected)
    {
        // The indicator is only activated or deactivated; the button stays clickable either way.
        indicator.SetActive(isSelected);
    }
}
