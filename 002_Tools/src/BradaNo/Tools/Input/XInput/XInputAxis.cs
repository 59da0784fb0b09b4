/*
 * Reads one stick or trigger axis from the per-player gamepad state that XInputProvider shares.
 * Each update it inverts the reading, applies the dead zone with rescaling, then scales by
 * sensitivity. UpdateAxis is meant to run once per frame after that state has been refreshed. It
 * also keeps the previous value and the last nonzero value for callers that compare frames.
 */
using UnityEngine;

namespace BradaNo.Tools.Input.XInput {
    public class XInputAxis : IAxis {
        public enum Type {
            LeftThumbstickX,
            LeftThumbstickY,
            RightThumbstickX,
            RightThumbstickY,
            LeftTrigger,
            RightTrigger
        }

        private readonly Type axisType;
        private readonly bool useDeadZone;
        private readonly XInputState xInputState;
        private bool isBroken;

        public XInputAxis(Type type, int joystickNumber, float? deadZone = null, float sensitivity = 1.0f, bool invert = false) {
            axisType = type;
            // Indexes a four-entry static array, so joystickNumber must be 0 to 3; all axes and
            // buttons of one player share this state object.
            xInputState = XInputProvider.gamepads[joystickNumber];
            Sensitivity = sensitivity;
            Invert = invert;

            // An explicit dead zone outside (0, 1) is replaced by 0, which turns dead-zone
            // handling off rather than falling back to the defaults below.
            if (deadZone != null) {
                if (deadZone != null && deadZone <= 0.0f) {
                    PDLogger.LogWarning("Ignoring deadzone <= 0");
                    deadZone = 0.0f;
                } else if (deadZone != null && deadZone >= 1.0f) {
                    PDLogger.LogWarning("Ignoring deadzone >= 1");
                    deadZone = 0.0f;
                }
            } else {
                // With no dead zone given, sticks get 0.25 and triggers 0.1.
                switch (type) {
                    case Type.LeftThumbstickX:
                    case Type.LeftThumbstickY:
                    case Type.RightThumbstickX:
                    case Type.RightThumbstickY:
                        deadZone = 0.25f;
                        break;
                    case Type.LeftTrigger:
                    case Type.RightTrigger:
                        deadZone = 0.1f;
                        break;
                    default:
                        PDLogger.LogErrorFormat("Unimplemented {0}: {1}", type.GetType(), type);
                        deadZone = 0.25f;
                        break;
                }
            }

            DeadZone = deadZone != null ? deadZone.Value : 0.0f;
            // Decided once here; DeadZone has no public setter, so this flag always matches it.
            useDeadZone = DeadZone != 0.0f;
        }

        public float RawValue { get; private set; }
        public float Value { get; set; }
        public float LastValue { get; private set; }
        public float LastNonZeroValue { get; private set; }
        public bool Invert { get; set; }
        public float Sensitivity { get; private set; }
        public float DeadZone { get; private set; }

        public bool UpdateAxis() {
            if (isBroken) {
                return false;
            }

            // The previous Value is saved before the new sample is read, so LastValue and
            // LastNonZeroValue lag one update behind Value.
            if (Value != 0.0f) {
                LastNonZeroValue = Value;
            }

            LastValue = Value;

            switch (axisType) {
                case Type.LeftThumbstickX:
                    RawValue = xInputState.current.ThumbSticks.Left.X;
                    break;
                case Type.LeftThumbstickY:
                    RawValue = xInputState.current.ThumbSticks.Left.Y;
                    break;
                case Type.RightThumbstickX:
                    RawValue = xInputState.current.ThumbSticks.Right.X;
                    break;
                case Type.RightThumbstickY:
                    RawValue = xInputState.current.ThumbSticks.Right.Y;
                    break;
                case Type.LeftTrigger:
                    RawValue = xInputState.current.Triggers.Left;
                    break;
                case Type.RightTrigger:
                    RawValue = xInputState.current.Triggers.Right;
                    break;
                default:
                    // Marks the axis so later updates return false at once instead of logging
                    // again.
                    isBroken = true;
                    PDLogger.LogError("Unimplemented " + typeof(XInputAxis) + ": " + axisType);
                    return false;
            }

            // The dead zone is symmetric, so inverting first leaves the resulting magnitude
            // unchanged.
            if (Invert) {
                RawValue = -RawValue;
            }

            if (useDeadZone) {
                ApplyDeadZone();
            }

            // Sensitivity is applied after the clamp, so Value can leave [-1, 1] when Sensitivity
            // is above 1.
            Value = Sensitivity * RawValue;
            return Value != 0.0f;
        }

        public void Reset() {
            RawValue = 0.0f;
            Value = 0.0f;
            LastValue = 0.0f;
            LastNonZeroValue = 0.0f;
        }

        public InputBinding ToBinding() {
            // Only the axis type and invert flag go into the binding; dead zone and sensitivity
            // are not carried over.
            return new InputBinding(null, axisType, null, Invert);
        }

        /// <summary>
        /// Rescales the reading so output starts at 0 at the dead-zone edge and reaches 1 at full
        /// deflection. Example with DeadZone 0.25: raw 0.625 becomes 0.375 / 0.75 = 0.5, raw 1
        /// stays 1 and raw 0.2 becomes 0.
        /// </summary>
        private void ApplyDeadZone() {
            if (RawValue < -DeadZone) {
                RawValue += DeadZone;
            } else if (RawValue > DeadZone) {
                RawValue -= DeadZone;
            } else {
                RawValue = 0.0f;
                return;
            }

            RawValue = Mathf.Clamp(RawValue / (1.0f - DeadZone), -1.0f, 1.0f);
        }
    }
}
