// Stand-in for Quick Outline (QuickOutline.Outline): a plain holder of the outline settings; nothing is drawn.
using UnityEngine;

namespace QuickOutline
{
    public class Outline : MonoBehaviour
    {
        public enum Mode
        {
            OutlineAll,
            OutlineVisible,
            OutlineHidden,
            OutlineAndSilhouette,
            SilhouetteOnly
        }

        public Mode OutlineMode { get; set; }

        public Color OutlineColor { get; set; } = Color.white;

        public float OutlineWidth { get; set; } = 2f;
    }
}
