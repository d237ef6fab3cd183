/*
 * Gives a placed map object its click-to-select behaviour and its selected or dimmed look. On
 * enable it takes a copy of every renderer's materials as the undimmed look;
 * SetObjMaterialColorByIsSelected later either darkens the live materials or puts those copies
 * back, and also shows or hides extra parts and animators. Selecting asks the creation manager for
 * the single selection slot, then moves the manager's shared relocation buttons onto this object
 * and wires their confirm and remove callbacks back to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CSAdditionalObjectBehaviour : MonoBehaviour, IPointerClickHandler {

    public CreativeSpaceMapCreationManager.Type objType;

    // external references
    public CreativeSpaceMapCreationManager mapCreationManager;
    private CSTileBehaviour parentTile;
    public Renderer[] objRenderer;

    /// <summary>
    /// Holds, for each renderer, the materials as they were at enable time;
    /// SetObjMaterialColorByIsSelected puts these back to undo dimming.
    /// </summary>
    private Dictionary<Renderer, Material[]> rendererToMatsDict = new Dictionary<Renderer, Material[]>();

    public GameObject[] toHideParts;
    public Animator[] toDisableAnimators;
    /// <summary>
    /// Each channel is 104/255, about 0.41, and alpha is 1, so multiplying a white material gives
    /// roughly (0.41, 0.41, 0.41, 1) and leaves its alpha unchanged.
    /// </summary>
    public Color dimColor = new Color((float)104/255, (float)104/255, (float)104/255);

    /// <summary>
    /// The relocation buttons are turned 180 degrees about the vertical axis relative to this
    /// object.
    /// </summary>
    private readonly static Vector3 RELOC_BTN_MANG_LOCAL_EULER_ANGLE = new Vector3(0, 180, 0);
    private void OnEnable() {
        foreach(Renderer r in objRenderer) {
            List<Material> mats = new List<Material>();
            // Renderer.materials hands back instances, and each one is copied again so later
            // dimming of the live materials cannot change this snapshot.
            foreach(Material mat in r.materials) {
                Material copiedMat = new Material(mat);
                mats.Add(copiedMat);
            }
            rendererToMatsDict.Add(r, mats.ToArray());
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        SelectObject();
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void SelectObject() {
        // The manager refuses when another object already holds the selection, and in that case no
        // buttons are moved or shown.
        if(mapCreationManager.TryAssignSelectedAdditionalObjectInstance(this)) {
            print("selected :: " + objType);

            InitRelocationButtons();

            mapCreationManager.SetAllCreateAdditionalObjBtnsActive(false);

            // The one shared relocation button set is reparented under this object and centred on
            // it, so it follows whichever object was selected last.
            mapCreationManager.relocationBtnManager.transform.SetParent(transform);
            mapCreationManager.relocationBtnManager.transform.localPosition = Vector3.zero;
            mapCreationManager.relocationBtnManager.transform.localEulerAngles = RELOC_BTN_MANG_LOCAL_EULER_ANGLE;
            mapCreationManager.relocationBtnManager.SetBtnActive(true, true);
        } else {
            Debug.LogWarning("something already selected");
        }
    }

    public void SetParentTile(CSTileBehaviour parentTile) {
        this.parentTile = parentTile;
    }

    public CSTileBehaviour GetParentTile() {
        return parentTile;
    }

    public virtual void SetObjMaterialColorByIsSelected(bool isSelected) {
        if(!isSelected) {
            foreach(Renderer r in objRenderer) {
                // Renderer.materials returns a copy of the array, so the darkened array has to be
                // assigned back for the change to show.
                Material[] mats = r.materials;
                foreach(Material mat in mats) {
                    mat.color *= dimColor;
                    // SpacemanHelmetGrass has a weird texture to dim so it requires additional color share
                    if(mat.name.Contains("SpacemanHelmetGrass")) {
                        mat.color = mat.color + new Color(0, 0, 0, 0.35f);
                    }
                }

                r.materials = mats;
            }
        } else {
            foreach(Renderer r in objRenderer) {
                // Restoring from the snapshot instead of dividing by dimColor means repeated dim
                // and restore cycles do not drift.
                r.materials = rendererToMatsDict[r];
            }
        }

        foreach(GameObject g in toHideParts) {
            g.SetActive(isSelected);
        }

        foreach(Animator a in toDisableAnimators) {
            a.enabled = isSelected;
        }

        // Each reassignment can leave earlier material instances unreferenced, and this releases
        // them.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The first argument tells the button manager whether this object is the start point; the two
    /// trailing slots are left null here, and subclasses may override to fill them.
    /// </summary>
    protected virtual void InitRelocationButtons() {
        mapCreationManager.relocationBtnManager.Init(
            objType == CreativeSpaceMapCreationManager.Type.StartPoint,
            OnConfirmBtnClick,
            OnRemoveBtnClick,
            null,
            null
        );
    }

    public void OnConfirmBtnClick() {
        mapCreationManager.LeaveAdditionalObjectRelocationMode();
    }

    /// <summary>
    /// The manager is told to remove the object and leave relocation mode before Destroy is called;
    /// Destroy itself takes effect at the end of the frame.
    /// </summary>
    public void OnRemoveBtnClick() {
        mapCreationManager.RemoveSelectedAdditionalObject();
        mapCreationManager.LeaveAdditionalObjectRelocationMode();

        Destroy(gameObject);
    }
}
