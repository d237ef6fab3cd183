/*
 * Holds chapter-page UI objects and shows or hides the chapter paging arrows.
 */
using UnityEngine;

public class LKChapterPageUIManager : MonoBehaviour
{
    public GameObject chapterArrowsHolder;
    public GameObject levelSelectionOverlay;


    
    public void SetChapterPanelComponentsActive(bool isActive) {
        chapterArrowsHolder.SetActive(isActive);
    }


}
