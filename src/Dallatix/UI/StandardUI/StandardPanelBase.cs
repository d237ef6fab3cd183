/*
 * Base for panels with a title and a content container. One of the two init methods sets the
 * title, passes extra info to the subclass and stores a callback for after hiding; only the first
 * init call takes effect. A localized title is kept in the label dictionaries, and the panel
 * subscribes once to LanguageManager.onLangChangeEvent so the title is resolved again on each
 * language change until OnDestroy unsubscribes. Subclasses decide how showing, hiding and title
 * visibility look.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dallatix.UI.StandardUI
{
    public abstract class StandardPanelBase : MonoBehaviour
    {

        protected Dictionary<Text, string> labelToKeyDict = new Dictionary<Text, string>();
        protected Dictionary<Text, string[]> labelToParamsDict = new Dictionary<Text, string[]>();

        protected bool isAddedLangChangedEvent = false;
        protected bool isTitleShown = false;
        protected bool isReadyToDestroy = false;
        public Transform contentContainerTransform;
        [Header("Optional")]
        public Text titleText;

        private bool isInitialized = false;
        /// <summary>
        /// The event is private, so subclasses fire it through AfterHidePanelAction.
        /// </summary>
        private event Action AfterHidePanelEvent;

        public abstract void SetAdditionalInfo(object[] additionalInfo);

        protected abstract void SetTitleActive(bool isShowTitle);

        public abstract void Show();

        public abstract void Hide();

        private void OnDestroy()
        {
            if (isAddedLangChangedEvent)
            {
                LanguageManager.onLangChangeEvent -= OnLangChanged;
            }
        }

        public Transform GetContentContainerTransform()
        {
            return contentContainerTransform;
        }

        public void InitPanel_LocalizedTitle(string titleStrKey, string[] titleStrParams = null
            , object[] additionalInfo = null, Action onPanelRequestToHide = null)
        {
            // Guarded by isInitialized: any later init call, from either method, is ignored
            // together with its callback.
            if (!isInitialized)
            {
                isInitialized = true;
                SetLocalizedTitle(titleStrKey, titleStrParams);
                SetAdditionalInfo(additionalInfo);
                if (onPanelRequestToHide != null)
                {
                    AfterHidePanelEvent += onPanelRequestToHide;
                }
            }
        }

        public void InitPanel(string titleStr, object[] additionalInfo = null, Action onPanelRequestToHide = null)
        {
            if (!isInitialized)
            {
                isInitialized = true;
                SetTitle(titleStr);
                SetAdditionalInfo(additionalInfo);
                if (onPanelRequestToHide != null)
                {
                    AfterHidePanelEvent += onPanelRequestToHide;
                }
            }
        }

        public void SetTitle(string titleStr)
        {
            if (titleText == null)
            {
                return;
            }
            if (titleStr == null || titleStr == "")
            {
                HideTitle();
                return;
            }

            // Literal titles use GetFont() with no language argument, unlike the alert popup's
            // literal text, which passes its stored language.
            titleText.font = Singleton<LanguageManager>.Instance.GetFont();
            titleText.text = titleStr;

            ShowTitle();
        }

        public void SetLocalizedTitle(string titleStrKey, string[] titleStrParams = null)
        {
            if (titleText == null)
            {
                return;
            }
            // Earlier entries are removed first so the Add calls below cannot throw when the title
            // is set again; an empty key therefore also clears the old localized title before
            // hiding it.
            if (labelToKeyDict.ContainsKey(titleText))
            {
                labelToKeyDict.Remove(titleText);
            }
            if (labelToParamsDict.ContainsKey(titleText))
            {
                labelToParamsDict.Remove(titleText);
            }

            if (titleStrKey == null || titleStrKey == "")
            {
                HideTitle();
                return;
            }

            ShowTitle();
            labelToKeyDict.Add(titleText, titleStrKey);
            if (titleStrParams != null)
            {
                labelToParamsDict.Add(titleText, titleStrParams);
            }

            if (!isAddedLangChangedEvent)
            {
                LanguageManager.onLangChangeEvent += OnLangChanged;
                isAddedLangChangedEvent = true;
            }
            // Applies the key now instead of waiting for the next language change.
            OnLangChanged();
        }

        protected void OnLangChanged()
        {
            Singleton<LanguageManager>.Instance.SetWord(labelToKeyDict, labelToParamsDict, false);
        }

        protected void AfterHidePanelAction()
        {
            // Null when no init call registered a callback.
            if (AfterHidePanelEvent != null)
            {
                AfterHidePanelEvent();
            }
        }

        private void ShowTitle()
        {
            isTitleShown = true;
            SetTitleActive(isTitleShown);
        }

        private void HideTitle()
        {
            isTitleShown = false;
            SetTitleActive(isTitleShown);
        }

        public bool GetIsReadyToDestroy()
        {
            return isReadyToDestroy;
        }
    }
}
