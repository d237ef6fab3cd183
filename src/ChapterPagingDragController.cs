using UnityEngine;
using UnityEngine.EventSystems;

public class ChapterPagingDragController : MonoBehaviour, IEndDragHandler
{
    private const float switchPageTriggerDragDistance = 200f;
    public ChapterPanelPaging chapterPanelPagingObj;

    public void OnEndDrag(PointerEventData eventData)
    {
        // A swipe right of more than 200 px gives 0, and left gives 1. Shorter drags keep -1 and
        // do not page.
        int direction = -1;

        if (eventData.position.x - eventData.pressPosition.x > switchPageTriggerDragDistance)
        {
            direction = 0;
        }
        else if (eventData.position.x - eventData.pressPosition.x < -switchPageTriggerDragDistance)
        {
            direction = 1;
        }

        if (chapterPanelPagingObj != null && direction != -1)
        {
            chapterPanelPagingObj.Swipe(direction, false);
        }
    }
}
