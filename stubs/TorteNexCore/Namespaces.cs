// Stand-in for the maker's core library (TorteNexCore, with TorteNexCore.Json): src/ imports these
// namespaces but calls nothing in them. Internal markers make the namespaces exist.
namespace TorteNexCore { internal static class NamespaceMarker { } }
namespace TorteNexCore.Json { internal static class NamespaceMarker { } }
