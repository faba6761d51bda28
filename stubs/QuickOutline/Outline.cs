// Stand-in for Quick Outline (QuickOutline.Outline): a plain holder of the outline settings; nothing is drawn.
using UnityEngine;

namespace QuickOutline
{
    public class Outline : MonoBehaviour
    {
    }
}
