/*
 * Connects bindings to one XInput gamepad. A static table holds the shared snapshot state for
 * every player index; each provider refreshes its own entry, then lets the base class update the
 * bound controls. A binding becomes an XInputButton or XInputAxis when its input names one of
 * their types. Otherwise it becomes an adapter: an axis used as a button, or two buttons used as
 * an axis. The provider also runs timed rumble, which UpdateInputProvider stops once its duration
 * has passed or the pad disconnects.
 */
using System;
using UnityEngine;

namespace BradaNo.Tools.Input.XInput {
    public sealed class XInputProvider : InputProvider {
        /// <summary>
        /// One state per player index, built in the static constructor; XInputAxis and XInputButton
        /// read from these same entries.
        /// </summary>
        internal static readonly XInputState[] gamepads;

        private readonly XInputDotNetPure.PlayerIndex playerIndex;
        private readonly XInputState gamepad;
        private bool isRumbling;
        private float timeOfRumbleStart;
        private float durationOfRumble;
        private float currentRumbleIntensity;

        static XInputProvider() {
            // Create gamepad states for all 4 joysticks
            XInputDotNetPure.PlayerIndex[] indices = (XInputDotNetPure.PlayerIndex[])Enum.GetValues(typeof(XInputDotNetPure.PlayerIndex));
            // Fixed at four entries, so joystick numbers must be 0 to 3.
            gamepads = new XInputState[4];

            for (int i = 0; i < indices.Length; ++i) {
                gamepads[i] = new XInputState(indices[i]);
                // Primes the snapshot so that, on a later frame, previous holds a real reading
                // instead of the default state.
                gamepads[i].Update();
            }
        }

        public XInputProvider(InputBinding[] bindings, InputActions actions, int joystickNumber) {
            gamepad = gamepads[joystickNumber];
            // Joystick number 0 maps to the first PlayerIndex value, 1 to the second, and so on.
            playerIndex = (XInputDotNetPure.PlayerIndex)joystickNumber;

            InputActions = actions;
            // Queried directly here because the shared state may not have been refreshed yet this
            // frame.
            IsConnected = XInputDotNetPure.GamePad.GetState(playerIndex, XInputDotNetPure.GamePadDeadZone.None).IsConnected;

            Remap(bindings);
        }

        public override bool UpdateInputProvider() {
            // Refreshes the shared state before the base update reads the controls; a second
            // provider on the same pad in the same frame leaves it unchanged.
            gamepad.Update();

            IsConnected = gamepad.current.IsConnected;
            if (IsConnected) {
                UpdateRumble();
            } else if (isRumbling) {
                DisableRumble();
            }

            return base.UpdateInputProvider();
        }

        /// <summary>
        /// Checks the held state in the current snapshot for every face, shoulder, stick-click,
        /// menu and d-pad button, bound or not; triggers and stick directions are not counted.
        /// </summary>
        public override bool CheckForAnyButtonIncludingUnbound() {
            XInputDotNetPure.GamePadButtons buttons = gamepad.current.Buttons;
            XInputDotNetPure.GamePadDPad dpad = gamepad.current.DPad;
            return
                buttons.A == XInputDotNetPure.ButtonState.Pressed ||
                buttons.B == XInputDotNetPure.ButtonState.Pressed ||
                buttons.Back == XInputDotNetPure.ButtonState.Pressed ||
                buttons.Guide == XInputDotNetPure.ButtonState.Pressed ||
                buttons.LeftShoulder == XInputDotNetPure.ButtonState.Pressed ||
                buttons.LeftStick == XInputDotNetPure.ButtonState.Pressed ||
                buttons.RightShoulder == XInputDotNetPure.ButtonState.Pressed ||
                buttons.RightStick == XInputDotNetPure.ButtonState.Pressed ||
                buttons.Start == XInputDotNetPure.ButtonState.Pressed ||
                buttons.X == XInputDotNetPure.ButtonState.Pressed ||
                buttons.Y == XInputDotNetPure.ButtonState.Pressed ||
                dpad.Down == XInputDotNetPure.ButtonState.Pressed ||
                dpad.Left == XInputDotNetPure.ButtonState.Pressed ||
                dpad.Right == XInputDotNetPure.ButtonState.Pressed ||
                dpad.Up == XInputDotNetPure.ButtonState.Pressed;
        }

        public override void EnableRumble(float strength, float duration) {
            // A weaker request is dropped while one is active, and an equal or stronger one
            // replaces it and restarts the timer. Example: 0.8 for 1 s at time 10, then 0.5 at
            // time 10.2, is ignored; the rumble ends on the first update after time 11.
            if (strength < currentRumbleIntensity) {
                // New rumble isn't more intense than the current one.
                return;
            }

            // Uses real time, so pausing or scaling game time doesn't stretch the rumble.
            timeOfRumbleStart = Time.realtimeSinceStartup;
            durationOfRumble = duration;
            currentRumbleIntensity = strength;
            isRumbling = true;

            XInputDotNetPure.GamePad.SetVibration(playerIndex, strength, strength);
        }

        public override void DisableRumble() {
            isRumbling = false;
            // Zeroing the intensity lets the next request of any strength start.
            currentRumbleIntensity = 0.0f;
            XInputDotNetPure.GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
        }

        public override void Teardown() {
            DisableRumble();
        }

        protected override IButton CreateButtonWithBinding(InputBinding binding, InputActionDescription description) {
            // An invalid binding gets a Unity.Button placeholder built with null, not a null
            // result.
            if (!binding.IsValid) {
                return new Unity.Button(null);
            }

            IButton button = null;

            XInputButton.Type buttonType = XInputButton.Type.A;
            // Input that names a button type gives a real button; otherwise it is tried as an axis
            // and wrapped with a 0.1 threshold.
            if (EnumParseUtils<Enum>.TryParse(binding.input, ref buttonType)) {
                button = new XInputButton(buttonType, (int)playerIndex);
            } else {
                IAxis axis = CreateAxisWithBinding(binding, description);
                if (axis != null) {
                    button = new ButtonFromAxis(axis, 0.1f);
                }
            }

            // Repeat wrapping is applied last, around whichever button was made.
            if (description.repeat && button != null) {
                button = new ButtonRepeat(button);
            }

            return button;
        }

        protected override IAxis CreateAxisWithBinding(InputBinding binding, InputActionDescription description) {
            if (!binding.IsValid) {
                return new Unity.Axis(null);
            }

            float? deadZone = null;
            // An axis built for a button action gets a 0.5 dead zone. Example: below half
            // deflection it reads 0, and after rescaling a raw 0.55 gives 0.1.
            if (description.inputType == typeof(IButton)) {
                deadZone = 0.5f;
            }

            XInputAxis.Type axisType = XInputAxis.Type.LeftThumbstickX;
            if (EnumParseUtils<Enum>.TryParse(binding.input, ref axisType)) {
                return new XInputAxis(axisType, (int)playerIndex, deadZone, invert: binding.invert);
            }

            // Input that names a button type becomes the positive button, paired with a button
            // built from negativeInput to form a two-way axis.
            XInputButton.Type buttonType = XInputButton.Type.A;
            IButton positiveButton = EnumParseUtils<Enum>.TryParse(binding.input, ref buttonType) ? CreateButtonWithBinding(binding, description) : null;
            if (positiveButton != null) {
                IButton negativeButton = CreateButtonWithBinding(new InputBinding(binding.action, binding.negativeInput, null), description);

                float? gravity = null;
                // Gravity 0 is passed for actions that ask for no smoothing; otherwise null is
                // handed to AxisFromButton.
                if (description.noSmoothing) {
                    gravity = 0.0f;
                }

                return new AxisFromButton(positiveButton, negativeButton, null, gravity);
            }

            return null;
        }

        private void UpdateRumble() {
            // Checked only while the pad is connected; on a disconnect, UpdateInputProvider stops
            // the rumble through DisableRumble instead.
            if (isRumbling && Time.realtimeSinceStartup > timeOfRumbleStart + durationOfRumble) {
                DisableRumble();
            }
        }
    }
}
