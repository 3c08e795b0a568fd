// Stand-in for the maker's internal core library (OEIInternalCore): src/ imports the namespace but
// calls nothing in it. An internal marker makes the namespace exist.
namespace OEIInternalCore { internal static class NamespaceMarker { } }
