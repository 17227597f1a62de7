// Stand-in for the Unity Input System package: actions and their map, the player input,
// devices and controls. There is no hardware: the host (the player or a test) drives the
// actions and the devices through the public methods marked "Host". As with the engine's input
// update, what the host does is queued and takes effect at the start of the next frame, before
// Update; action callbacks run there, on the loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        /// <summary>Whether the action is actuated (started and not yet canceled).</summary>
        private bool inProgress;

        public InputAction(string name = null)
        {
            this.name = name;
        }

        public string name { get; }

        public event Action<CallbackContext> started;

        public event Action<CallbackContext> performed;

        public event Action<CallbackContext> canceled;

        /// <summary>
        /// Host: actuates the action with <paramref name="value"/> (null for a button): started
        /// when it was not actuated, then performed. Again while actuated, it is a change of
        /// value: performed only.
        /// </summary>
        public void Press(object value = null)
        {
            EngineLoop.Post(() =>
            {
                var context = new CallbackContext(this, value);
                if (!inProgress)
                {
                    inProgress = true;
                    Raise(started, context);
                }
                Raise(performed, context);
            });
        }

        /// <summary>Host: lets go of the action: canceled, when it was actuated.</summary>
        public void Release()
        {
            EngineLoop.Post(() =>
            {
                if (!inProgress) return;
                inProgress = false;
                Raise(canceled, new CallbackContext(this, null));
            });
        }

        /// <summary>Calls each callback subscribed when the phase began; an exception is logged and the next callback still runs.</summary>
        private static void Raise(Action<CallbackContext> callbacks, CallbackContext context)
        {
            if (callbacks == null) return;
            foreach (Action<CallbackContext> callback in callbacks.GetInvocationList())
            {
                try { callback(context); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        public struct CallbackContext
        {
            private readonly object value;

            internal CallbackContext(InputAction action, object value)
            {
                this.action = action;
                this.value = value;
            }

            public InputAction action { get; }

            /// <summary>The value the action was actuated with; default when it has none (a button, a cancel, a default context).</summary>
            public TValue ReadValue<TValue>() where TValue : struct
            {
                return value == null ? default : (TValue)value;
            }
        }
    }

    public sealed class InputActionMap
    {
        internal readonly List<InputAction> Actions = new List<InputAction>();

        public InputActionMap(string name = null)
        {
            this.name = name;
        }

        public string name { get; }

        /// <summary>The action of that name (case-insensitive); throws when there is none.</summary>
        public InputAction this[string actionNameOrId]
        {
            get
            {
                InputAction action = Actions.FirstOrDefault(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
                if (action == null) throw new KeyNotFoundException("Cannot find action '" + actionNameOrId + "' in '" + name + "'");
                return action;
            }
        }
    }

    public static class InputActionSetupExtensions
    {
        public static InputAction AddAction(this InputActionMap map, string name)
        {
            var action = new InputAction(name);
            map.Actions.Add(action);
            return action;
        }
    }

    public class PlayerInput : MonoBehaviour
    {
        public InputActionMap currentActionMap { get; set; }

        public string currentControlScheme { get; private set; }

        public void SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
        {
            currentControlScheme = controlScheme;
        }
    }

    public abstract class InputControl
    {
        protected InputControl(string name)
        {
            this.name = name;
        }

        public string name { get; }

        /// <summary>Whether the control is away from its default state.</summary>
        public bool IsActuated() => EvaluateMagnitude() > 0f;

        public abstract float EvaluateMagnitude();
    }

    public abstract class InputDevice
    {
        private readonly List<InputControl> controls = new List<InputControl>();

        protected InputDevice(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public IReadOnlyList<InputControl> allControls => controls;

        protected T AddControl<T>(T control) where T : InputControl
        {
            controls.Add(control);
            return control;
        }

        /// <summary>Host: presses the button of that name (the device gets a button of any name the host uses).</summary>
        public void Press(string controlName) => EngineLoop.Post(() => GetButton(controlName).isPressed = true);

        /// <summary>Host: lets go of the button of that name.</summary>
        public void Release(string controlName) => EngineLoop.Post(() => GetButton(controlName).isPressed = false);

        private ButtonControl GetButton(string controlName)
        {
            return controls.OfType<ButtonControl>().FirstOrDefault(c => c.name == controlName) ?? AddControl(new ButtonControl(controlName));
        }
    }

    public sealed class Mouse : InputDevice
    {
        private Mouse() : base("Mouse")
        {
            position = AddControl(new Vector2Control("position", false));
            scroll = AddControl(new Vector2Control("scroll", true));
        }

        public static Mouse current { get; private set; } = new Mouse();

        internal static void Reset() => current = new Mouse();

        /// <summary>Pointer position in screen pixels.</summary>
        public Vector2Control position { get; }

        /// <summary>Wheel movement of this frame.</summary>
        public Vector2Control scroll { get; }

        /// <summary>Host: moves the pointer to a screen position.</summary>
        public void Move(Vector2 position) => EngineLoop.Post(() => this.position.Apply(position));

        /// <summary>Host: turns the wheel; the movement counts for one frame.</summary>
        public void Scroll(Vector2 delta) => EngineLoop.Post(() => scroll.Apply(delta));
    }

    public sealed class Gamepad : InputDevice
    {
        private Gamepad() : base("Gamepad")
        {
        }

        public static Gamepad current { get; private set; } = new Gamepad();

        internal static void Reset() => current = new Gamepad();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl
    {
        internal ButtonControl(string name) : base(name)
        {
        }

        public bool isPressed { get; internal set; }

        public override float EvaluateMagnitude() => isPressed ? 1f : 0f;
    }

    /// <summary>
    /// A two-axis value kept per frame. A delta control (the wheel) adds up what came in during a
    /// frame and reads zero in a frame that got nothing.
    /// </summary>
    public class Vector2Control : InputControl
    {
        private readonly bool isDelta;
        private Vector2 value;
        private Vector2 previousValue;
        private int valueFrame = -1;

        internal Vector2Control(string name, bool isDelta) : base(name)
        {
            this.isDelta = isDelta;
        }

        public Vector2 ReadValue() => isDelta && valueFrame != Time.frameCount ? Vector2.zero : value;

        public Vector2 ReadValueFromPreviousFrame() => valueFrame == Time.frameCount ? previousValue : ValueAtEndOf(Time.frameCount - 1);

        public override float EvaluateMagnitude() => ReadValue().magnitude;

        internal void Apply(Vector2 input)
        {
            int frame = Time.frameCount;
            if (valueFrame != frame)
            {
                previousValue = ValueAtEndOf(frame - 1);
                value = isDelta ? Vector2.zero : value;
                valueFrame = frame;
            }
            value = isDelta ? value + input : input;
        }

        /// <summary>The value at the end of a frame not before the last change.</summary>
        private Vector2 ValueAtEndOf(int frame) => !isDelta || valueFrame == frame ? value : Vector2.zero;
    }
}
