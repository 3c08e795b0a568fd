// Stand-in for the maker's common library (OEICommon): src/ imports the OEICommon namespace but calls
// nothing in it (OEIRandom, the one type it uses, is in the global namespace). An internal marker
// makes the namespace exist.
namespace OEICommon { internal static class NamespaceMarker { } }
