// Stand-in for TextMesh Pro (namespace TMPro). src imports the namespace (GameManager.cs) but calls
// nothing in it, so it holds only a placeholder that keeps the namespace in existence.
namespace TMPro
{
    internal static class TMProNamespacePlaceholder
    {
    }
}
