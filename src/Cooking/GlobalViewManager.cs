/*
 * Moves a Cinemachine dolly cart along its path when a camera axis input arrives or the cursor
 * nears the left or right screen edge, keeping the cart within the path length. On activation it
 * can jump to a track position stored on the previous view, and each frame it publishes the
 * measured dolly speed.
 */
using Cinemachine;
using Cooking.Seasoning;
using Mai;
using Mai.Utils;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Scrolls the global view camera along its dolly track.
    /// </summary>
    public class GlobalViewManager : BaseView
    {
        [SerializeField] protected FoodMovingManager foodMovingManager;
        [SerializeField] protected SeasoningBoxManager seasoningBoxManager;
        [SerializeField] protected WorldClickManager worldClickManager;
        [SerializeField] protected FoodPlacerMovingManager foodPlacerMovingManager;

        [SerializeField] protected CMDollyCart cmDollyCart;
        [SerializeField] protected Transform dollyTiltTrans;
        [SerializeField] protected bool enableMouseScroll;

        [SerializeField] protected float scrollScreenSidePaddingMinPx = 40;
        [SerializeField] protected float scrollScreenNoScrollAreaPerHeight = 1.1f;
        [SerializeField] protected Range scrollingSpeedRange = new Range(0.1f, 0.5f);
        [SerializeField] protected float tiltAgnle = 10;

        protected float prevDollyPos;
        public float ScrollSpeed { get; private set; }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        /// <summary>
        /// A stored position of 0 or less counts as none and leaves the cart where it was.
        /// </summary>
        protected override void OnSetActive(bool toActive)
        {
            if (toActive && ViewsManager.Instance.PreviousView && ViewsManager.Instance.PreviousView.nearestGlobalCamTrackPos > 0)
            {
                cmDollyCart.m_Position = ViewsManager.Instance.PreviousView.nearestGlobalCamTrackPos;
            }
        }

        private void Update()
        {
            if (isActivated == false) return;

            UpdateCameraScroll();
        }

        protected void UpdateCameraScroll()
        {
            // While the cursor is hidden nothing moves, and ScrollSpeed keeps its last value.
            if (BaseCursorManager.Instance.IsVisible == false) return;

            Range noScrollRange = GetNoScrollRange();
            // Axis input is used whenever mouse scrolling is off or the camera axis has an input
            // source right now.
            bool useAxisInput = !enableMouseScroll || CookInput.Player.GetCurrentInputSources(RewiredConsts.Action.CameraX).Count > 0;

            float scrollSpeed = 0;
            if (useAxisInput)
            {
                // Full axis deflection scrolls at the top of the speed range.
                scrollSpeed = CookInput.Player.GetAxis(RewiredConsts.Action.CameraX) * scrollingSpeedRange.to;
            }
            else
            {
                float cursorX = BaseCursorManager.screenPosition.x;
                // Pixels past the band, divided by the minimum padding, are mapped through
                // scrollingSpeedRange; the left side gives a negative speed.
                float leftOverflow = noScrollRange.from - cursorX;
                if (leftOverflow > 0)
                {
                    scrollSpeed = -scrollingSpeedRange.EvaluateClamped(leftOverflow / scrollScreenSidePaddingMinPx);
                }
                else
                {
                    float rightOverflow = cursorX - noScrollRange.to;
                    if (rightOverflow > 0)
                    {
                        scrollSpeed = scrollingSpeedRange.EvaluateClamped(rightOverflow / scrollScreenSidePaddingMinPx);
                    }
                }
            }

            cmDollyCart.m_Position = Mathf.Clamp(cmDollyCart.m_Position + scrollSpeed * Time.deltaTime, 0, cmDollyCart.m_Path.PathLength);
            // The speed comes from the clamped movement, so it reads 0 at a path end even while
            // input keeps pushing.
            ScrollSpeed = (cmDollyCart.m_Position - prevDollyPos) / Time.deltaTime;
            prevDollyPos = cmDollyCart.m_Position;

            this.Watch("DollySpeed", ScrollSpeed);
        }

        /// <summary>
        /// The centre band is screen height × 1.1 wide, with equal padding on each side that never
        /// drops below the minimum. At 1920×1080 the band is 1188 px and the padding 366, giving
        /// 366 to 1554. At 1200×1080 the 12 px left over is under 80, so the padding stays 40.
        /// </summary>
        private Range GetNoScrollRange()
        {
            int screenWidth = Screen.width;
            float noScrollWidth = Screen.height * scrollScreenNoScrollAreaPerHeight;
            float sidePadding = scrollScreenSidePaddingMinPx;
            if (screenWidth - noScrollWidth > 2 * scrollScreenSidePaddingMinPx)
            {
                sidePadding = (screenWidth - noScrollWidth) / 2;
            }
            return new Range(sidePadding, screenWidth - sidePadding);
        }
    }
}
