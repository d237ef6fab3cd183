// Scene content of the LearningKit scene's AR board game carousel that a scene file would set: the scroll
// view's content and viewport and their sizes (the layout group is inert here, so the content's width is
// what its padding, cards and spacing add up to); the in-app report's pages.
using System.Linq;
using System.Reflection;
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

    /// The report's pages (IARManager's maxPage), each holding the texts and images of its page's fields, as the
    /// UI manager's inspector groups them under "Page N" headers.
    public static object ReportPages(Component c)
    {
        var pages = Enumerable.Range(1, 4).Select(i => { var page = new GameObject("page" + i, typeof(RectTransform)); page.transform.SetParent(c.transform, false); return page; }).ToArray();
        GameObject current = null;
        foreach (var f in typeof(IARUIManager).GetFields())
        {
            var header = f.GetCustomAttribute<HeaderAttribute>()?.header;
            if (header != null) current = header.StartsWith("Page ") && int.TryParse(header.Substring(5), out var n) ? pages[n - 1] : null;
            if (current != null && f.GetValue(c) is Component part) part.transform.SetParent(current.transform, false);
        }
        return pages;
    }
}}
