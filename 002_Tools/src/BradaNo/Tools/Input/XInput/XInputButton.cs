/*
 * Turns one gamepad button or d-pad direction into edge and level flags. It compares the previous
 * and current snapshots held in the player's shared XInputState. UpdateButton should run after
 * that state has been refreshed for the frame. Because the state shifts at most once per frame,
 * Pressed and Released stay true for the whole frame in which the change happened. Reset clears
 * the flags without touching the shared state.
 */
using XInputDotNetPure;

namespace BradaNo.Tools.Input.XInput {
    public class XInputButton : IButton {
        /// <summary>
        /// XInputProvider parses binding input into this enum to decide whether a binding is a real
        /// button.
        /// </summary>
        public enum Type {
            A,
            B,
            X,
            Y,
            LeftShoulder,
            RightShoulder,
            DPadLeft,
            DPadUp,
            DPadRight,
            DPadDown,
            LeftStick,
            RightStick,
            Start,
            Back,
            Guide
        }

        private readonly Type buttonType;
        private readonly XInputState xInputState;
        private bool isBroken;

        public XInputButton(Type type, int joystickNumber) {
            buttonType = type;
            // Uses the same shared per-player state as the axes, so joystickNumber must be 0 to 3.
            xInputState = XInputProvider.gamepads[joystickNumber];
        }

        public bool Pressed { get; private set; }
        public bool Released { get; private set; }
        public bool IsDown { get; private set; }

        public bool UpdateButton() {
            if (isBroken) {
                return false;
            }

            // Both snapshots are read for the same control, so edges come from one consistent
            // pair.
            ButtonState prevState;
            ButtonState currState;

            // D-pad directions come from the DPad group; every other control comes from Buttons.
            switch (buttonType) {
                case Type.A:
                    prevState = xInputState.previous.Buttons.A;
                    currState = xInputState.current.Buttons.A;
                    break;
                case Type.B:
                    prevState = xInputState.previous.Buttons.B;
                    currState = xInputState.current.Buttons.B;
                    break;
                case Type.X:
                    prevState = xInputState.previous.Buttons.X;
                    currState = xInputState.current.Buttons.X;
                    break;
                case Type.Y:
                    prevState = xInputState.previous.Buttons.Y;
                    currState = xInputState.current.Buttons.Y;
                    break;
                case Type.LeftShoulder:
                    prevState = xInputState.previous.Buttons.LeftShoulder;
                    currState = xInputState.current.Buttons.LeftShoulder;
                    break;
                case Type.RightShoulder:
                    prevState = xInputState.previous.Buttons.RightShoulder;
                    currState = xInputState.current.Buttons.RightShoulder;
                    break;
                case Type.DPadLeft:
                    prevState = xInputState.previous.DPad.Left;
                    currState = xInputState.current.DPad.Left;
                    break;
                case Type.DPadUp:
                    prevState = xInputState.previous.DPad.Up;
                    currState = xInputState.current.DPad.Up;
                    break;
                case Type.DPadRight:
                    prevState = xInputState.previous.DPad.Right;
                    currState = xInputState.current.DPad.Right;
                    break;
                case Type.DPadDown:
                    prevState = xInputState.previous.DPad.Down;
                    currState = xInputState.current.DPad.Down;
                    break;
                case Type.LeftStick:
                    prevState = xInputState.previous.Buttons.LeftStick;
                    currState = xInputState.current.Buttons.LeftStick;
                    break;
                case Type.RightStick:
                    prevState = xInputState.previous.Buttons.RightStick;
                    currState = xInputState.current.Buttons.RightStick;
                    break;
                case Type.Start:
                    prevState = xInputState.previous.Buttons.Start;
                    currState = xInputState.current.Buttons.Start;
                    break;
                case Type.Back:
                    prevState = xInputState.previous.Buttons.Back;
                    currState = xInputState.current.Buttons.Back;
                    break;
                case Type.Guide:
                    prevState = xInputState.previous.Buttons.Guide;
                    currState = xInputState.current.Buttons.Guide;
                    break;
                default:
                    // Once this is set, every later update returns false without reading state or
                    // logging again.
                    isBroken = true;
                    UnityEngine.Debug.LogError("Unimplemented " + typeof(Type) + ": " + buttonType);
                    return false;
            }

            // Pressed is true only on a released-to-pressed change and Released only on the
            // reverse. Holding the button keeps IsDown true and both edges false.
            Pressed = currState == ButtonState.Pressed && prevState == ButtonState.Released;
            Released = currState == ButtonState.Released && prevState == ButtonState.Pressed;
            IsDown = currState == ButtonState.Pressed;

            // The return value reports only a new press, not a held button.
            return Pressed;
        }

        public void Reset() {
            Pressed = false;
            Released = false;
            IsDown = false;
        }

        public InputBinding ToBinding() {
            // The binding carries only the button type, with invert always false.
            return new InputBinding(null, buttonType, null, false);
        }
    }
}
