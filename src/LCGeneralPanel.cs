/*
 * A StandardPanelBase panel that only toggles its GameObject. Show clears isReadyToDestroy before
 * activating. Hide deactivates, marks the panel ready to destroy, then runs AfterHidePanelAction.
 */
using UnityEngine;
using UnityEngine.UI;
using Dallatix.UI.StandardUI;

public class LCGeneralPanel : StandardPanelBase
{
    public override void SetAdditionalInfo(object[] additionalInfo)
    {

    }

    protected override void SetTitleActive(bool isShowTitle)
    {
        titleText.gameObject.SetActive(isShowTitle);
    }

    public override void Show()
    {
        isReadyToDestroy = false;
        gameObject.SetActive(true);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
        isReadyToDestroy = true;
        AfterHidePanelAction();
    }
}
