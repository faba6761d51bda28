/*
 * Runs one text command per line, turns it into simulated input, then advances the game by a
 * number of frames. Run splits the line into a verb and its argument. Most verbs set key, mouse,
 * wheel or Rewired button and axis state, or click a UI object. Run then calls Game.Frames so that
 * the input takes effect before the next line is read. It returns text to print, or null.
 */
using System;
using System.Globalization;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GamePlayer
{
    /// <summary>
    /// The player's commands, one a line; each runs at least one frame.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Parsing uses the invariant culture, so "0.5" reads the same on any system locale; bad
        /// text throws out of Run.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        public string Run(string line)
        {
            // With a count of 2 the rest of the line stays whole, and it can keep leading spaces
            // ("axis  Move 0.5" leaves " Move 0.5"), which is why the argument is trimmed below.
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are treated as comments: nothing is set and no
            // frame runs.
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                return null;
            }
            // arg is the whole remainder, for one-argument verbs; args is its word split, used by
            // axis and mouse.
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            string[] args = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string output = null;
            // By default every command runs one frame, so the state it sets is seen by the game
            // before the next command.
            int frames = 1;
            switch (parts[0])
            {
                case "frames":
                    frames = int.Parse(arg);
                    break;
                case "wait":
                    // Seconds become whole frames. If FrameStep were 0.02, "wait 0.5" would give
                    // 25 frames; "wait 0" still runs 1.
                    frames = Mathf.Max(1, Mathf.RoundToInt(F(arg) / EngineHost.FrameStep));
                    break;
                case "key":
                    // Key names are matched ignoring case, so "space" works; an unknown name
                    // throws.
                    Input.SetKey(Enum.Parse<KeyCode>(arg, true), true);
                    break;
                case "keyup":
                    Input.SetKey(Enum.Parse<KeyCode>(arg, true), false);
                    break;
                case "mouse":
                    output = Mouse(arg, args);
                    break;
                case "wheel":
                    Input.SetMouseScrollDelta(new Vector2(0, F(arg)));
                    break;
                case "press":
                    ReInput.SetButton(Action(arg), true);
                    break;
                case "release":
                    ReInput.SetButton(Action(arg), false);
                    break;
                case "axis":
                    // This needs an action and a value; a missing value makes args[1] throw.
                    ReInput.SetAxis(Action(args[0]), F(args[1]));
                    break;
                case "click":
                    output = Click(arg);
                    break;
                case "show":
                    output = Show.Screen();
                    // With zero frames the Frames loop does nothing, so looking at the screen does
                    // not move time on.
                    frames = 0;
                    break;
                case "quit":
                    // This returns before Frames; Game.Quit ends Program's read loop.
                    Game.Quit = true;
                    return null;
                default:
                    // An unknown verb returns its message without stepping a frame.
                    return "unknown command: " + parts[0];
            }
            Game.Frames(frames);
            return output;
        }

        /// <summary>
        /// ReInput takes a name or an id; a negative result means no such action and becomes an
        /// ArgumentException.
        /// </summary>
        static int Action(string nameOrId)
        {
            int id = ReInput.ResolveAction(nameOrId);
            if (id < 0)
            {
                throw new ArgumentException("no such action: " + nameOrId);
            }
            return id;
        }

        /// <summary>Moves the mouse to screen pixels, or onto the named active object (or a child of it by
        /// PARENT/CHILD) as the main camera sees it.</summary>
        static string Mouse(string arg, string[] args)
        {
            // Two numbers are pixel coordinates; anything else is taken as an object path, so a
            // name made of two numeric words would be read as coordinates.
            if (args.Length == 2 && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                && float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            {
                Input.SetMousePosition(new Vector2(x, y));
                return null;
            }
            // Only the first slash splits: "Canvas/Panel/Button" finds "Canvas", then
            // transform.Find("Panel/Button") walks the rest as a path.
            var path = arg.Split('/', 2);
            var target = GameObject.Find(path[0]);
            if (target != null && path.Length > 1)
            {
                target = target.transform.Find(path[1])?.gameObject;
            }
            if (target == null)
            {
                return "no active object named " + arg;
            }
            // The screen point's z (depth) is dropped. Camera.main must exist.
            var p = Camera.main.WorldToScreenPoint(target.transform.position);
            Input.SetMousePosition(new Vector2(p.x, p.y));
            return null;
        }

        static string Click(string name)
        {
            // Every Transform is scanned, and the first active one under a Canvas with this exact
            // name wins. With duplicate names, which one is found depends on FindObjectsOfType's
            // order.
            var target = UnityEngine.Object.FindObjectsOfType<Transform>()
                .Select(t => t.gameObject)
                .FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.GetComponentInParent<Canvas>() != null);
            if (target == null)
            {
                return "no active UI object named " + name;
            }
            // A false result from EventSystem.Click becomes a message rather than an error.
            return EventSystem.Click(target) ? null : name + " took no click";
        }
    }
}
