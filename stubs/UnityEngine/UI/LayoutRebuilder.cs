// Stand-in for Unity UI (UnityEngine.UI.LayoutRebuilder): no layout components are stood in, so a
// rebuild has nothing to recompute; rect positions are always current.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
