// Stand-in for Unity UI (UnityEngine.UI.ScrollRect): the content's place within the viewport gives
// the normalized position (0 = bottom/left, 1 = top/right); the wheel moves the content; in
// LateUpdate a restricted content is brought back within the viewport and onValueChanged reports
// any change of position or size. No inertia.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only the scroll wheel moves the content here; Unity's ScrollRect also handles dragging.
    /// </summary>
    public class ScrollRect : UIBehaviour, IScrollHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] RectTransform m_Content;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [NonSerialized] bool m_HasPrev;
        [NonSerialized] Vector2 m_PrevPosition;
        [NonSerialized] Vector4 m_PrevContent;
        [NonSerialized] Vector4 m_PrevView;

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public ScrollRectEvent onValueChanged
        {
            get => m_OnValueChanged;
        }

        protected RectTransform viewRect => transform as RectTransform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
        }

        /// <summary>
        /// This is read-only here; Unity's horizontalNormalizedPosition also has a setter.
        /// </summary>
        public float horizontalNormalizedPosition
        {
            get => GetNormalizedPosition(0);
        }

        public float verticalNormalizedPosition
        {
            get => GetNormalizedPosition(1);
            set => SetNormalizedPosition(value, 1);
        }

        /// <summary>
        /// Unity also scales the delta by scrollSensitivity and adapts it to the horizontal and
        /// vertical flags; here neither exists, and the raw wheel delta moves the content.
        /// </summary>
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null)
            {
                return;
            }
            Vector2 delta = data.scrollDelta;
            // Wheel up shows what is above: the content moves down.
            delta.y *= -1f;
            m_Content.anchoredPosition += delta;
            Restrict();
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null)
            {
                return;
            }
            // Restricting every frame snaps the content back at once, like Unity's Clamped
            // movement type; Unity's default Elastic type eases it back over time.
            Restrict();
            Bounds(out Vector4 contentBounds, out Vector4 viewBounds);
            Vector2 position = m_Content.anchoredPosition;
            if (!m_HasPrev || position != m_PrevPosition || contentBounds != m_PrevContent || viewBounds != m_PrevView)
            {
                m_HasPrev = true;
                m_PrevPosition = position;
                m_PrevContent = contentBounds;
                m_PrevView = viewBounds;
                m_OnValueChanged.Invoke(normalizedPosition);
            }
        }

        /// <summary>Moves a restricted content back so that it covers the viewport (or, if smaller,
        /// lies within it).</summary>
        void Restrict()
        {
            if (m_Content == null)
            {
                return;
            }
            Bounds(out Vector4 c, out Vector4 v);
            var offset = new Vector2(Offset(c.x, c.z, v.x, v.z), Offset(c.y, c.w, v.y, v.w));
            if (offset != Vector2.zero)
            {
                m_Content.anchoredPosition += offset;
            }
        }

        static float Offset(float contentMin, float contentMax, float viewMin, float viewMax)
        {
            float toMax = viewMax - contentMax;
            float toMin = viewMin - contentMin;
            if (toMax > 0.001f)
            {
                return toMax;
            }
            if (toMin < -0.001f)
            {
                return toMin;
            }
            return 0f;
        }

        float GetNormalizedPosition(int axis)
        {
            if (m_Content == null)
            {
                return 0f;
            }
            Bounds(out Vector4 c, out Vector4 v);
            float contentMin = c[axis], contentSize = c[axis + 2] - c[axis];
            float viewMin = v[axis], viewSize = v[axis + 2] - v[axis];
            if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
            {
                return viewMin - contentMin > 0.001f ? 1f : 0f;
            }
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
            {
                return;
            }
            Bounds(out Vector4 c, out Vector4 v);
            float hidden = (c[axis + 2] - c[axis]) - (v[axis + 2] - v[axis]);
            float wantedMin = v[axis] - value * hidden;
            float move = wantedMin - c[axis];
            if (Mathf.Abs(move) > 0.01f)
            {
                Vector2 p = m_Content.anchoredPosition;
                p[axis] += move;
                m_Content.anchoredPosition = p;
            }
        }

        /// <summary>The content's and the viewport's rects in the viewport's space as (xMin, yMin,
        /// xMax, yMax); a content smaller than the viewport is padded to its size around its
        /// pivot.</summary>
        void Bounds(out Vector4 content, out Vector4 view)
        {
            RectTransform viewTransform = viewRect;
            if (viewTransform != null)
            {
                viewTransform.ForceUpdateRectTransforms();
            }
            Rect viewArea = viewTransform != null ? viewTransform.rect : new Rect(0f, 0f, 0f, 0f);
            view = new Vector4(viewArea.xMin, viewArea.yMin, viewArea.xMax, viewArea.yMax);

            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            var min = new Vector2(float.MaxValue, float.MaxValue);
            var max = new Vector2(float.MinValue, float.MinValue);
            foreach (var corner in corners)
            {
                Vector3 p = viewTransform != null ? viewTransform.InverseTransformPoint(corner) : corner;
                min = Vector2.Min(min, new Vector2(p.x, p.y));
                max = Vector2.Max(max, new Vector2(p.x, p.y));
            }
            Vector2 pivot = m_Content.pivot;
            for (int axis = 0; axis < 2; axis++)
            {
                float excess = viewArea.size[axis] - (max[axis] - min[axis]);
                if (excess > 0f)
                {
                    float center = (min[axis] + max[axis]) * 0.5f - excess * (pivot[axis] - 0.5f);
                    min[axis] = center - viewArea.size[axis] * 0.5f;
                    max[axis] = center + viewArea.size[axis] * 0.5f;
                }
            }
            content = new Vector4(min.x, min.y, max.x, max.y);
        }
    }
}
