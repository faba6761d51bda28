// Stand-in for Rewired's Player: reads the action state held by ReInput (by id or name) for the
// current frame; buttons and axes share one value per action (a held button reads 1).
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard = 0,
        Mouse = 1,
        Joystick = 2,
        Custom = 20
    }

    public struct InputActionSourceData
    {
        readonly ControllerType type;

        internal InputActionSourceData(ControllerType type)
        {
            this.type = type;
        }

        public ControllerType controllerType => type;
    }

    public class Player
    {
        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id { get; }

        public string name { get; }

        public bool GetButton(int actionId) => Now(actionId) > 0f;

        public bool GetButton(string actionName) => GetButton(ReInput.IdOf(actionName));

        public bool GetButtonDown(int actionId) => Now(actionId) > 0f && Before(actionId) <= 0f;

        public bool GetButtonDown(string actionName) => GetButtonDown(ReInput.IdOf(actionName));

        public bool GetButtonUp(int actionId) => Now(actionId) <= 0f && Before(actionId) > 0f;

        public bool GetButtonUp(string actionName) => GetButtonUp(ReInput.IdOf(actionName));

        public float GetAxis(int actionId) => Now(actionId);

        public float GetAxis(string actionName) => GetAxis(ReInput.IdOf(actionName));

        public float GetAxisDelta(int actionId) => Now(actionId) - Before(actionId);

        public Vector2 GetAxis2D(int xAxisActionId, int yAxisActionId) => new Vector2(Now(xAxisActionId), Now(yAxisActionId));

        /// <summary>The sources contributing a non-zero value to the action this frame (one at most).</summary>
        public IList<InputActionSourceData> GetCurrentInputSources(int actionId)
        {
            var list = new List<InputActionSourceData>();
            if (Now(actionId) != 0f)
            {
                list.Add(new InputActionSourceData(ReInput.SourceFor(actionId)));
            }
            return list;
        }

        public bool IsCurrentInputSource(int actionId, ControllerType controllerType) => ReInput.IsSource(controllerType);

        static float Now(int actionId) => actionId < 0 ? 0f : ReInput.ValueAt(actionId, Time.frameCount);

        static float Before(int actionId) => actionId < 0 ? 0f : ReInput.ValueAt(actionId, Time.frameCount - 1);
    }
}
