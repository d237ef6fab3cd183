/*
 * Drives the terms-and-privacy panel. Show opens the view with its accept toggle locked until the
 * view reports the content is ready, and the toggle state then gates the accept button.
 */
using System;
using UnityEngine;

public class TNCPanelManager : MonoBehaviour
{
	private Action panelClosedAction = null;

	public TNCPanelView view;

	private bool isAccepted = false;

	public void Show(bool isForceAccept, Action onPanelClosed = null)
	{
		if (!isForceAccept)
		{
			PLLogManager.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Terms and Privacy", "tap_Open_TnP");
		}

		isAccepted = false;
		panelClosedAction = onPanelClosed;

		view.SetAcceptToggleInteractable(false);
		view.Show(isForceAccept, false, OnShowViewSuccess);
	}

	private void Hide()
	{
		view.Hide();
	}

	private void ConfirmAccept()
	{
		// Stores the cached terms version as the user's accepted version. This path hides the
		// panel without invoking panelClosedAction.
		AccountManager.Instance.UserAcceptedTNCPPVersion = AccountManager.Instance.CachedTNCPPVersion;
	}

	private void OnShowViewSuccess()
	{
		view.SetAcceptToggleInteractable(true);
	}

	public void OnAcceptToggleClick(bool isOn)
	{
		isAccepted = isOn;
		view.SetAcceptDisplay(isOn);
	}

	public void OnAcceptBtnClick()
	{
		if (isAccepted)
		{
			PLLogManager.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Terms and Privacy", "tap_Continue_TnP");
			ConfirmAccept();
			Hide();
		}
	}

	public void OnCloseBtnClick()
	{
		PLLogManager.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Terms and Privacy", "tap_Close_TnP");
		Hide();

		// The callback is cleared after running so a second close doesn't call it again.
		if (panelClosedAction != null)
		{
			panelClosedAction();
			panelClosedAction = null;
		}
	}
}
