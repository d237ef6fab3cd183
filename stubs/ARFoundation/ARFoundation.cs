// Stand-in for Unity's AR Foundation package (namespace UnityEngine.XR.ARFoundation). src imports the
// namespace (GameUtil.cs, CreativeSpaceSceneManager.cs) but calls nothing in it, so it holds only a
// placeholder that keeps the namespace in existence.
namespace UnityEngine.XR.ARFoundation
{
    internal static class ARFoundationNamespacePlaceholder
    {
    }
}
