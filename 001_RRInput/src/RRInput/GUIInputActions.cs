/*
 * Defines the menu navigation actions. Each action has a string key, a description built from that
 * key and a localized display name, and an IButton property for its runtime input. Default
 * bindings map keyboard, mouse wheel and joystick inputs to the same keys, so the key strings are
 * the link between descriptions, bindings and buttons. The descriptions collection is gathered
 * once through GetDescriptions on this type and returned by the Descriptions override.
 */
using System.Collections.ObjectModel;
using I2.Loc;
using BradaNo.Tools.Input;
using BradaNo.Tools.Input.Unity;
using UnityEngine;

namespace RRInput
{
    public class GUIInputActions : InputActions
    {
        #region ACTIONS

        public const string AffirmativeKey = "Affirmative";
        /// <summary>
        /// The localized name is read once, when the static field is initialized, so it holds the
        /// text of the language active at that moment. The confirm and cancel actions pass false,
        /// true, false, false, while the directional and tab actions pass false, true, true, false,
        /// so only the third flag differs between the two groups.
        /// </summary>
        public static readonly InputActionDescription AffirmativeDesc = new InputActionDescription(AffirmativeKey,
            ScriptLocalization.Input_GUI.Affirmative, false, true, false, false);

        public const string NegativeKey = "Negative";

        public static readonly InputActionDescription NegativeDesc = new InputActionDescription(NegativeKey,
            ScriptLocalization.Input_GUI.Negative, false, true, false, false);

        public const string SecondaryAffirmativeKey = "SecondaryAffirmative";

        public static readonly InputActionDescription SecondaryAffirmativeDesc =
            new InputActionDescription(SecondaryAffirmativeKey, ScriptLocalization.Input_GUI.SecondaryAffirmative,
                false, true, false, false);

        public const string SecondaryNegativeKey = "SecondaryNegative";

        public static readonly InputActionDescription SecondaryNegativeDesc =
            new InputActionDescription(SecondaryNegativeKey, ScriptLocalization.Input_GUI.SecondaryNegative, false,
                true, false, false);

        public const string UpKey = "Up";

        public static readonly InputActionDescription UpDesc = new InputActionDescription(UpKey,
            ScriptLocalization.Input_GUI.Up, false, true, true, false);

        public const string DownKey = "Down";
        public static readonly InputActionDescription DownDesc = new InputActionDescription(DownKey,
            ScriptLocalization.Input_GUI.Down, false, true, true, false);

        public const string LeftKey = "Left";

        public static readonly InputActionDescription LeftDesc = new InputActionDescription(LeftKey,
            ScriptLocalization.Input_GUI.Left, false, true, true, false);

        public const string RightKey = "Right";

        public static readonly InputActionDescription RightDesc = new InputActionDescription(RightKey,
            ScriptLocalization.Input_GUI.Right, false, true, true, false);

        public const string LeftTabKey = "LeftTab";

        public static readonly InputActionDescription LeftTabDesc = new InputActionDescription(LeftTabKey,
            ScriptLocalization.Input_GUI.LeftTab, false, true, true, false);

        public const string RightTabKey = "RightTab";

        public static readonly InputActionDescription RightTabDesc = new InputActionDescription(RightTabKey,
            ScriptLocalization.Input_GUI.RightTab, false, true, true, false);

        /// <summary>
        /// Static initializers run in textual order, so keeping this after the Desc fields means
        /// they are already assigned when GetDescriptions&lt;GUIInputActions&gt;() runs.
        /// </summary>
        public static readonly ReadOnlyCollection<InputActionDescription> descriptions =
            GetDescriptions<GUIInputActions>();

        #endregion

        /// <summary>
        /// Nothing in this class assigns the buttons; the protected setters leave that to this
        /// type's own members or to derived types.
        /// </summary>
        public IButton Affirmative { get; protected set; }

        public IButton Negative { get; protected set; }

        public IButton SecondaryAffirmative { get; protected set; }

        public IButton SecondaryNegative { get; protected set; }

        public IButton Up { get; protected set; }

        public IButton Down { get; protected set; }

        public IButton Left { get; protected set; }

        public IButton Right { get; protected set; }

        public IButton LeftTab { get; protected set; }

        public IButton RightTab { get; protected set; }

        #region ReflectedMetadata

        public override ReadOnlyCollection<InputActionDescription> Descriptions
        {
            get { return descriptions; }
        }

        #endregion

        #region Bindings

        public static InputBinding[] DefaultKeyboardBindings()
        {
            // A new array is built on every call, so callers may change it freely. One key can
            // have several bindings: Up has W, UpArrow and the scroll wheel, and Down reuses the
            // scroll wheel with a trailing true argument. A and D are each bound twice, once to a
            // direction and once to a tab action.
            return new InputBinding[]
            {
                new InputBinding(AffirmativeKey, KeyCode.Space),
                new InputBinding(NegativeKey, KeyCode.Escape),
                new InputBinding(SecondaryAffirmativeKey, KeyCode.Return),
                new InputBinding(SecondaryNegativeKey, KeyCode.F1),
                new InputBinding(UpKey, KeyCode.W),
                new InputBinding(UpKey, KeyCode.UpArrow),
                new InputBinding(UpKey, Axis.Type.MouseScrollwheel),
                new InputBinding(DownKey, KeyCode.S),
                new InputBinding(DownKey, KeyCode.DownArrow),
                new InputBinding(DownKey, Axis.Type.MouseScrollwheel, null, true),

                new InputBinding(LeftKey, KeyCode.A),
                new InputBinding(LeftKey, KeyCode.LeftArrow),
                new InputBinding(RightKey, KeyCode.D),
                new InputBinding(RightKey, KeyCode.RightArrow),

                new InputBinding(LeftTabKey, KeyCode.A),
                new InputBinding(RightTabKey, KeyCode.D),
            };
        }

        /// <summary>
        /// isPS4 defaults to false and is only forwarded to the conversion step.
        /// </summary>
        public static InputBinding[] DefaultJoystickBindings(bool isPS4 = false)
        {
            // Bindings are written against StandardJoystick names. The same stick axis serves two
            // opposite keys, with the fourth argument true on one of them: Down on LeftAnalogY and
            // Left on LeftAnalogX. The tabs use RightShoulder and Start.
            InputBinding[] bindings =
            {
                new InputBinding(AffirmativeKey, StandardJoystick.A),
                new InputBinding(NegativeKey, StandardJoystick.B),
                new InputBinding(SecondaryAffirmativeKey, StandardJoystick.X),
                new InputBinding(SecondaryNegativeKey, StandardJoystick.Y),
                new InputBinding(UpKey, StandardJoystick.LeftAnalogY),
                new InputBinding(UpKey, StandardJoystick.DPadUp),
                new InputBinding(DownKey, StandardJoystick.LeftAnalogY, null, true),
                new InputBinding(DownKey, StandardJoystick.DPadDown),
                new InputBinding(LeftKey, StandardJoystick.LeftAnalogX, null, true),
                new InputBinding(LeftKey, StandardJoystick.DPadLeft),
                new InputBinding(RightKey, StandardJoystick.LeftAnalogX),
                new InputBinding(RightKey, StandardJoystick.DPadRight),
                new InputBinding(LeftTabKey, StandardJoystick.RightShoulder),
                new InputBinding(RightTabKey, StandardJoystick.Start),
            };

            // The return value of this call is not used, so only the changes it makes to the array
            // itself reach the caller; it must run after the array has been filled.
            InputUtility.ConvertStandardKeysToPlatformKeys(bindings, isPS4);
            return bindings;
        }

        #endregion
    }
}
