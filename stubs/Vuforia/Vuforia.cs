// Stand-in for the Vuforia Engine SDK (namespace Vuforia). src imports the namespace (PlayerCtrlBase.cs,
// ARBoardCoreGameManagerBase.cs, LCInGameTutorial.StageTutorials.cs) but calls nothing in it, so it holds only a
// placeholder that keeps the namespace in existence.
namespace Vuforia
{
    internal static class VuforiaNamespacePlaceholder
    {
    }
}
