/*
 * Shows one button per placeable object type, with the number of that type still allowed and a
 * dimmed, non-interactable look once none remain. The remaining count is the type's entry in the
 * creation manager's limit table minus how many of that type the manager already holds, checked at
 * Start and whenever CheckRemainingCountAndUpdateStatus is called again. A click is refused while
 * another placed object is selected or when the type is used up; otherwise the manager is asked
 * for a free visible tile and creates the object there.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSAdditionalButton : MonoBehaviour {
    private GameObject createdObject;
    public CreativeSpaceMapCreationManager mapCreationManager;
    public CreativeSpaceMapCreationManager.Type buttonType;

    [Header("UI components")]
    public Text remainingCountText;
    public Button selfButton;
    public Image buttonBaseImg;
    public Image objectTypeImg;

    private Coroutine FadeInCoroutine; // used to prevent coroutines from overlapping

    private void Start() {
        CheckRemainingCountAndUpdateStatus();
    }

    /// <summary>
    /// Example: a limit of 3 with 1 already placed gives 2, so the text reads "2" and the button
    /// stays interactable; at 3 placed it reads "0" and is dimmed.
    /// </summary>
    public void CheckRemainingCountAndUpdateStatus() {
        int remainingCnt = CreativeSpaceMapCreationManager.OBJTYPE_LIMIT_DICT[buttonType]
            - mapCreationManager.GetAdditionalObjCountByType(buttonType);

        UpdateRemainingCountText(remainingCnt);
        SetButtonIsInteractable(remainingCnt > 0);
    }

    private bool GetIsClickable() {
        if(mapCreationManager.GetIsAdditionalObjectSelected()) {
            Debug.LogWarning("something is being relocated");
            return false;
        }

        switch(buttonType) {
            case CreativeSpaceMapCreationManager.Type.StartPoint:
                Debug.LogWarning("start point already created");
                return !mapCreationManager.GetIsStartPointAdded();
            case CreativeSpaceMapCreationManager.Type.EndPoint:
                Debug.LogWarning("end point already created");
                return !mapCreationManager.GetIsEndPointAdded();
            default:
                Debug.LogWarning(buttonType  + " instances reached limit");
                return mapCreationManager.GetAdditionalObjCountByType(buttonType) <
                    CreativeSpaceMapCreationManager.OBJTYPE_LIMIT_DICT[buttonType];
        }
    }

    /// <summary>
    /// A button that cannot be used shows both images at alpha 0.5, which is also the value
    /// SetFadeIn fades to.
    /// </summary>
    private void SetButtonIsInteractable(bool isInteractable) {
        selfButton.interactable = isInteractable;
        buttonBaseImg.color = new Color(1, 1, 1, isInteractable ? 1 : 0.5f);
        objectTypeImg.color = new Color(1, 1, 1, isInteractable ? 1 : 0.5f);
    }

    private void UpdateRemainingCountText(int remainingCnt) {
        remainingCountText.text = remainingCnt + "";
    }

    /// <summary>
    /// The object is activated before the fade starts, because Unity cannot start a coroutine on an
    /// inactive GameObject.
    /// </summary>
    public void SetBtnActive(bool isActive) {
        if(!isActive) {
            gameObject.SetActive(false);
        } else {
            gameObject.SetActive(true);
            SetFadeIn();
        }
    }

    private void SetFadeIn() {
        if(FadeInCoroutine != null) StopCoroutine(FadeInCoroutine);
        // The fade ends at 1 or 0.5 depending on interactable, so it lands on the same alpha that
        // SetButtonIsInteractable gave the images.
        FadeInCoroutine = StartCoroutine(GameManager.FadeInOutCoroutine(
            0,
            selfButton.interactable ? 1 : 0.5f,
            mapCreationManager.uiManager.UIFadeInStep,
            gameObject
        ));
    }

    public void OnBtnClick() {
        if(!GetIsClickable()) return;

        Position target = mapCreationManager.GetNextAvailableVisibleTilePos();

        // The manager returns (-1, -1) when no tile is free, and nothing is created in that case.
        if(target == new Position(-1, -1)) {
            print("no more tiles available");
            return;
        }
        
        mapCreationManager.CreateAndPlaceAdditionalObject(target, buttonType);

        // The confirm sound plays only after an object has actually been created.
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
}
