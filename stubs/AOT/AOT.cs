// Stand-in for the AOT namespace of Unity's scripting runtime (home of the MonoPInvokeCallback
// attribute). src imports the namespace (SelectLevelAndStage.cs) but uses nothing in it, so it holds
// only a placeholder that keeps the namespace in existence.
namespace AOT
{
    internal static class AOTNamespacePlaceholder
    {
    }
}
