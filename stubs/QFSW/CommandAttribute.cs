// Stand-in for Quantum Console (QFSW.QC): the namespace the game imports; nothing from it is used.
namespace QFSW.QC
{
    internal static class NamespaceMarker
    {
    }
}
