// Stand-in for the Unity engine (UnityEngine.Canvas, RenderMode): holds its render settings; a root
// canvas in screen space covers the screen (see RectTransform); nothing is drawn.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] Camera m_Camera;

        public RenderMode renderMode
        {
            get => m_RenderMode;
            set => m_RenderMode = value;
        }

        public Camera worldCamera
        {
            get => m_Camera;
            set => m_Camera = value;
        }

        // Nothing sets the sorting order or the scale factor: Unity's defaults.
        public int sortingOrder => 0;

        public float scaleFactor => 1f;

        public bool isRootCanvas
        {
            get
            {
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    if (t.GetComponent<Canvas>() != null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null)
                    {
                        root = c;
                    }
                }
                return root;
            }
        }

        /// <summary>The mode of the root canvas, which nested canvases follow.</summary>
        internal RenderMode EffectiveRenderMode => rootCanvas.m_RenderMode;

        /// <summary>The camera events are seen through: none for overlay.</summary>
        internal Camera EventCamera
        {
            get
            {
                var root = rootCanvas;
                if (root.m_RenderMode == RenderMode.ScreenSpaceOverlay)
                {
                    return null;
                }
                return root.m_Camera != null ? root.m_Camera : Camera.main;
            }
        }
    }
}
