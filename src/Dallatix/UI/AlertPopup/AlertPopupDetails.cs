/*
 * Bundles what an alert popup needs: for each button a label key, style, sound choice,
 * hide-on-click flag and click callback, plus title and content text details and two optional info
 * arrays. AlertPopupViewControllerBase.Init reads these objects to build the panel and its
 * buttons. The static factories build localized title and content from string keys, so a null or
 * empty key becomes a null text detail, and the view controller hides that label.
 */
using System;
using System.Collections.Generic;
using Dallatix.UI.StandardUI;
using UnityEngine.Events;

namespace Dallatix.UI.AlertPopup
{
    public class AlertPopupButtonDetails
    {
        public UnityAction ButtonClick;
        public string textKey;
        public StandardUIEnum.StandardButtonStyle buttonStyle;
        public bool isConfirmSFX;
        public bool isHideOnClick;

        public AlertPopupButtonDetails(string textKey, StandardUIEnum.StandardButtonStyle buttonStyle,
         bool isConfirmSFX = true, bool isHideOnClick = true, Action onButtonClick = null )
        {
            // Wraps the plain Action in a UnityAction so that SetButton can pass it to
            // Button.onClick.AddListener; a null callback stays null.
            UnityAction onButtonClickUnity = null;
            if(onButtonClick != null)
            {
                onButtonClickUnity = new UnityAction(onButtonClick);
            }
            Init(textKey, buttonStyle, isConfirmSFX, isHideOnClick, onButtonClickUnity);
        }

        private void Init(string textKey, StandardUIEnum.StandardButtonStyle buttonStyle, bool isConfirmSFX = true,
        bool isHideOnClick = true, UnityAction onButtonClick = null)
        {
            this.textKey = textKey;
            this.buttonStyle = buttonStyle;
            this.isHideOnClick = isHideOnClick;
            this.isConfirmSFX = isConfirmSFX;
            // Init runs only from the constructor, so ButtonClick starts null and the += leaves
            // exactly one handler; the null branch keeps it null, which SetButton checks before
            // adding a listener.
            if (onButtonClick == null)
            {
                ButtonClick = null;
            }
            else
            {
                ButtonClick += onButtonClick;
            }
        }
    }

    public class AlertPopupDetails
    {
        public AlertPopupTextDetails title;
        public AlertPopupTextDetails content;
        public List<AlertPopupButtonDetails> buttonDetailsList;
        public object[] panelAdditionalInfo;
        public object[] otherAdditionalInfo;

        public AlertPopupDetails(AlertPopupTextDetails title, AlertPopupTextDetails content, List<AlertPopupButtonDetails> buttonDetailsList
            , object[] panelAdditionalInfo = null, object[] otherAdditionalInfo = null)
        {
            this.title = title;
            this.content = content;
            this.buttonDetailsList = buttonDetailsList;
            this.panelAdditionalInfo = panelAdditionalInfo;
            this.otherAdditionalInfo = otherAdditionalInfo;
        }

        /// <summary>
        /// Keys without format parameters; a null or empty key gives a null title or content, which
        /// hides that label.
        /// </summary>
        public static AlertPopupDetails CreateLocalizedAlertPopupDetails(string titleKey, string contentKey
        , List<AlertPopupButtonDetails> buttonDetailsList, object[] panelAdditionalInfo = null, object[] otherAdditionalInfo = null)
        {
            var title = AlertPopupTextDetails.CreateAlertPopupTextDetails_Localized(titleKey);
            var content = AlertPopupTextDetails.CreateAlertPopupTextDetails_Localized(contentKey);
            return new AlertPopupDetails(title, content, buttonDetailsList, panelAdditionalInfo, otherAdditionalInfo);
        }

        /// <summary>
        /// Same as above, but each parameter array is stored as strParams for
        /// LanguageManager.SetWord to use when it resolves the key.
        /// </summary>
        public static AlertPopupDetails CreateLocalizedAlertPopupDetails(string titleKey, string[] titleStrParams, string contentKey
        , string[] contentStrParams, List<AlertPopupButtonDetails> buttonDetailsList, object[] panelAdditionalInfo = null, object[] otherAdditionalInfo = null)
        {
            var title = AlertPopupTextDetails.CreateAlertPopupTextDetails_Localized(titleKey, titleStrParams);
            var content = AlertPopupTextDetails.CreateAlertPopupTextDetails_Localized(contentKey, contentStrParams);
            return new AlertPopupDetails(title, content, buttonDetailsList, panelAdditionalInfo, otherAdditionalInfo);
        }
    }
}
