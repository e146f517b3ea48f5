// Stands in for the namespaces that src/ imports with `using` but takes no type from (plug-ins whose
// types the scripts no longer use, and stray namespaces). A namespace exists for a referencing
// assembly only through a type declared in it, so each gets one empty internal class: nothing in src/
// can see or use it.
namespace Bridge { internal static class NamespaceAnchor { } }
namespace Com.Torreno.Events.JSONDatas { internal static class NamespaceAnchor { } }
namespace EvveMex { internal static class NamespaceAnchor { } }
namespace GameEnums { internal static class NamespaceAnchor { } }
namespace Holoville.HOTween.Core { internal static class NamespaceAnchor { } }
namespace MM { internal static class NamespaceAnchor { } }
namespace P31.ThirdParty.Json { internal static class NamespaceAnchor { } }
namespace P31RestKit { internal static class NamespaceAnchor { } }
namespace Pathfinding.Serialization.JsonFx { internal static class NamespaceAnchor { } }
namespace PathologicalGames { internal static class NamespaceAnchor { } }
namespace RTSRUtils { internal static class NamespaceAnchor { } }
namespace SFComponentManager { internal static class NamespaceAnchor { } }
namespace SimpleJSON { internal static class NamespaceAnchor { } }
namespace TapDaq { internal static class NamespaceAnchor { } }
namespace TWUtils { internal static class NamespaceAnchor { } }
namespace ValterenGames { internal static class NamespaceAnchor { } }
namespace Zenmetor.Localization { internal static class NamespaceAnchor { } }
