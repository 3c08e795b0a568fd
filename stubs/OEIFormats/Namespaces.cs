// Stand-in for the maker's data-format library (OEIFormats): namespaces of the library that src/
// imports with `using` but from which it calls nothing. Each holds only an internal marker so that
// the namespace exists; no API is invented for them.
namespace OEIFormats.Affliction { internal static class NamespaceMarker { } }
namespace OEIFormats.BehaviorTrees { internal static class NamespaceMarker { } }
namespace OEIFormats.Blocks { internal static class NamespaceMarker { } }
namespace OEIFormats.DataContracts { internal static class NamespaceMarker { } }
namespace OEIFormats.DataContracts.BaseObjects { internal static class NamespaceMarker { } }
namespace OEIFormats.DataContracts.Character { internal static class NamespaceMarker { } }
namespace OEIFormats.DataContracts.Compendium { internal static class NamespaceMarker { } }
namespace OEIFormats.Kismet { internal static class NamespaceMarker { } }
namespace OEIFormats.Properties { internal static class NamespaceMarker { } }
namespace OEIFormats.RichText { internal static class NamespaceMarker { } }
namespace OEIFormats.RTStreams { internal static class NamespaceMarker { } }
namespace OEIFormats.Stats { internal static class NamespaceMarker { } }
namespace OEIFormats.StatusEffect { internal static class NamespaceMarker { } }
namespace OEIFormats.StringTable { internal static class NamespaceMarker { } }
namespace OEIFormats.StringTable.MadLib { internal static class NamespaceMarker { } }
