// Scene content of the LearningKit scene's AR board game carousel that a scene file would set: the scroll
// view's content and viewport and their sizes (the layout group is inert here, so the content's width is
// what its padding, cards and spacing add up to).
using UnityEngine;
using UnityEngine.UI;

namespace Start {
static class KitScenes {
    /// The swiper's container is the ScrollRect's content; the viewport stretches over the swiper (its
    /// sizeDelta is 0, as a full-stretch RectTransform's is).
    public static object CarouselContainer(Component c)
    {
        var swiper = (ARBoardGameModeObjectSwiper)c;
        var scroll = c.GetComponent<ScrollRect>();
        var viewport = new GameObject("Viewport", typeof(RectTransform));
        viewport.transform.SetParent(c.transform, false);
        ((RectTransform)viewport.transform).sizeDelta = Vector2.zero;
        var content = (RectTransform)swiper.stageObjectContainerTransform;
        content.sizeDelta = new Vector2(1520, 300);
        scroll.viewport = (RectTransform)viewport.transform;
        scroll.content = content;
        scroll.vertical = false;
        return content;
    }

    /// The description panel's image text sits in its own holder (SetImageText hides the holder).
    public static object ImageTextInHolder(Component c)
    {
        var holder = new GameObject("stageImageHolder", typeof(RectTransform));
        holder.transform.SetParent(c.transform, false);
        var text = new GameObject("stageImageText", typeof(RectTransform));
        text.transform.SetParent(holder.transform, false);
        return text.AddComponent<Text>();
    }
}}
