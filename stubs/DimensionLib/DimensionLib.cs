// Stand-in for DimensionLib: the game imports the namespace (PhoneOS.cs) without using anything from it.
namespace DimensionLib
{
    internal static class NamespaceMarker
    {
    }
}
