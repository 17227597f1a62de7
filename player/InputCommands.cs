/*
 * Turns text commands into simulated input: an action word presses the action of that name in the
 * current PlayerInput map and on the gamepad, click, hover and leave send UI pointer events to a
 * GameObject found by name, and wait holds back further commands. Program's loop calls BeforeFrame
 * before each step and Execute for queued lines while IsWaiting is false, so a tapped action is
 * released on a later frame than its press. Pressing or releasing an action other than Any does
 * the same to Any.
 */
namespace Seldalia.Player
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.Linq;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.InputSystem;
    using UnityEngine.UI;

    /// <summary>
    /// The player's input commands, one a line: ACTION [x y], hold ACTION [x y], release ACTION,
    /// click NAME, hover NAME, leave NAME, wait SECONDS, quit. Tests drive the scenes through it too.
    /// </summary>
    public class InputCommands
    {
        private const string AnyAction = "Any";

        /// <summary>
        /// Taps awaiting release, with the frame of their press; duplicates are kept, so one action
        /// tapped twice in a frame is released twice.
        /// </summary>
        private readonly List<(string action, int frame)> pendingReleases = new List<(string, int)>();
        /// <summary>
        /// Negative infinity keeps IsWaiting false until the first wait.
        /// </summary>
        private float waitUntil = float.NegativeInfinity;
        private int pointerMoves;

        /// <summary>True while a wait command lets time pass.</summary>
        public bool IsWaiting => Time.time < waitUntil;

        public void Execute(string line)
        {
            // A null separator splits on any whitespace and empty entries are dropped, so "  hold
            // Move 1 0" gives four words.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            switch (words[0])
            {
                case "wait":
                    // A new wait replaces the old end time rather than extending it.
                    waitUntil = Time.time + float.Parse(words[1], CultureInfo.InvariantCulture);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                case "hold":
                    Press(words[1], ReadValue(words, 2));
                    break;
                case "release":
                    Release(words[1]);
                    break;
                case "click":
                    Point(words[1], ExecuteEvents.pointerClickHandler, go => go.GetComponent<Button>() != null);
                    break;
                case "hover":
                    Point(words[1], ExecuteEvents.pointerEnterHandler, go => true);
                    break;
                case "leave":
                    Point(words[1], ExecuteEvents.pointerExitHandler, go => true);
                    break;
                default:
                    // Any other word is tapped: pressed at, say, frame 40, queued as that action
                    // with 40, and released by BeforeFrame once frameCount reaches 41.
                    Press(words[0], ReadValue(words, 1));
                    pendingReleases.Add((words[0], Time.frameCount));
                    break;
            }
        }

        /// <summary>Called before each frame: a tapped action is let go on the frame after its press.</summary>
        public void BeforeFrame()
        {
            // ToArray takes a snapshot, since the loop removes from the list it would otherwise be
            // enumerating.
            foreach ((string action, int frame) in pendingReleases.Where(r => r.frame < Time.frameCount).ToArray())
            {
                pendingReleases.Remove((action, frame));
                Release(action);
            }
        }

        private static object ReadValue(string[] words, int index)
        {
            // Two words must follow index: "Move 1 0" with index 1 gives (1, 0), while "Move 1"
            // gives null.
            if (words.Length < index + 2) return null;
            return new Vector2(float.Parse(words[index], CultureInfo.InvariantCulture), float.Parse(words[index + 1], CultureInfo.InvariantCulture));
        }

        private static InputActionMap ActionMap => UnityEngine.Object.FindObjectOfType<PlayerInput>().currentActionMap;

        private static void Press(string action, object value)
        {
            ActionMap[action].Press(value);
            Gamepad.current.Press(action);
            if (action != AnyAction) ActionMap[AnyAction].Press();
        }

        private static void Release(string action)
        {
            ActionMap[action].Release();
            Gamepad.current.Release(action);
            if (action != AnyAction) ActionMap[AnyAction].Release();
        }

        private void Point<T>(string name, ExecuteEvents.EventFunction<T> handler, Func<GameObject, bool> accepts) where T : IEventSystemHandler
        {
            GameObject target = GameObject.Find(name);
            if (target == null || !accepts(target))
            {
                Debug.LogWarning("No active object to point at: " + name);
                return;
            }
            // The first pointer command moves to x 150, the second to 100, alternating so each
            // move changes the position.
            var position = new Vector2(100f + 50f * (++pointerMoves % 2), 100f);
            Mouse.current.Move(position);
            EngineLoop.Post(() => ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current) { position = position }, handler));
        }
    }
}
