// Stand-in for UnityUtilities: the namespaces the game imports and the OpenUrl component
// (LinkLocalize sets its url; nothing is opened).
using UnityEngine;

namespace UnityUtilities
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityUtilities.Schedulers
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityUtilities.Helpers
{
    public class OpenUrl : MonoBehaviour
    {
        public string url;
    }
}
