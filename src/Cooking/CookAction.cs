namespace Cooking
{
    /// <summary>
    /// Rewired actions the phone uses, by id, or by name for Rewired's own UI actions.
    /// </summary>
    public static class CookAction
    {
        public const int Interact = RewiredConsts.Action.Pick;
        public const int CameraZoom = RewiredConsts.Action.Zoom;
        public const int CameraShutter = RewiredConsts.Action.Shot;
        public const string UISubmit = "UISubmit";
    }
}
