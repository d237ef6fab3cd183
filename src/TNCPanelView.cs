/*
 * Renders the terms panel in either an embedded web view or a plain text view, sets up its
 * buttons, toggle and localized labels, and reports back through a callback once the content is
 * shown. Show picks the view type, configures the controls for forced or optional acceptance, and
 * then starts the SetTNCContent coroutine. Hide stops that coroutine and tears down any web view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TNCPanelView : MonoBehaviour
{
	private enum ViewType
	{
		UniWebView, UIText
	}

	public GameObject wholePanelObject;
	public GameObject closeBtn;
	public GameObject acceptToggleBase;
	public Toggle acceptToggle;
	public CustomBtnBase acceptBtn;

	[Header("UniWebView - Android / iOS")]
	public RectTransform uniWebViewRectTransform;
	private UniWebView uniWebView;
	public GameObject uniWebViewLoadingObject;

	[Header("UIText - Windows")]
	public RectTransform uiTextViewRectTransform;

	[Header("Localization")]
	public Text titleText;
	public Text acceptDescText;
	public Text acceptBtnText;

	private System.Action onShowViewSuccess;
	private ViewType runtimeViewType;

	private void OnDestroy()
	{
		if (uniWebView)
		{
			uniWebView.OnPageFinished -= OnPageLoaded_UniWebView;
		}
	}

	/// <summary>
	/// In forced mode the toggle is reset to off and the accept button is disabled. The close
	/// button appears only when acceptance is optional; the toggle and accept button appear only
	/// when it is forced.
	/// </summary>
	public void Show(bool isForceAccept, bool isDefaultToggleInteractable, System.Action onShowViewSuccess = null)
	{
		UpdateViewType();

		if (isForceAccept)
		{
			SetAcceptToggleInteractable(isDefaultToggleInteractable);
			SetAcceptDisplay(false, true);
		}

		closeBtn.SetActive(!isForceAccept);
		acceptToggleBase.SetActive(isForceAccept);
		acceptBtn.gameObject.SetActive(isForceAccept);

		SetLocalization();
		StartCoroutine(SetTNCContent(onShowViewSuccess));

		wholePanelObject.SetActive(true);
	}

	public void Hide()
	{
		// Stops a pending content coroutine so a load started by Show can't finish after the panel
		// is hidden. The web view is unsubscribed before it is destroyed.
		StopAllCoroutines();
		if (uniWebView)
		{
			uniWebView.OnPageFinished -= OnPageLoaded_UniWebView;
			Destroy(uniWebView);
			uniWebView = null;
			Resources.UnloadUnusedAssets();
		}

		wholePanelObject.SetActive(false);
	}

	public void SetAcceptToggleInteractable(bool isInteractable)
	{
		acceptToggle.interactable = isInteractable;
	}

	/// <summary>
	/// Sets only the button and leaves the toggle untouched; TNCPanelManager.OnAcceptToggleClick
	/// calls it with the toggle's new state. The private overload, when passed true, also sets
	/// isOn, which in Unity UI raises the toggle's value-changed event.
	/// </summary>
	public void SetAcceptDisplay(bool isAccept)
	{
		SetAcceptDisplay(isAccept, false);
	}

	private void SetAcceptDisplay(bool isAccept, bool isNeedToControlToggle)
	{
		//Set to true to run toggle
		if (isNeedToControlToggle)
		{
			acceptToggle.isOn = isAccept;
		}

		acceptBtn.SetIsInteractable(isAccept);
	}

	private void SetLocalization()
	{
		// Dictionary.Add throws if two of these fields refer to the same Text.
		Dictionary<Text, string> hashTable = new Dictionary<Text, string>();

		hashTable.Add(titleText, "TNC_TITLE");
		hashTable.Add(acceptDescText, "TNC_ACCEPT_DESC");
		hashTable.Add(acceptBtnText, "TNC_ACCEPT_BTN_TEXT");

		LanguageManager.instance.SetWord(hashTable);
	}

	private void UpdateViewType()
	{
		// The type is set to UIText here, so SetTNCContent takes the text path and invokes the
		// success callback straight away.
		runtimeViewType = ViewType.UIText;
		uniWebViewRectTransform.gameObject.SetActive(runtimeViewType == ViewType.UniWebView);
		uiTextViewRectTransform.gameObject.SetActive(runtimeViewType == ViewType.UIText);
	}

	private IEnumerator SetTNCContent(System.Action onShowViewSuccess = null)
	{
		this.onShowViewSuccess = onShowViewSuccess;

		string tncHTMLPath = GameManager.GetTNCPPURLForDisplay();

		switch (runtimeViewType)
		{
			case ViewType.UniWebView:
				{
					ShowLoading();
					// Shows the loading object and waits half a second before creating the web
					// view. The component is created and configured once, then reused with a fresh
					// frame and load on later calls.
					yield return new WaitForSeconds(0.5f);

					if (uniWebView == null)
					{
						uniWebView = gameObject.AddComponent<UniWebView>();
						uniWebView.ReferenceRectTransform = uniWebViewRectTransform;
						uniWebView.SetBackButtonEnabled(false);
						uniWebView.SetZoomEnabled(false);
						uniWebView.SetShowToolbar(false, false, true, false);
						uniWebView.SetBouncesEnabled(false);
						uniWebView.SetLoadWithOverviewMode(true);
						uniWebView.SetShowSpinnerWhileLoading(false);
						uniWebView.BackgroundColor = Color.clear;

						uniWebView.OnPageFinished += OnPageLoaded_UniWebView;
					}

					uniWebView.UpdateFrame();
					uniWebView.Load(tncHTMLPath);
					uniWebView.Show();
					break;
				}
			case ViewType.UIText:
				{
					CommonPageLoadedAction();
					break;
				}
		}
	}

	private void ShowLoading()
	{
		switch (runtimeViewType)
		{
			case ViewType.UniWebView:
				{
					uniWebViewLoadingObject.SetActive(true);
					break;
				}
		}
	}

	/// <summary>
	/// Hides the loading object and then reports success, the same way the text path does.
	/// </summary>
	private void OnPageLoaded_UniWebView(UniWebView webView, int statusCode, string url)
	{
		uniWebViewLoadingObject.SetActive(false);
		CommonPageLoadedAction();
	}

	private void CommonPageLoadedAction()
	{
		if (onShowViewSuccess != null)
		{
			onShowViewSuccess();
		}
	}
}
