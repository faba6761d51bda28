// Stand-in for Rewired.UI.IMouseInputSource: a mouse that drives Rewired's UI pointer module.
using UnityEngine;

namespace Rewired.UI
{
    public interface IMouseInputSource
    {
        bool enabled { get; }

        bool locked { get; }

        int buttonCount { get; }

        Vector2 screenPosition { get; }

        Vector2 wheelDelta { get; }

        bool GetButtonDown(int button);

        bool GetButtonUp(int button);

        bool GetButton(int button);
    }
}
