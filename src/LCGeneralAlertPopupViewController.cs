/*
 * Alert popup variant that picks a button prefab by style and later destroys itself.
 * CreateButtonInstance maps the three LC button styles to their templates and falls back to the
 * yellow template for any other style. ActionAfterBlurToClear waits until the standard panel
 * reports that it is ready to be destroyed, then destroys the popup and unloads unused assets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dallatix.UI.AlertPopup;

public class LCGeneralAlertPopupViewController : AlertPopupViewControllerBase
{
    public GameObject generalYellowButtonTemplate;
    public GameObject generalWhiteButtonTemplate;
    public GameObject generalBlueButtonTemplate;

    protected override GameObject CreateButtonInstance(AlertPopupButtonDetails buttonDetails)
    {
        switch (buttonDetails.buttonStyle)
        {
            case StandardUIEnum.StandardButtonStyle.GeneralYellow_LC:
                return Instantiate(generalYellowButtonTemplate);
            case StandardUIEnum.StandardButtonStyle.GeneralWhite_LC:
                return Instantiate(generalWhiteButtonTemplate);
            case StandardUIEnum.StandardButtonStyle.GeneralBlue_LC:
                return Instantiate(generalBlueButtonTemplate);
            default:
                return Instantiate(generalYellowButtonTemplate);
        }
    }

    /// <summary>
    /// Takes no extra information; any values passed in are ignored.
    /// </summary>
    protected override void InitAdditionalInfo(object[] additionalInfo)
    {
    }

    #region Animation Callback
    private void ActionAfterBlurToClear()
    {
        StartCoroutine(ActionAfterBlurToClearCoroutine());
    }

    private IEnumerator ActionAfterBlurToClearCoroutine()
    {
        // WaitUntil checks the condition once per frame, so destruction waits as many frames as
        // the panel needs.
        yield return new WaitUntil(() => { return standardPanelInstance.GetIsReadyToDestroy(); });

        // Destroy this popUp!
        Destroy(gameObject);

        Resources.UnloadUnusedAssets();
    }
    #endregion
}
