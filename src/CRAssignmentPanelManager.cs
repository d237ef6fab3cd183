/*
 * Keeps the assignment panel's texts in the current language and hides the panel with a confirm
 * sound when it is closed.
 */
using UnityEngine;

public class CRAssignmentPanelManager : MonoBehaviour
{
    public CRAssignmentPanelUIManager uIManager;

    private void Start() 
    {
        LanguageManager.onLangChangeEvent += OnLangChange;

        // Called once here so the texts are set before any language change event arrives.
        OnLangChange();
    }

    private void OnDestroy() 
    {
        LanguageManager.onLangChangeEvent -= OnLangChange;
    }

    void OnLangChange()
    {
        uIManager.OnLangChanged();
    }

    public void OnCloseBtnClick()
    {
        gameObject.SetActive(false);
        AudioManager.Instance.PlayGeneralConfirmSFX();
    }
}
