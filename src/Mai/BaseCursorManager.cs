using System.Collections.Generic;
using UnityEngine;

namespace Mai
{
    /// <summary>
    /// The game's own cursor. It follows the mouse (Input.mousePosition, screen pixels) while
    /// visible and unlocked; hiding or locking it freezes screenPosition, while
    /// invisibleScreenPosition keeps following the mouse. World queries cast a ray from the
    /// cursor through the camera.
    /// </summary>
    public class BaseCursorManager : MonoSingleton<BaseCursorManager>
    {
        /// <summary>
        /// Where the cursor is shown, in screen pixels.
        /// </summary>
        public static Vector2 screenPosition;

        /// <summary>
        /// The mouse position, followed even while the cursor is hidden or locked.
        /// </summary>
        public static Vector2 invisibleScreenPosition;

        /// <summary>
        /// Camera the cursor rays start from; the main camera when unset.
        /// </summary>
        [SerializeField] protected Camera rayCamera;

        /// <summary>
        /// Drawn cursor, placed at screenPosition (a screen-space overlay canvas child) and shown
        /// only while the cursor is visible. Optional.
        /// </summary>
        [SerializeField] protected Transform cursorVisual;

        [SerializeField] protected bool isVisible = true;

        /// <summary>
        /// While true the cursor stays where it is, whatever the mouse does.
        /// </summary>
        public bool lockCursor;

        protected Vector2 screenPositionDelta;
        protected bool isOverUI;
        protected bool isHoveringThisFrame;
        protected readonly HashSet<object> hoveringOwners = new HashSet<object>();

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                UpdateVisual();
            }
        }

        /// <summary>
        /// True while some owner reports hovering, or someone did so this frame.
        /// </summary>
        protected bool IsHovering => isHoveringThisFrame || hoveringOwners.Count > 0;

        protected Camera RayCamera => rayCamera != null ? rayCamera : Camera.main;

        protected virtual void Awake()
        {
            invisibleScreenPosition = screenPosition = ReadMouse();
            UpdateVisual();
        }

        /// <summary>
        /// Moves the cursor with the mouse and refreshes whether it is over UI. Runs before other
        /// scripts read the cursor in the same frame.
        /// </summary>
        protected virtual void Update()
        {
            var mouse = ReadMouse();
            invisibleScreenPosition = mouse;

            var previous = screenPosition;
            if (isVisible && !lockCursor)
            {
                screenPosition = mouse;
            }
            screenPositionDelta = screenPosition - previous;

            isHoveringThisFrame = false;
            isOverUI = IsMouseOverUISelectable();
            UpdateVisual();
        }

        /// <summary>
        /// Whether a UI element that takes input is under the cursor, asked once a frame; queries
        /// made with blockedByUI see nothing then. The base has no UI to ask.
        /// </summary>
        protected virtual bool IsMouseOverUISelectable()
        {
            return false;
        }

        /// <summary>
        /// How far the cursor moved this frame, in pixels.
        /// </summary>
        public Vector2 ScreenPositionDeltaHook()
        {
            return screenPositionDelta;
        }

        /// <summary>
        /// Puts the cursor at a screen point (z ignored), e.g. before locking it there.
        /// </summary>
        public void ResetScreenPosition(Vector3 position)
        {
            screenPosition = position;
            UpdateVisual();
        }

        /// <summary>
        /// The ray from camera through the cursor.
        /// </summary>
        public static Ray GetPerspectiveRay(Camera camera)
        {
            return camera.ScreenPointToRay(screenPosition);
        }

        /// <summary>
        /// The world point under the cursor at depth units in front of the camera.
        /// </summary>
        public Vector3 GetPerspectiveWorldPosition(float depth)
        {
            return RayCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, depth));
        }

        /// <summary>
        /// The nearest hit under the cursor on layerMask minus ignoreMask. With blockedByUI,
        /// nothing is hit while the cursor is over a UI element that takes input.
        /// </summary>
        public bool Raycast(out RaycastHit hit, int layerMask, int ignoreMask = 0, bool blockedByUI = false)
        {
            if (blockedByUI && isOverUI)
            {
                hit = default;
                return false;
            }
            return Physics.Raycast(GetPerspectiveRay(RayCamera), out hit, Mathf.Infinity, layerMask & ~ignoreMask);
        }

        /// <summary>
        /// Adds every hit under the cursor on layerMask to results.
        /// </summary>
        public void RaycastAll(int layerMask, List<RaycastHit> results)
        {
            results.AddRange(Physics.RaycastAll(GetPerspectiveRay(RayCamera), Mathf.Infinity, layerMask));
        }

        /// <summary>
        /// Whether the first thing under the cursor is target or one of its children. A hover
        /// also counts as hovering this frame.
        /// </summary>
        public bool CheckIsHovering(GameObject target, bool blockedByUI = false, LayerMask ignoreLayer = default)
        {
            if (target == null || !Raycast(out var hit, Physics.DefaultRaycastLayers, ignoreLayer, blockedByUI))
            {
                return false;
            }

            bool isHovering = hit.collider.transform.IsChildOf(target.transform);
            if (isHovering)
            {
                SetHoveringThisFrame();
            }
            return isHovering;
        }

        /// <summary>
        /// Marks the cursor as over something interactive for this frame.
        /// </summary>
        public void SetHoveringThisFrame()
        {
            isHoveringThisFrame = true;
        }

        /// <summary>
        /// Holds (or releases) a hovering state for owner until it says otherwise.
        /// </summary>
        public void SetHovering(object owner, bool hovering)
        {
            if (hovering)
            {
                hoveringOwners.Add(owner);
            }
            else
            {
                hoveringOwners.Remove(owner);
            }
        }

        private void UpdateVisual()
        {
            if (cursorVisual == null)
            {
                return;
            }
            cursorVisual.gameObject.SetActive(isVisible);
            cursorVisual.position = new Vector3(screenPosition.x, screenPosition.y, 0f);
        }

        private static Vector2 ReadMouse()
        {
            var mouse = Input.mousePosition;
            return new Vector2(Mathf.Clamp(mouse.x, 0f, Screen.width), Mathf.Clamp(mouse.y, 0f, Screen.height));
        }
    }
}
