/*
 * Defines the gameplay action set: a const save key and a static description for each action, a
 * typed property for each action, and two factories for default bindings. Each description pairs
 * its key with a display label, and one static list built from those descriptions is shared by
 * every instance. The binding factories name actions only by these key strings. The keyboard
 * defaults give a binding to each of the 26 actions. The joystick defaults leave out several
 * actions and run through a platform key conversion before they are returned.
 */
using BradaNo.Tools.Input;
using BradaNo.Tools.Input.Unity;
using System.Collections.ObjectModel;
using I2.Loc;
using UnityEngine;

namespace RRInput
{
    public class GameplayInputActions : InputActions
    {
        /// <summary>
        /// Save keys are const strings, so other code can use them as switch case labels, as the
        /// writable provider does. Changing a value changes the string that bindings and those
        /// switches match on.
        /// </summary>
        public const string CameraKey = "Camera";
        /// <summary>
        /// Camera is the only description with a null label. Camera and Steering are the only
        /// descriptions that pass all four flags explicitly; every other description uses the
        /// two-argument form and takes the constructor's defaults.
        /// </summary>
        public static readonly InputActionDescription CameraDesc = new InputActionDescription(CameraKey, null, true, true, false, false);

        public const string SteeringKey = "Steering";
        /// <summary>
        /// Steering's flags differ from Camera's only in the second one: Camera passes true, true,
        /// false, false and Steering passes true, false, false, false.
        /// </summary>
        public static readonly InputActionDescription SteeringDesc = new InputActionDescription(SteeringKey, ScriptLocalization.Input_Gameplay.Steering, true, false, false, false);

        public const string GasKey = "Gas";
        public static readonly InputActionDescription GasDesc = new InputActionDescription(GasKey, ScriptLocalization.Input_Gameplay.Gas);

        public const string ReverseKey = "Reverse";
        public static readonly InputActionDescription ReverseDesc = new InputActionDescription(ReverseKey, ScriptLocalization.Input_Gameplay.Reverse);

        public const string BrakeKey = "Brake";
        public static readonly InputActionDescription BrakeDesc = new InputActionDescription(BrakeKey, ScriptLocalization.Input_Gameplay.Brake);

        public const string NitroKey = "Nitro";
        public static readonly InputActionDescription NitroDesc = new InputActionDescription(NitroKey, ScriptLocalization.Input_Gameplay.Nitro);

        public const string FireKey = "Fire";
        public static readonly InputActionDescription FireDesc = new InputActionDescription(FireKey, ScriptLocalization.Input_Gameplay.Fire);

        public const string AttackLeftKey = "AttackLeft";
        public static readonly InputActionDescription AttackLeftDesc = new InputActionDescription(AttackLeftKey, ScriptLocalization.Input_Gameplay.AttackLeft);

        public const string AttackRightKey = "AttackRight";
        public static readonly InputActionDescription AttackRightDesc = new InputActionDescription(AttackRightKey, ScriptLocalization.Input_Gameplay.AttackRight);

        public const string KickKey = "Kick";
        public static readonly InputActionDescription KickDesc = new InputActionDescription(KickKey, ScriptLocalization.Input_Gameplay.Kick);

        public const string DeflectKey = "Deflect";
        public static readonly InputActionDescription DeflectDesc = new InputActionDescription(DeflectKey, ScriptLocalization.Input_Gameplay.Deflect);

        public const string GrabKey = "Grab";
        public static readonly InputActionDescription GrabDesc = new InputActionDescription(GrabKey, ScriptLocalization.Input_Gameplay.Grab);

        public const string RecenterCameraKey = "RecenterCamera";
        public static readonly InputActionDescription RecenterCameraDesc = new InputActionDescription(RecenterCameraKey, ScriptLocalization.Input_Gameplay.RecenterCamera);

        public const string LookbackKey = "Lookback";
        public static readonly InputActionDescription LookbackDesc = new InputActionDescription(LookbackKey, ScriptLocalization.Input_Gameplay.Lookback);

        public const string JumpJetsKey = "JumpJets";
        public static readonly InputActionDescription JumpJetsDesc = new InputActionDescription(JumpJetsKey, ScriptLocalization.Input_Gameplay.JumpJets);

        public const string PauseKey = "Pause";
        public static readonly InputActionDescription PauseDesc = new InputActionDescription(PauseKey, ScriptLocalization.Input_Gameplay.Pause);

        public const string SelectWeaponLeftKey = "SelectWeaponLeft";
        public static readonly InputActionDescription SelectWeaponLeftDesc = new InputActionDescription(SelectWeaponLeftKey, ScriptLocalization.Input_Gameplay.SelectWeaponLeft);

        public const string SelectWeaponUpKey = "SelectWeaponUp";
        public static readonly InputActionDescription SelectWeaponUpDesc = new InputActionDescription(SelectWeaponUpKey, ScriptLocalization.Input_Gameplay.SelectWeaponUp);

        public const string SelectWeaponRightKey = "SelectWeaponRight";
        public static readonly InputActionDescription SelectWeaponRightDesc = new InputActionDescription(SelectWeaponRightKey, ScriptLocalization.Input_Gameplay.SelectWeaponRight);

        public const string SelectWeaponDownKey = "SelectWeaponDown";
        public static readonly InputActionDescription SelectWeaponDownDesc = new InputActionDescription(SelectWeaponDownKey, ScriptLocalization.Input_Gameplay.SelectWeaponDown);

        public const string SelectWeaponNextKey = "SelectWeaponNext";
        public static readonly InputActionDescription SelectWeaponNextDesc = new InputActionDescription(SelectWeaponNextKey, ScriptLocalization.Input_Gameplay.SelectWeaponNext);

        public const string SelectWeaponPreviousKey = "SelectWeaponPrevious";
        public static readonly InputActionDescription SelectWeaponPreviousDesc = new InputActionDescription(SelectWeaponPreviousKey, ScriptLocalization.Input_Gameplay.SelectWeaponPrevious);

        public const string SelectWeaponInGroupKey = "SelectWeaponInGroup";
        public static readonly InputActionDescription SelectWeaponInGroupDesc = new InputActionDescription(SelectWeaponInGroupKey, ScriptLocalization.Input_Gameplay.SelectWeaponInGroup);

        public const string KickPlayerVoteYesKey = "KickPlayerVoteYes";
        public static readonly InputActionDescription KickPlayerVoteYesDesc = new InputActionDescription(KickPlayerVoteYesKey, ScriptLocalization.Input_Gameplay.KickPlayerVoteYes);

        public const string KickPlayerVoteNoKey = "KickPlayerVoteNo";
        public static readonly InputActionDescription KickPlayerVoteNoDesc = new InputActionDescription(KickPlayerVoteNoKey, ScriptLocalization.Input_Gameplay.KickPlayerVoteNo);

        public const string OpenScoreMenuKey = "OpenScoreMenu";
        /// <summary>
        /// This is the only label written as a literal English string instead of being read from
        /// ScriptLocalization, so it does not come from the localization tables.
        /// </summary>
        public static readonly InputActionDescription OpenScoreMenuDesc = new InputActionDescription(OpenScoreMenuKey, "(Online) Show scoreboard / (Campaign) Bring back to track");

        public GameplayInputActions()
        {
        }

        /// <summary>
        /// Camera is the only two-dimensional action. Both default factories bind it with a
        /// vertical source first and a horizontal one second: mouse vertical then horizontal, and
        /// right stick Y then X.
        /// </summary>
        public Axis2D     Camera                { get; protected set; }
        /// <summary>
        /// Steering, Gas, Reverse and Brake are single axes, and every action from Nitro down is a
        /// button. The setters are protected, so only this type or a derived type can assign these
        /// properties directly.
        /// </summary>
        public IAxis      Steering              { get; protected set; }
        public IAxis      Gas                   { get; protected set; }
        public IAxis      Reverse               { get; protected set; }
        public IAxis      Brake                 { get; protected set; }
        public IButton    Nitro                 { get; protected set; }
        public IButton    Fire                  { get; protected set; }
        public IButton    AttackLeft            { get; protected set; }
        public IButton    AttackRight           { get; protected set; }
        public IButton    Kick                  { get; protected set; }
        public IButton    Deflect               { get; protected set; }
        public IButton    Grab                  { get; protected set; }
        public IButton    RecenterCamera        { get; protected set; }
        public IButton    Lookback              { get; protected set; }
        public IButton    JumpJets              { get; protected set; }
        public IButton    Pause                 { get; protected set; }
        public IButton    SelectWeaponLeft      { get; protected set; }
        public IButton    SelectWeaponUp        { get; protected set; }
        public IButton    SelectWeaponRight     { get; protected set; }
        public IButton    SelectWeaponDown      { get; protected set; }
        public IButton    SelectWeaponNext      { get; protected set; }
        public IButton    SelectWeaponPrevious  { get; protected set; }
        public IButton    SelectWeaponInGroup   { get; protected set; }
        public IButton    KickPlayerVoteYes     { get; protected set; }
        public IButton    KickPlayerVoteNo      { get; protected set; }
        public IButton    OpenScoreMenu         { get; protected set; }

        /// <summary>
        /// Every instance returns the same static collection, so the list is built once for the
        /// type and not once per object.
        /// </summary>
        public override ReadOnlyCollection<InputActionDescription> Descriptions { get { return descriptions; } }
        /// <summary>
        /// This field is declared after every Desc field, and C# runs static field initializers in
        /// textual order, so all of those fields are already assigned when GetDescriptions runs. If
        /// this line moved above them, any of them that GetDescriptions read would still be null.
        /// </summary>
        public static readonly ReadOnlyCollection<InputActionDescription> descriptions = InputActions.GetDescriptions<GameplayInputActions>();

        /// <summary>
        /// Each call allocates a new array, so a caller can edit the bindings it gets back without
        /// affecting later calls.
        /// </summary>
        public static InputBinding[] DefaultKeyboardBindings()
        {
            // Key order inside a binding matters: Steering lists D before A, and Camera lists
            // vertical before horizontal. Some inputs are shared. Nitro reuses Gas's W and differs
            // only by its trailing arguments. Fire and AttackLeft both use Mouse0.
            // SelectWeaponNext and SelectWeaponPrevious both use the scroll wheel, and only
            // SelectWeaponPrevious passes true in the fourth position.
            return new InputBinding[] {
                new InputBinding(CameraKey,       Axis.Type.MouseVertical, Axis.Type.MouseHorizontal),
                new InputBinding(SteeringKey,     KeyCode.D, KeyCode.A),
                new InputBinding(GasKey,          KeyCode.W),
                new InputBinding(ReverseKey,      KeyCode.S),
                new InputBinding(BrakeKey,        KeyCode.Space),
                new InputBinding(NitroKey,        KeyCode.W, null, false, false, true),
                new InputBinding(FireKey,         KeyCode.Mouse0),
                new InputBinding(AttackLeftKey,   KeyCode.Mouse0),
                new InputBinding(AttackRightKey,  KeyCode.Mouse1),
                new InputBinding(KickKey,         KeyCode.LeftControl),
                new InputBinding(DeflectKey,      KeyCode.LeftShift),
                new InputBinding(GrabKey,         KeyCode.Q),
                new InputBinding(RecenterCameraKey, KeyCode.Mouse4),
                new InputBinding(LookbackKey,     KeyCode.Mouse3),
                new InputBinding(JumpJetsKey,     KeyCode.F),
                new InputBinding(PauseKey,        KeyCode.Escape),
                new InputBinding(SelectWeaponLeftKey,      KeyCode.Alpha1),
                new InputBinding(SelectWeaponUpKey,        KeyCode.Alpha2),
                new InputBinding(SelectWeaponRightKey,     KeyCode.Alpha3),
                new InputBinding(SelectWeaponDownKey,      KeyCode.Alpha4),

                new InputBinding(SelectWeaponNextKey,      Axis.Type.MouseScrollwheel),
                new InputBinding(SelectWeaponPreviousKey,  Axis.Type.MouseScrollwheel, null, true, false, false),
                new InputBinding(SelectWeaponInGroupKey,   KeyCode.Mouse2),
                new InputBinding(KickPlayerVoteYesKey,     KeyCode.F1),
                new InputBinding(KickPlayerVoteNoKey,      KeyCode.F2),
                new InputBinding(OpenScoreMenuKey,         KeyCode.Tab),
            };
        }

        /// <summary>
        /// Like the keyboard factory, this builds a new array on every call. isPS4 defaults to
        /// false and is used only in the platform conversion step.
        /// </summary>
        public static InputBinding[] DefaultJoystickBindings(bool isPS4 = false)
        {
            // Lookback, SelectWeaponNext, SelectWeaponPrevious and SelectWeaponInGroup get no
            // joystick binding here, so this array holds 22 entries and not 26. Several inputs are
            // shared. Gas and Nitro both use RightTrigger. Reverse and Brake both use LeftTrigger.
            // Fire and Grab both use X. Deflect and OpenScoreMenu both use Back. The vote buttons
            // reuse the D-pad up and down of SelectWeaponUp and SelectWeaponDown.
            InputBinding[] bindings = new InputBinding[]
            {
                new InputBinding(CameraKey,               StandardJoystick.RightAnalogY, StandardJoystick.RightAnalogX),
                new InputBinding(SteeringKey,             StandardJoystick.LeftAnalogX),
                new InputBinding(GasKey,                  StandardJoystick.RightTrigger),
                new InputBinding(ReverseKey,              StandardJoystick.LeftTrigger),
                new InputBinding(BrakeKey,                StandardJoystick.LeftTrigger),
                new InputBinding(NitroKey,                StandardJoystick.RightTrigger, null, false, false, true),
                new InputBinding(FireKey,                 StandardJoystick.X),
                new InputBinding(AttackLeftKey,           StandardJoystick.A),
                new InputBinding(AttackRightKey,          StandardJoystick.B),
                new InputBinding(KickKey,                 StandardJoystick.Y),
                new InputBinding(DeflectKey,              StandardJoystick.Back),
                new InputBinding(GrabKey,                 StandardJoystick.X),
                new InputBinding(RecenterCameraKey,       StandardJoystick.RightAnalogClick),
                new InputBinding(JumpJetsKey,             StandardJoystick.RightShoulder),
                new InputBinding(PauseKey,                StandardJoystick.Start),
                new InputBinding(SelectWeaponLeftKey,     StandardJoystick.DPadLeft),
                new InputBinding(SelectWeaponUpKey,       StandardJoystick.DPadUp),
                new InputBinding(SelectWeaponRightKey,    StandardJoystick.DPadRight),
                new InputBinding(SelectWeaponDownKey,     StandardJoystick.DPadDown),

                new InputBinding(KickPlayerVoteYesKey, StandardJoystick.DPadUp),
                new InputBinding(KickPlayerVoteNoKey,  StandardJoystick.DPadDown),
                new InputBinding(OpenScoreMenuKey,     StandardJoystick.Back),
            };

            // The bindings are written in terms of StandardJoystick and converted before they
            // leave this method. The call's result is not captured and the same array is returned
            // afterwards, so any conversion has to happen inside the array itself.
            InputUtility.ConvertStandardKeysToPlatformKeys(bindings, isPS4);

            return bindings;
        }
    }
}
