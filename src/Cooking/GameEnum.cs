/*
 * Declares the shared enumerations for the cooking scene: states for photos, cutting, the knife,
 * the pan, food views, the fridge, input buttons and camera views, with nested namespaces holding
 * the focus, seasoning, phone, mobile-OS and serving states. No member has an explicit value, so
 * each takes its position from zero, and reordering members changes the integer each one maps to.
 */
namespace Cooking
{
    public enum PhotoState
    {
        Printed, Dragging, Placed
    }
    public enum CuttingState
    {
        NotTouching, Falling, AfterCutting
    }
    public enum KnifeState
    {
        Inactive, WaitingMode, CuttingMode, ToCutting, ToWaiting
    }

    public enum FryPanState
    {
        Sleeping, Rotating
    }

    public enum FoodViewState
    {
        /// <summary>
        /// NA is last, so it is 3; any new state placed before it shifts that value.
        /// </summary>
        InBowl, Cutting, Cooking, NA

    }

    public enum CuttingViewState
    {
        Inactive, Waiting, Cutting
    }


    /// <summary>
    /// four states: to open, to close, open, close
    /// </summary>
    public enum RefrigeratorState
    {
        /// <summary>
        /// Open is listed first and is 0, so an unassigned RefrigeratorState field reads as Open.
        /// </summary>
        Open, Close, ToOpen, ToClose
    }

    public enum SlotType
    {
        /// <summary>
        /// GroundPork is 4, the highest index here.
        /// </summary>
        Small, LargeSquare, LongThin, LongFat, GroundPork
    }

    public enum FoodMovingStates
    {
        Normal, Dragging, Focusing
    }

    public enum ButtonState
    {
        Normal, Hover, Down, DownLong, Drag
    }

    public enum OperationButton
    {
        Left, LeftHold, Right, Middle, LeftDrag
    }

    namespace Classes
    {
        public enum FocusState
        {
            Inactive, Focusing, Tasting
        }

    }

    namespace Seasoning
    {
        public enum SeasoningType
        {
            Oil, SoySauce, Salt, Water
        }

    }

    namespace Phone
    {
        public enum PhoneState
        {
            /// <summary>
            /// Ground is 0, so a default PhoneState is Ground.
            /// </summary>
            Ground, Watching, Folding, FoldingHover, Hiding, Camera
        }
    }

    namespace MobileSim
    {

        public enum PhoneOSState
        {
            Awake, Sleep
        }

        public enum CameraAppState
        {
            Idle, Camera, View
        }

        public enum OptionType
        {
            Dialogue, Emoji
        }

    }
    namespace Serving
    {
        public enum ServingState
        {
            /// <summary>
            /// Idle is 0 and Done is 3.
            /// </summary>
            Idle, Started, Half, Done
        }
    }

    public enum ViewName
    {
        /// <summary>
        /// Global is 0, so default(ViewName) is Global.
        /// </summary>
        Global,
        Cutting,
        Fridge,
        Tree,
        Serve
    }
}
