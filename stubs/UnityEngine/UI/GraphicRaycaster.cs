// Stand-in for Unity UI (UnityEngine.UI.GraphicRaycaster): finds the active raycast-target graphics
// (and graphic-less selectables) of its canvas whose rect contains the pointer; screen-space
// canvases test screen pixels, world-space ones the ray from the canvas camera.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        [SerializeField] bool m_IgnoreReversedGraphics = true;

        Canvas canvas => GetComponent<Canvas>();

        public override Camera eventCamera
        {
            get
            {
                var c = canvas;
                return c != null ? c.EventCamera : null;
            }
        }

        /// <summary>
        /// Unity returns the canvas's sortingOrder only for a Screen Space - Overlay canvas and
        /// int.MinValue otherwise; here every canvas whose EffectiveRenderMode is not WorldSpace
        /// gives its sortingOrder.
        /// </summary>
        public override int sortOrderPriority
        {
            get
            {
                var c = canvas;
                return c != null && c.EffectiveRenderMode != RenderMode.WorldSpace ? c.sortingOrder : int.MinValue;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var c = canvas;
            if (c == null || !c.isActiveAndEnabled)
            {
                return;
            }
            Camera cam = eventCamera;
            if (c.EffectiveRenderMode == RenderMode.WorldSpace && cam == null)
            {
                return;
            }
            var hits = new List<RaycastResult>();
            int depth = 0;
            Collect(transform, eventData.position, cam, c.sortingOrder, ref depth, hits);
            hits.Sort((a, b) => b.depth.CompareTo(a.depth));
            foreach (var hit in hits)
            {
                var r = hit;
                r.index = resultAppendList.Count;
                resultAppendList.Add(r);
            }
        }

        void Collect(Transform t, Vector2 screen, Camera cam, int sortingOrder, ref int depth, List<RaycastResult> hits)
        {
            var go = t.gameObject;
            if (!go.activeInHierarchy)
            {
                return;
            }
            if (t != transform)
            {
                // A nested canvas that is disabled draws nothing; one with its own raycaster is
                // handled by that raycaster.
                var nested = go.GetComponent<Canvas>();
                if (nested != null && (!nested.enabled || go.GetComponent<BaseRaycaster>() != null))
                {
                    return;
                }
            }
            depth++;
            Test(go, screen, cam, sortingOrder, depth, hits);
            foreach (Transform child in t)
            {
                Collect(child, screen, cam, sortingOrder, ref depth, hits);
            }
        }

        void Test(GameObject go, Vector2 screen, Camera cam, int sortingOrder, int depth, List<RaycastResult> hits)
        {
            var rect = go.transform as RectTransform;
            if (rect == null)
            {
                return;
            }
            var graphic = go.GetComponent<Graphic>();
            if (graphic != null)
            {
                if (!graphic.isActiveAndEnabled || !graphic.raycastTarget)
                {
                    return;
                }
            }
            else
            {
                // A selectable with no Graphic can be hit here; Unity's GraphicRaycaster tests
                // only graphics, so such an object gets no hit there.
                var selectable = go.GetComponent<Selectable>();
                if (selectable == null || !selectable.isActiveAndEnabled)
                {
                    return;
                }
            }
            rect.ForceUpdateRectTransforms();
            if (cam != null && m_IgnoreReversedGraphics && Vector3.Dot(cam.transform.forward, rect.forward) <= 0f)
            {
                return;
            }
            if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, screen, cam, out Vector3 world))
            {
                return;
            }
            Vector3 local = rect.InverseTransformPoint(world);
            if (!rect.rect.Contains(new Vector2(local.x, local.y)))
            {
                return;
            }
            float distance = cam != null ? Vector3.Distance(cam.transform.position, world) : 0f;
            // Unity also fills in worldPosition, worldNormal and screenPosition on the result;
            // here they keep their default values.
            hits.Add(new RaycastResult
            {
                gameObject = go,
                module = this,
                distance = distance,
                depth = depth,
                sortingOrder = sortingOrder
            });
        }
    }
}
