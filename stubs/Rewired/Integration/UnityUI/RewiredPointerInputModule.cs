// Stand-in for Rewired's Unity UI integration (RewiredPointerInputModule): the EventSystem's
// pointer module; once a custom mouse (IMouseInputSource) is added, the UI pointer reads that
// mouse's position, buttons and wheel instead of UnityEngine.Input. The EventSystem runs the
// pointer processing and records the buttons' state in m_MouseState.
using System;
using System.Collections.Generic;
using Rewired.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public class RewiredPointerInputModule : PointerInputModule
    {
        readonly List<IMouseInputSource> m_MouseInputSources = new List<IMouseInputSource>();

        public void AddMouseInputSource(IMouseInputSource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (!m_MouseInputSources.Contains(source))
            {
                m_MouseInputSources.Add(source);
            }
            var bridge = GetComponent<MouseInputSourceInput>();
            if (bridge == null)
            {
                bridge = gameObject.AddComponent<MouseInputSourceInput>();
            }
            bridge.module = this;
            inputOverride = bridge;
        }

        /// <summary>The first added mouse that still exists and is enabled, or null.</summary>
        internal IMouseInputSource CurrentMouseSource
        {
            get
            {
                foreach (var source in m_MouseInputSources)
                {
                    if (source is UnityEngine.Object o && o == null)
                    {
                        continue;
                    }
                    if (source.enabled)
                    {
                        return source;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>Hands the module's custom mouse to the EventSystem as its input.</summary>
    internal sealed class MouseInputSourceInput : BaseInput
    {
        public RewiredPointerInputModule module;

        IMouseInputSource Source => module == null ? null : module.CurrentMouseSource;

        public override Vector2 mousePosition
        {
            get
            {
                var source = Source;
                return source != null ? source.screenPosition : base.mousePosition;
            }
        }

        public override Vector2 mouseScrollDelta
        {
            get
            {
                var source = Source;
                return source != null ? source.wheelDelta : base.mouseScrollDelta;
            }
        }

        public override bool GetMouseButtonDown(int button)
        {
            var source = Source;
            if (source == null)
            {
                return base.GetMouseButtonDown(button);
            }
            return !source.locked && button < source.buttonCount && source.GetButtonDown(button);
        }

        public override bool GetMouseButtonUp(int button)
        {
            var source = Source;
            if (source == null)
            {
                return base.GetMouseButtonUp(button);
            }
            return button < source.buttonCount && source.GetButtonUp(button);
        }

        public override bool GetMouseButton(int button)
        {
            var source = Source;
            if (source == null)
            {
                return base.GetMouseButton(button);
            }
            return !source.locked && button < source.buttonCount && source.GetButton(button);
        }
    }
}
