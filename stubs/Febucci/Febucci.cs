// Stand-in for Febucci's Text Animator (namespace Febucci.UI). src imports the namespace
// (CSResultPanelManager.cs) but calls nothing in it, so it holds only a placeholder that keeps the
// namespace in existence.
namespace Febucci.UI
{
    internal static class FebucciNamespacePlaceholder
    {
    }
}
