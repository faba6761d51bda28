/*
 * On Start, caches Rewired player 0 in the static Player and hides the system cursor; the
 * constants alias Rewired action ids. IsController and IsMouse report whether an action's current
 * input comes from a joystick or a mouse, and both need Start to have run.
 */
using UnityEngine;
using Rewired;

namespace Cooking
{
    public class CookInput : MonoSingleton<CookInput>
    {
        public static Player Player;
        public const int Drag = RewiredConsts.Action.Pick;
        public const int Rotate = RewiredConsts.Action.Rotate;

        public static class GameAction
        {
            public const int Back = RewiredConsts.Action.Unfocus;
            public const int Phone = RewiredConsts.Action.Menu;
        }

        void Start()
        {
            Player = ReInput.players.GetPlayer(0);
            Cursor.visible = false;
        }

        public static bool IsController(int action) => Player.IsCurrentInputSource(action, ControllerType.Joystick);
        public static bool IsMouse(int action) => Player.IsCurrentInputSource(action, ControllerType.Mouse);
    }
}
