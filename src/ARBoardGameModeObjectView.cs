/*
 * Renders one game-mode card. It localizes the card's labels, shows or hides the focus-only
 * elements according to focus and lock, and maps a 0–1 focus value to the card's scale and image
 * brightness. The scale limits are fixed in Awake from the screen ratio, before any display update
 * uses them.
 */
using System.Collections.Generic;
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;
public class ARBoardGameModeObjectView : MonoBehaviour
{
    public Image gameModeImage;

    public CustomBtnBase startButton;
    public GameObject comingSoonObj;


    public GameObject backgroundLightEffectObj;

    public Image[] dimPanelImages;
    static readonly Color ClearBaseColor = Color.white;
    static readonly Color DimBaseColor = new Color(0.33f, 0.33f, 0.33f, 1f);
    const float MinDimFactor = 0.25f;
    const float MaxDimFactor = 1f;


    public Text gameModeTitleText;
    public Text gameDescriptionText;
    public Text startText;
    public Text comingSoonText;
    public string gameModeTitleStringKey = "";
    public string gameDescriptionStringKey = "";

    private Dictionary<Text, string> labelToKeyDict = new Dictionary<Text, string>();

    const float StageNameTextWidthBufferFactor = 1.1f;
    const float StageNameBaseWidthBuffer = 370f;
    const float MinStageNameBaseWidth = 1300f;

    public const float FOCUS_SCALE_FACTOR = 0.9f;
    public const float NON_FOCUS_SCALE_FACTOR = 0.6f;

    const float DRAG_SCALING_FACTOR = 0.6667f;

    float nonFocusScalingFactor;
    float focusScalingFactor = 0.675f;

    void Awake() {
        InitObjectScaleFactor();
    }

    void Start()
    {

        // Registers the label keys, subscribes to language changes and applies the current
        // language at once. OnDestroy removes the handler from the static event.
        labelToKeyDict.Add(gameModeTitleText, gameModeTitleStringKey);
        labelToKeyDict.Add(gameDescriptionText, gameDescriptionStringKey);
        labelToKeyDict.Add(startText, "START");
        labelToKeyDict.Add(comingSoonText, "COMING_SOON");

        LanguageManager.onLangChangeEvent += OnLangChanged;
        OnLangChanged();
        
    }

    void OnDestroy()
    {
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }


    public void OnLangChanged()
    {
        LanguageManager.Instance.SetWord(labelToKeyDict);
    }
    /// <summary>
    /// With a 1.78 reference ratio on a 1.33 screen, the focus scale rises from 0.675 to 0.9 and
    /// the non-focus scale becomes 0.6. Wider screens keep 0.675 and 0.45.
    /// </summary>
    private void InitObjectScaleFactor()
    {
        float actualViewRatio = (float)Screen.width / (float)Screen.height;
        float rawCanvasViewRatio = gameObject.transform.root.GetComponent<CanvasScaler>().referenceResolution.x / gameObject.transform.root.GetComponent<CanvasScaler>().referenceResolution.y;
        if (actualViewRatio < rawCanvasViewRatio)
        {
            focusScalingFactor *= (rawCanvasViewRatio / actualViewRatio);
        }
        nonFocusScalingFactor = focusScalingFactor * DRAG_SCALING_FACTOR;
    }

    /// <summary>
    /// A negative interpolation, which is the default, updates visibility and interactivity but
    /// leaves scale and brightness unchanged. StartSwiping relies on this.
    /// </summary>
    public void UpdateDisplay(bool isFocus, bool isLocked, float interpolation = -1f)
    {
        ShowFocusDisplay(isFocus, isLocked);
        SetButtonInteractable(isFocus);


        if (interpolation >= 0f)
        {
            UpdateWithInterpolation(interpolation, isLocked);
        }
    }

    /// <summary>
    /// The start button and light effect need focus and no lock. The coming-soon object needs focus
    /// and a lock.
    /// </summary>
    void ShowFocusDisplay(bool isFocus, bool isLocked)
    {
        gameModeTitleText.gameObject.SetActive(isFocus);
        gameDescriptionText.gameObject.SetActive(isFocus);
        startButton.gameObject.SetActive(isFocus && !isLocked);
        comingSoonObj.gameObject.SetActive(isFocus && isLocked);
        backgroundLightEffectObj.SetActive(isFocus && !isLocked);
    }

    public void SetButtonInteractable(bool isInteractable)
    {
        startButton.SetIsInteractable(isInteractable);
        gameModeImage.GetComponent<Button>().interactable = isInteractable;
    }
    #region scaling
    public void UpdateWithInterpolation(float interpolation, bool isLocked)
    {
        SetDimMagnitude(interpolation, isLocked);


        float desiredScaleFactor = GetScaleFactor(interpolation);
        gameObject.transform.localScale = new Vector3(desiredScaleFactor, desiredScaleFactor, desiredScaleFactor);
    }
    public void SetDimMagnitude(float interpolation, bool isLocked)
    {
        // Brightness goes from 1 at full focus (0.25 if locked) down to 0.25 at none. An unlocked
        // card at 0.5 gets Lerp(1, 0.25, 0.5) = 0.625.
        float dimValue = Mathf.Lerp(isLocked ? MinDimFactor : MaxDimFactor, MinDimFactor, 1 - interpolation);
        Color newColor = new Color(dimValue, dimValue, dimValue);


        gameModeImage.color = newColor;


        Color backgroundColor = Color.Lerp(ClearBaseColor, DimBaseColor, 1 - interpolation);
    }

    float GetScaleFactor(float interpolation)
    {
        return Mathf.Lerp(nonFocusScalingFactor, focusScalingFactor, interpolation);
    }
    #endregion
}
