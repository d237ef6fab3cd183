/*
 * Builds an alert popup from an AlertPopupDetails. It creates a StandardPanelBase from the
 * template, places that panel under panelBaseTransform, moves wholeContentObject into the panel's
 * content area, and then fills the title, content and buttons. Localized labels are gathered in
 * labelToKeyDict and labelToParamsDict during setup and resolved by a single
 * LanguageManager.SetWord call at the end of Init, so that call must stay last. Subclasses supply
 * the button instances and handle extra info. AfterHidePanelAction is registered with the panel as
 * its hide callback and destroys this object.
 */
using System;
using System.Collections.Generic;
using Dallatix.Core;
using Dallatix.UI.StandardUI;
using UnityEngine;
using UnityEngine.UI;

namespace Dallatix.UI.AlertPopup
{
    public abstract class AlertPopupViewControllerBase : MonoBehaviour
    {
        public Transform panelBaseTransform;

        public StandardPanelBase standardPanelTemplate;
        
        public GameObject wholeContentObject;
        
        [Header("Optional")]
        public Text titleText;

        [Space(10)]
        public Text contentText;

        public Transform buttonsContainerTransform;

        /// <summary>
        /// Filled by SetTitleAndContent and SetButton. Dictionary.Add throws on a repeated Text, so
        /// a second Init on the same instance would fail when it adds titleText or contentText
        /// again.
        /// </summary>
        protected Dictionary<Text, string> labelToKeyDict = new Dictionary<Text, string>();
        protected Dictionary<Text, string[]> labelToParamsDict = new Dictionary<Text, string[]>();

        protected StandardPanelBase standardPanelInstance;
        protected Transform standardPanelContentAreaTransform;

        protected List<AlertPopupButtonDetails> buttonDetailsList;
        private Vector3 buttonLocalScale;

        public void Init(AlertPopupDetails details, bool isBlockAndroidBackBtn)
        {
            // Create the panel instance from standardPanelTemplate
            CreatePanelInstance(details.title, details.panelAdditionalInfo);
            // standardPanelInstance is child of panelBaseTransform
            GameUtil.InsertChildrenListToParentTransform(panelBaseTransform
                , new List<Transform>() { standardPanelInstance.transform }, true);

            // The content area exists only after CreatePanelInstance, so the panel must be created
            // and parented before wholeContentObject is moved into it.
            standardPanelContentAreaTransform = standardPanelInstance.GetContentContainerTransform();
            // wholeContentObject is child of the standardPanelContentAreaTransform
            GameUtil.InsertChildrenListToParentTransform(standardPanelContentAreaTransform
                , new List<GameObject>() { wholeContentObject }, true);

            wholeContentObject.SetActive(true);

            SetTitleAndContent(details.title, details.content);
            SetButtons(details.buttonDetailsList);

            // The subclass hook runs only when there is at least one extra item, so
            // InitAdditionalInfo never receives null or an empty array.
            if (details.otherAdditionalInfo != null 
                && details.otherAdditionalInfo.Length != 0)
            {
                InitAdditionalInfo(details.otherAdditionalInfo);
            }

            SetLocalizationText();
        }

        protected abstract GameObject CreateButtonInstance(AlertPopupButtonDetails buttonDetails);

        protected abstract void InitAdditionalInfo(object[] additionalInfo);

        private void SetLocalizationText()
        {
            // These labels are resolved once here; unlike StandardPanelBase.SetLocalizedTitle,
            // this class does not subscribe to language changes.
            Singleton<LanguageManager>.Instance.SetWord(labelToKeyDict, labelToParamsDict, false);
        }


        /// <summary>
        /// Always sets up a localized panel title from a raw key; Init uses the
        /// AlertPopupTextDetails overload below instead.
        /// </summary>
        private void CreatePanelInstance(string titleStrKey, string[] titleStrParams = null, 
            object[] panelAdditionalInfo = null)
        {
            standardPanelInstance = Instantiate(standardPanelTemplate);
            standardPanelInstance.InitPanel_LocalizedTitle(titleStrKey, titleStrParams
                , panelAdditionalInfo, AfterHidePanelAction);
            standardPanelInstance.Show();
        }

        /// <summary>
        /// A null title sets up the panel with no title, which the panel's SetTitle hides. Literal
        /// text goes to InitPanel and keys go to InitPanel_LocalizedTitle. Every path registers
        /// AfterHidePanelAction as the hide callback.
        /// </summary>
        private void CreatePanelInstance(AlertPopupTextDetails title, object[] panelAdditionalInfo = null)
        {
            standardPanelInstance = Instantiate(standardPanelTemplate);
            if (title == null)
            {
                standardPanelInstance.InitPanel(null, panelAdditionalInfo, AfterHidePanelAction);
            }
            else
            {
                if (title.isNeedLocalization)
                {
                    standardPanelInstance.InitPanel_LocalizedTitle(title.strKey, title.strParams
                        , panelAdditionalInfo, AfterHidePanelAction);
                }
                else
                {
                    standardPanelInstance.InitPanel(title.strKey, panelAdditionalInfo, AfterHidePanelAction);
                }
            }
            standardPanelInstance.Show();
        }

        /// <summary>
        /// Key-only version: it only queues keys for SetWord and never writes literal text.
        /// </summary>
        private void SetTitleAndContent(string titleStrKey, string contentStrKey, string[] titleStrParams = null
            , string[] contentStrParams = null)
        {
            if (titleText != null)
            {
                if (titleStrKey == null || titleStrKey == "")
                {
                    HideTitle();
                }
                else
                {
                    labelToKeyDict.Add(titleText, titleStrKey);
                    if (titleStrParams != null)
                    {
                        labelToParamsDict.Add(titleText, titleStrParams);
                    }
                }
            }

            if (contentStrKey == null || contentStrKey == "")
            {
                HideContent();
            }
            else
            {
                labelToKeyDict.Add(contentText, contentStrKey);
                if (contentStrParams != null)
                {
                    labelToParamsDict.Add(contentText, contentStrParams);
                }
            }
        }

        /// <summary>
        /// Title and content follow the same rules. Null or empty text hides the label, a key is
        /// queued for SetWord, and literal text is written at once with the font for its stored
        /// language. The title is skipped when titleText is unassigned, but contentText is used
        /// directly and must be assigned.
        /// </summary>
        private void SetTitleAndContent(AlertPopupTextDetails title, AlertPopupTextDetails content)
        {
            if (titleText != null)
            {
                if (title == null || String.IsNullOrEmpty(title.strKey))
                {
                    HideTitle();
                }
                else
                {
                    if(title.isNeedLocalization)
                    {
                        labelToKeyDict.Add(titleText,title.strKey);
                        if(title.strParams != null)
                        {
                            labelToParamsDict.Add(titleText,title.strParams);
                        }
                    }
                    else
                    {
                        titleText.font = Singleton<LanguageManager>.Instance.GetFont(title.langType);
                        titleText.text = title.strKey;
                    }
                }
            }

            if (content == null || String.IsNullOrEmpty(content.strKey))
            {
                HideContent();
            }
            else
            {
                if(content.isNeedLocalization)
                {
                    labelToKeyDict.Add(contentText,content.strKey);
                    if(content.strParams != null)
                    {
                        labelToParamsDict.Add(contentText, content.strParams);
                    }
                }
                else
                {
                    contentText.font = Singleton<LanguageManager>.Instance.GetFont(content.langType);
                    contentText.text = content.strKey;
                }
            }
        }

        private void HideTitle()
        {
            if (titleText != null)
            {
                titleText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Unlike HideTitle there is no null check, because contentText is required.
        /// </summary>
        private void HideContent()
        {
            contentText.gameObject.SetActive(false);
        }

        /// <summary>
        /// The subclass creates each button, SetButton wires it, it is activated, and then all
        /// buttons are placed under buttonsContainerTransform together in list order. A null list
        /// throws at the foreach; an empty list adds no buttons.
        /// </summary>
        private void SetButtons(List<AlertPopupButtonDetails> buttonDetailsList)
        {
            this.buttonDetailsList = buttonDetailsList;
            List<GameObject> buttonList = new List<GameObject>();
            foreach (var buttonDetails in buttonDetailsList)
            {
                GameObject buttonInstance = CreateButtonInstance(buttonDetails);
                buttonList.Add(buttonInstance);
                SetButton(buttonInstance, buttonDetails);
                buttonInstance.SetActive(true);
            }
            GameUtil.InsertChildrenListToParentTransform(buttonsContainerTransform, buttonList, true);
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Destroys the whole popup, so nothing on it should be used after the panel has hidden,
        /// and then frees assets that are no longer referenced.
        /// </summary>
        protected virtual void AfterHidePanelAction()
        {
            gameObject.SetActive(false);
            Destroy(this.gameObject);
            Resources.UnloadUnusedAssets();
        }

        protected virtual void HidePanel()
        {
            standardPanelInstance.Hide();
        }

        /// <summary>
        /// Empty by default; subclasses can override it to play the sound for buttons with
        /// isConfirmSFX set.
        /// </summary>
        protected virtual void PlayConfirmSFX()
        {
            
        }

        /// <summary>
        /// Empty by default; used for buttons with isConfirmSFX false.
        /// </summary>
        protected virtual void PlayCancelSFX()
        {
            
        }

        /// <summary>
        /// Listeners are added in this order: sound, then the caller's ButtonClick, then HidePanel,
        /// so the callback runs before the panel starts to hide. The first Button and Text found
        /// among the instance's children are used. A null or empty textKey leaves the label as the
        /// prefab has it.
        /// </summary>
        protected virtual void SetButton(GameObject buttonInstance, AlertPopupButtonDetails buttonDetails)
        {
            Button btn = buttonInstance.GetComponentInChildren<Button>();
            Text btnText = buttonInstance.GetComponentInChildren<Text>();
            if (buttonDetails.textKey != null && buttonDetails.textKey != "")
            {
                labelToKeyDict.Add(btnText, buttonDetails.textKey);
            }
                
            if (buttonDetails.isConfirmSFX)
            {
                btn.onClick.AddListener(PlayConfirmSFX);
            }
            else
            {
                btn.onClick.AddListener(PlayCancelSFX);
            }
                

            if (buttonDetails.ButtonClick != null)
            {
                btn.onClick.AddListener(buttonDetails.ButtonClick);
            }

            if (buttonDetails.isHideOnClick)
            {
                btn.onClick.AddListener(HidePanel);
            }
        }
    }
}
