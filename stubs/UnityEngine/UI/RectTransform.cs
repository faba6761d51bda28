// Stand-in for the Unity engine (UnityEngine.RectTransform, RectTransformUtility): a Transform whose
// local position follows anchors, pivot, anchoredPosition and sizeDelta within the parent's rect.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchoredPosition;
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        // The local position and parent last written from the anchored values; a different local
        // position means the Transform was moved directly, a different parent means a reparent that
        // keeps the anchored values.
        bool written;
        Vector3 writtenLocal;
        Transform writtenParent;

        public Vector2 anchorMin
        {
            get
            {
                Sync();
                return m_AnchorMin;
            }
            set => Change(() => m_AnchorMin = value);
        }

        public Vector2 anchorMax
        {
            get
            {
                Sync();
                return m_AnchorMax;
            }
            set => Change(() => m_AnchorMax = value);
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Sync();
                return m_AnchoredPosition;
            }
            set => Change(() => m_AnchoredPosition = value);
        }

        public Vector2 sizeDelta
        {
            get
            {
                Sync();
                return m_SizeDelta;
            }
            set => Change(() => m_SizeDelta = value);
        }

        public Vector2 pivot
        {
            get
            {
                Sync();
                return m_Pivot;
            }
            set => Change(() => m_Pivot = value);
        }

        public Vector2 offsetMin
        {
            get
            {
                Sync();
                return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            }
            set
            {
                Change(() =>
                {
                    Vector2 change = value - (m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot));
                    m_SizeDelta -= change;
                    m_AnchoredPosition += Vector2.Scale(change, Vector2.one - m_Pivot);
                });
            }
        }

        public Vector2 offsetMax
        {
            get
            {
                Sync();
                return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            }
            set
            {
                Change(() =>
                {
                    Vector2 change = value - (m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot));
                    m_SizeDelta += change;
                    m_AnchoredPosition += Vector2.Scale(change, m_Pivot);
                });
            }
        }

        /// <summary>The rectangle in local space, from the size and the pivot.</summary>
        public Rect rect
        {
            get
            {
                Sync();
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>
        /// Unity logs an error and returns when the array is null or shorter than four; here such
        /// an array throws.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            SyncUp();
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        public void ForceUpdateRectTransforms()
        {
            SyncUp();
        }

        /// <summary>Brings this rect and its parent rects up to date, from the top.</summary>
        void SyncUp()
        {
            if (parent is RectTransform p)
            {
                p.SyncUp();
            }
            Sync();
        }

        Vector2 Size()
        {
            return Vector2.Scale(ParentSize(), m_AnchorMax - m_AnchorMin) + m_SizeDelta;
        }

        Vector2 ParentSize()
        {
            return parent is RectTransform p ? p.rect.size : Vector2.zero;
        }

        /// <summary>A root canvas in screen space covers the screen, as Unity drives it.</summary>
        bool DriveByCanvas()
        {
            // A root canvas in Screen Space - Camera mode is centred on the screen's pixels here,
            // like an overlay; Unity places such a canvas, when it has a camera, in front of that
            // camera at its plane distance.
            var canvas = GetComponent<Canvas>();
            if (canvas == null || canvas.renderMode == RenderMode.WorldSpace || !canvas.isRootCanvas)
            {
                return false;
            }
            float scale = canvas.scaleFactor > 0f ? canvas.scaleFactor : 1f;
            m_AnchorMin = Vector2.zero;
            m_AnchorMax = Vector2.zero;
            m_Pivot = new Vector2(0.5f, 0.5f);
            m_SizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
            var center = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            if (rotation != Quaternion.identity)
            {
                rotation = Quaternion.identity;
            }
            if (parent == null && localScale != new Vector3(scale, scale, scale))
            {
                localScale = new Vector3(scale, scale, scale);
            }
            if (position != center)
            {
                position = center;
            }
            Vector3 local = localPosition;
            m_AnchoredPosition = new Vector2(local.x, local.y);
            written = true;
            writtenLocal = local;
            writtenParent = parent;
            return true;
        }

        /// <summary>Brings the anchored values up to date with the Transform.</summary>
        void Sync()
        {
            if (DriveByCanvas())
            {
                return;
            }
            if (!written || localPosition != writtenLocal)
            {
                Derive();
            }
            else if (!ReferenceEquals(parent, writtenParent))
            {
                Apply();
            }
        }

        void SyncTree()
        {
            Sync();
            foreach (var c in children)
            {
                if (c is RectTransform rt)
                {
                    rt.SyncTree();
                }
            }
        }

        void Change(Action change)
        {
            SyncTree();
            change();
            Apply();
        }

        Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p))
            {
                return Vector2.zero;
            }
            Rect pr = p.rect;
            var pos = new Vector2(
                Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            return pr.min + Vector2.Scale(pr.size, pos);
        }

        void Derive()
        {
            Vector3 local = localPosition;
            m_AnchoredPosition = new Vector2(local.x, local.y) - AnchorReference();
            written = true;
            writtenLocal = local;
            writtenParent = parent;
        }

        /// <summary>Places this rect in its parent and its child rects in it.</summary>
        void Apply()
        {
            if (DriveByCanvas())
            {
                ApplyChildren();
                return;
            }
            Vector2 xy = AnchorReference() + m_AnchoredPosition;
            var local = new Vector3(xy.x, xy.y, localPosition.z);
            if (localPosition != local)
            {
                localPosition = local;
            }
            written = true;
            writtenLocal = localPosition;
            writtenParent = parent;
            ApplyChildren();
        }

        void ApplyChildren()
        {
            foreach (var c in children)
            {
                if (c is RectTransform rt)
                {
                    if (!rt.written || rt.localPosition != rt.writtenLocal)
                    {
                        rt.Derive();
                    }
                    rt.Apply();
                }
            }
        }
    }

    public static class RectTransformUtility
    {
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null)
            {
                return cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
            }
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (!plane.Raycast(ray, out float enter))
            {
                return false;
            }
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
    }
}
