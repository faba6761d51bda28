// Stand-in for Unity UI (UnityEngine.EventSystems.EventSystem): each frame it finds the topmost UI
// object under the mouse through the enabled raycasters and sends pointer enter/exit, down/up,
// click, drag and scroll to it (or its first handler up the parents), as the standalone module does.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        [SerializeField] int m_DragThreshold = 10;

        [System.NonSerialized] BaseInputModule m_CurrentInputModule;
        [System.NonSerialized] PointerEventData m_Mouse;
        [System.NonSerialized] List<RaycastResult> m_RaycastResults = new List<RaycastResult>();

        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
        }

        public BaseInputModule currentInputModule
        {
            get
            {
                if (m_CurrentInputModule == null || !m_CurrentInputModule.isActiveAndEnabled)
                {
                    m_CurrentInputModule = FindModule();
                }
                return m_CurrentInputModule;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!systems.Contains(this))
            {
                systems.Add(this);
            }
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        BaseInputModule FindModule()
        {
            foreach (var module in GetComponents<BaseInputModule>())
            {
                if (module.isActiveAndEnabled && module.IsModuleSupported())
                {
                    return module;
                }
            }
            return null;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var raycaster in BaseRaycaster.Active())
            {
                raycaster.Raycast(eventData, raycastResults);
            }
            raycastResults.Sort(Compare);
        }

        /// <summary>Topmost first: overlay canvases by sorting order, then draw order within one
        /// raycaster, then distance.</summary>
        static int Compare(RaycastResult a, RaycastResult b)
        {
            // Unlike Unity's comparer, which for different raycasters first puts the one whose
            // event camera has the higher depth on top and also compares sorting layers, this stub
            // compares only the priorities, sorting order, depth, distance and index.
            if (a.module != b.module)
            {
                if (a.module.sortOrderPriority != b.module.sortOrderPriority)
                {
                    return b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
                }
                if (a.module.renderOrderPriority != b.module.renderOrderPriority)
                {
                    return b.module.renderOrderPriority.CompareTo(a.module.renderOrderPriority);
                }
            }
            if (a.sortingOrder != b.sortingOrder)
            {
                return b.sortingOrder.CompareTo(a.sortingOrder);
            }
            if (a.depth != b.depth && a.module.rootRaycaster == b.module.rootRaycaster)
            {
                return b.depth.CompareTo(a.depth);
            }
            if (a.distance != b.distance)
            {
                return a.distance.CompareTo(b.distance);
            }
            return a.index.CompareTo(b.index);
        }

        PointerEventData MousePointer()
        {
            if (m_Mouse == null)
            {
                m_Mouse = new PointerEventData(this) { pointerId = PointerInputModule.kMouseLeftId };
            }
            return m_Mouse;
        }

        /// <summary>
        /// In Unity the current input module runs the processing in its Process method; here the
        /// EventSystem does it itself, for the left mouse button only, and still reads
        /// UnityEngine.Input when no module is found. There is no selection, keyboard navigation,
        /// submit, cancel or touch handling, unlike Unity.
        /// </summary>
        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            var module = currentInputModule;
            if (module != null)
            {
                module.UpdateModule();
            }
            ProcessMouse(module != null ? module.input : null, module as PointerInputModule);
        }

        void ProcessMouse(BaseInput input, PointerInputModule module)
        {
            Vector2 position = input != null ? input.mousePosition : (Vector2)Input.mousePosition;
            bool pressed = input != null ? input.GetMouseButtonDown(0) : Input.GetMouseButtonDown(0);
            bool released = input != null ? input.GetMouseButtonUp(0) : Input.GetMouseButtonUp(0);
            bool held = input != null ? input.GetMouseButton(0) : Input.GetMouseButton(0);
            Vector2 scroll = input != null ? input.mouseScrollDelta : Input.mouseScrollDelta;

            bool first = m_Mouse == null;
            var data = MousePointer();
            data.delta = first ? Vector2.zero : position - data.position;
            data.position = position;
            data.scrollDelta = scroll;
            data.button = PointerEventData.InputButton.Left;
            RaycastAll(data, m_RaycastResults);
            var hit = m_RaycastResults.Count > 0 ? m_RaycastResults[0] : default(RaycastResult);
            data.pointerCurrentRaycast = hit;
            m_RaycastResults.Clear();

            if (module != null)
            {
                module.m_MouseState.SetButtonState(PointerEventData.InputButton.Left, data);
            }

            GameObject over = hit.gameObject;
            if (pressed)
            {
                Press(this, data, over);
            }
            if (released)
            {
                Release(data, over);
            }
            HandlePointerExitAndEnter(data, over);
            if (held && !pressed)
            {
                Drag(data);
            }
            if (scroll.sqrMagnitude > 0f)
            {
                var scrollHandler = ExecuteEvents.GetEventHandler<IScrollHandler>(over);
                ExecuteEvents.ExecuteHierarchy(scrollHandler, data, ExecuteEvents.scrollHandler);
            }
        }

        /// <summary>
        /// Unlike Unity's module, pressing here does not change the selected object and sends no
        /// initialize-potential-drag event.
        /// </summary>
        static void Press(EventSystem system, PointerEventData data, GameObject over)
        {
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.useDragThreshold = true;
            data.pressPosition = data.position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;

            var pressed = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
            var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (pressed == null)
            {
                pressed = click;
            }
            float time = Time.unscaledTime;
            if (pressed != null && pressed == data.lastPress && time - data.clickTime < 0.3f)
            {
                data.clickCount++;
            }
            else
            {
                data.clickCount = 1;
            }
            data.clickTime = time;
            data.pointerPress = pressed;
            data.rawPointerPress = over;
            data.pointerClick = click;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
        }

        static bool Release(PointerEventData data, GameObject over)
        {
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            var upHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            bool clicked = false;
            if (data.pointerClick != null && data.pointerClick == upHandler && data.eligibleForClick)
            {
                clicked = ExecuteEvents.Execute(data.pointerClick, data, ExecuteEvents.pointerClickHandler);
            }
            if (data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.dropHandler);
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            data.pointerClick = null;
            if (data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            }
            data.dragging = false;
            data.pointerDrag = null;
            return clicked;
        }

        void Drag(PointerEventData data)
        {
            if (data.pointerDrag == null || !data.IsPointerMoving())
            {
                return;
            }
            if (!data.dragging)
            {
                float threshold = m_DragThreshold;
                if (data.useDragThreshold && (data.pressPosition - data.position).sqrMagnitude < threshold * threshold)
                {
                    return;
                }
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
            }
            if (data.pointerPress != data.pointerDrag)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
            }
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
        }

        /// <summary>Sends exit to the objects the pointer left and enter to the ones it entered, up
        /// to their common parent.</summary>
        static void HandlePointerExitAndEnter(PointerEventData data, GameObject newEnter)
        {
            if (newEnter == null || data.pointerEnter == null)
            {
                foreach (var h in data.hovered.ToArray())
                {
                    ExecuteEvents.Execute(h, data, ExecuteEvents.pointerExitHandler);
                }
                data.hovered.Clear();
                if (newEnter == null)
                {
                    data.pointerEnter = null;
                    return;
                }
            }
            if (data.pointerEnter == newEnter)
            {
                return;
            }
            Transform common = CommonRoot(data.pointerEnter, newEnter);
            if (data.pointerEnter != null)
            {
                for (var t = data.pointerEnter.transform; t != null && t != common; t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                    data.hovered.Remove(t.gameObject);
                }
            }
            data.pointerEnter = newEnter;
            for (var t = newEnter.transform; t != null && t != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
        }

        static Transform CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null)
            {
                return null;
            }
            for (var t = a.transform; t != null; t = t.parent)
            {
                if (b.transform.IsChildOf(t))
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>For the player and tests: clicks the UI object as a real click would (enter,
        /// down, up, click to it or its first handler up the parents). Nothing is sent if the object
        /// is inactive or its canvas or raycaster is disabled. Returns whether a click handler ran.</summary>
        public static bool Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy || !Reachable(target))
            {
                return false;
            }
            // Unity's EventSystem has no such method. This one skips raycasting, so the target
            // gets the events even when another object covers it. With an active EventSystem it
            // reuses that system's mouse pointer data, so the hover and press state seen in later
            // frames changes too.
            var system = current;
            var data = system != null ? system.MousePointer() : new PointerEventData(null) { pointerId = PointerInputModule.kMouseLeftId };
            data.button = PointerEventData.InputButton.Left;
            var canvas = target.GetComponentInParent<Canvas>();
            BaseRaycaster raycaster = canvas != null ? canvas.GetComponentInParent<BaseRaycaster>() : null;
            Vector2 screen = ScreenCenter(target, canvas);
            data.delta = Vector2.zero;
            data.position = screen;
            data.pointerCurrentRaycast = new RaycastResult
            {
                gameObject = target,
                module = raycaster
            };
            HandlePointerExitAndEnter(data, target);
            Press(system, data, target);
            return Release(data, target);
        }

        static bool Reachable(GameObject target)
        {
            var canvas = target.GetComponentInParent<Canvas>();
            if (canvas == null)
            {
                return true;
            }
            for (var t = target.transform; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null && !c.enabled)
                {
                    return false;
                }
            }
            var raycasters = target.GetComponentsInParent<BaseRaycaster>();
            if (raycasters.Length == 0)
            {
                return true;
            }
            foreach (var r in raycasters)
            {
                if (r.enabled)
                {
                    return true;
                }
            }
            return false;
        }

        static Vector2 ScreenCenter(GameObject target, Canvas canvas)
        {
            var rect = target.transform as RectTransform;
            if (rect == null)
            {
                return Input.mousePosition;
            }
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            Vector3 center = (corners[0] + corners[2]) * 0.5f;
            Camera cam = canvas != null ? canvas.EventCamera : null;
            return RectTransformUtility.WorldToScreenPoint(cam, center);
        }
    }
}
