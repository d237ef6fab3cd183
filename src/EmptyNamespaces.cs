// Namespaces that files of the project import with a using line but from which they use nothing,
// and that hold no type anywhere in the project. C# accepts a using only for a namespace that
// exists, so each gets one internal placeholder type. None of them is used.
//   PrototypingTools ............................. LCActionBlocksAnswer, LCIfActionBlock, LCLoopActionBlock
//   Engine.AssetBundleSystem(.UI) ................ LCInGameTutorial.StartTutorial
//   PersistentContent ............................ LCInGameTutorial.BlockingChecks
//   PL ........................................... CSCodingGameManager
//   LCSound, LCRayTap ............................ ProgramButtonController
//   Edmodo ....................................... LCLoginManager
//   Dallatix.Tutorial ............................ LCARModeView
//   Dallatix.UI.LoadingScreen .................... LCARModeManager
//   Dallatix.LocalData ........................... SelectLevelAndStage
//   Dallatix.InAppIAP ............................ SettingsPanelModel
//   Dallatix.CultureLocalization ................. SettingsPanelViewBase
//   Dallatix.MathPlayground.Classroom.CommanderPanelGame ... ResultPanel

namespace PrototypingTools
{
    internal static class NamespacePlaceholder { }
}

namespace Engine.AssetBundleSystem
{
    internal static class NamespacePlaceholder { }
}

namespace Engine.AssetBundleSystem.UI
{
    internal static class NamespacePlaceholder { }
}

namespace PersistentContent
{
    internal static class NamespacePlaceholder { }
}

namespace PL
{
    internal static class NamespacePlaceholder { }
}

namespace LCSound
{
    internal static class NamespacePlaceholder { }
}

namespace LCRayTap
{
    internal static class NamespacePlaceholder { }
}

namespace Edmodo
{
    internal static class NamespacePlaceholder { }
}

namespace Dallatix.Tutorial
{
    internal static class NamespacePlaceholder { }
}

namespace Dallatix.UI.LoadingScreen
{
    internal static class NamespacePlaceholder { }
}

namespace Dallatix.LocalData
{
    internal static class NamespacePlaceholder { }
}

namespace Dallatix.InAppIAP
{
    internal static class NamespacePlaceholder { }
}

namespace Dallatix.CultureLocalization
{
    internal static class NamespacePlaceholder { }
}

namespace Dallatix.MathPlayground.Classroom.CommanderPanelGame
{
    internal static class NamespacePlaceholder { }
}
