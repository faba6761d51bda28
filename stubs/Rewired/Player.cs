// Stand-in for Rewired's Player: reads the action state held by ReInput (by id or name) for the
// current frame; buttons and axes share one value per action (a held button reads 1).
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Mouse = 1,
        Joystick = 2
    }

    public struct InputActionSourceData
    {
    }

    public class Player
    {
        public bool GetButton(int actionId) => Now(actionId) > 0f;

        public bool GetButtonDown(int actionId) => Now(actionId) > 0f && Before(actionId) <= 0f;

        public bool GetButtonDown(string actionName) => GetButtonDown(ReInput.IdOf(actionName));

        public bool GetButtonUp(int actionId) => Now(actionId) <= 0f && Before(actionId) > 0f;

        public bool GetButtonUp(string actionName) => GetButtonUp(ReInput.IdOf(actionName));

        public float GetAxis(int actionId) => Now(actionId);

        public float GetAxisDelta(int actionId) => Now(actionId) - Before(actionId);

        public Vector2 GetAxis2D(int xAxisActionId, int yAxisActionId) => new Vector2(Now(xAxisActionId), Now(yAxisActionId));

        /// <summary>The sources contributing a non-zero value to the action this frame (one at most).</summary>
        public IList<InputActionSourceData> GetCurrentInputSources(int actionId)
        {
            var list = new List<InputActionSourceData>();
            if (Now(actionId) != 0f)
            {
                list.Add(new InputActionSourceData());
            }
            return list;
        }

        public bool IsCurrentInputSource(int actionId, ControllerType controllerType) => ReInput.IsSource(controllerType);

        static float Now(int actionId) => actionId < 0 ? 0f : ReInput.ValueAt(actionId, Time.frameCount);

        static float Before(int actionId) => actionId < 0 ? 0f : ReInput.ValueAt(actionId, Time.frameCount - 1);
    }
}
