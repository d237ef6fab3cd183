// Stand-in for DOTween (namespace DG.Tweening). src imports the namespace (TextbookDownloadManager.cs)
// but calls nothing in it, so it holds only a placeholder that keeps the namespace in existence.
namespace DG.Tweening
{
    internal static class DOTweenNamespacePlaceholder
    {
    }
}
