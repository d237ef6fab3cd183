/*
 * Describes one piece of popup text: either a localization key with optional parameters, or
 * literal text with a language that picks its font. Objects are built only through the two static
 * factories, and each returns null for a null or empty string.
 */
using System;

namespace Dallatix.UI.AlertPopup
{
    public class AlertPopupTextDetails
    {
        public bool isNeedLocalization;
        public string strKey;
        public string[] strParams;
        public LanguageManager.LangType langType;

        /// <param name="strKey">locKey when isNeedLocalization = true;Text when isNeedLocalization = false</param>
        /// <param name="strParams">Use params to fill in the id of key</param>
        /// <param name="langType">LangType of Text</param>
        private AlertPopupTextDetails(bool isNeedLocalization,string strKey,string[] strParams = null,
            LanguageManager.LangType langType = LanguageManager.LangType.Undefined)
        {
            this.isNeedLocalization = isNeedLocalization;
            this.strKey = strKey;
            this.strParams = strParams;
            // Literal text with no language given takes the LanguageManager's current language at
            // creation time, so its font matches the language active when the popup was built.
            // Localized text keeps Undefined.
            if(!isNeedLocalization && langType == LanguageManager.LangType.Undefined)
            {
                this.langType = Singleton<LanguageManager>.Instance.Lang;
            }
            else
            {
                this.langType = langType;
            }
        }

        /// <summary>
        /// Because strParams is params, a call with only a key gets an empty array, not null, so
        /// the view controller still records it in labelToParamsDict.
        /// </summary>
        public static AlertPopupTextDetails CreateAlertPopupTextDetails_Localized(string strKey,params string[] strParams)
        {
            if(String.IsNullOrEmpty(strKey))
            {
                return null;
            }
            return new AlertPopupTextDetails(true, strKey, strParams);
        }

        public static AlertPopupTextDetails CreateAlertPopupTextDetails_NonLocalized(string str,LanguageManager.LangType langType = LanguageManager.LangType.Undefined)
        {
            if(String.IsNullOrEmpty(str))
            {
                return null;
            }
            return new AlertPopupTextDetails(false, str,null, langType);
        }
    }

}
