/*
 * Feeds Unity's legacy mouse input into Rewired's UI pointer module as a mouse source, taking
 * cursor position and delta from BaseCursorManager.
 */
using UnityEngine;
using Rewired;
using Rewired.Integration.UnityUI;
using Rewired.UI;

namespace Mai
{
    public class RewiredMouseInputSource : MonoBehaviour, IMouseInputSource
    {
        public int m_playerId;
        public int playerId { get => m_playerId;}
        /// <summary>
        /// Fixed answers: the source is always enabled, never locked, and reports two buttons.
        /// </summary>
        public bool enabled => true;
        public bool locked => false;
        public int buttonCount => 2;
        public Vector2 screenPosition => BaseCursorManager.screenPosition;
        public Vector2 screenPositionDelta => BaseCursorManager.Instance.ScreenPositionDeltaHook();
        void Start()
        {
            // Needs a RewiredPointerInputModule on the same GameObject; without one GetComponent
            // returns null and this call throws.
            GetComponent<RewiredPointerInputModule>().AddMouseInputSource(this);
        }
        public bool GetButtonDown(int button)
        {
            return Input.GetMouseButtonDown(button);
        }
        public bool GetButtonUp(int button)
        {
            return Input.GetMouseButtonUp(button);
        }
        public bool GetButton(int button)
        {
            return Input.GetMouseButton(button);
        }
        public Vector2 wheelDelta => Input.mouseScrollDelta;
    }
}
