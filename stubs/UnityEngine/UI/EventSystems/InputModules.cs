// Stand-in for Unity UI (UnityEngine.EventSystems input modules): BaseInput reads the mouse from
// UnityEngine.Input; the modules are the EventSystem's current module and source of input (the
// EventSystem itself runs the pointer processing and records the mouse state in PointerInputModule).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseInput : UIBehaviour
    {
        public virtual Vector2 mousePosition => Input.mousePosition;

        public virtual Vector2 mouseScrollDelta => Input.mouseScrollDelta;

        public virtual bool GetMouseButtonDown(int button)
        {
            return Input.GetMouseButtonDown(button);
        }

        public virtual bool GetMouseButtonUp(int button)
        {
            return Input.GetMouseButtonUp(button);
        }

        public virtual bool GetMouseButton(int button)
        {
            return Input.GetMouseButton(button);
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        BaseInput m_DefaultInput;
        [SerializeField] BaseInput m_InputOverride;

        public BaseInput input
        {
            get
            {
                if (m_InputOverride != null)
                {
                    return m_InputOverride;
                }
                if (m_DefaultInput == null)
                {
                    m_DefaultInput = GetComponent<BaseInput>();
                    if (m_DefaultInput == null)
                    {
                        m_DefaultInput = gameObject.AddComponent<BaseInput>();
                    }
                }
                return m_DefaultInput;
            }
        }

        public BaseInput inputOverride
        {
            get => m_InputOverride;
            set => m_InputOverride = value;
        }

        public virtual void UpdateModule()
        {
        }

        public virtual bool IsModuleSupported()
        {
            return true;
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;

        /// <summary>The mouse buttons' state as of the last frame the EventSystem processed.</summary>
        public readonly MouseState m_MouseState = new MouseState();

        /// <summary>
        /// Unlike Unity, which also keeps each button's press state for the frame, this stub stores
        /// only the pointer data.
        /// </summary>
        public class MouseButtonEventData
        {
            public PointerEventData buttonData;
        }

        public class ButtonState
        {
            public PointerEventData.InputButton button = PointerEventData.InputButton.Left;
            public MouseButtonEventData eventData;
        }

        public class MouseState
        {
            readonly List<ButtonState> trackedButtons = new List<ButtonState>();

            public ButtonState GetButtonState(PointerEventData.InputButton button)
            {
                var state = trackedButtons.Find(b => b.button == button);
                if (state == null)
                {
                    state = new ButtonState { button = button, eventData = new MouseButtonEventData() };
                    trackedButtons.Add(state);
                }
                return state;
            }

            public void SetButtonState(PointerEventData.InputButton button, PointerEventData data)
            {
                var state = GetButtonState(button);
                state.eventData.buttonData = data;
            }
        }
    }

    /// <summary>
    /// Unity's StandaloneInputModule processes mouse, touch, keyboard navigation, submit and cancel
    /// itself; this one adds nothing, and the EventSystem does the left-mouse processing.
    /// </summary>
    public class StandaloneInputModule : PointerInputModule
    {
    }
}
