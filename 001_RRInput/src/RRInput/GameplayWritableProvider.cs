/*
 * Exposes twelve gameplay actions as objects that code writes to directly, instead of reading them
 * from devices. The constructor stores the given action set and registers four writable axes and
 * eight writable buttons in the inherited axes and buttons lists. It then walks the set's
 * descriptions and gives each matching writable to its description by save key. The binding-based
 * factory overrides return null and IsConnected is fixed at true, so these actions get their
 * values only from code that writes to the fields.
 */
using System.Collections.Generic;
using BradaNo.Tools.Input;

namespace RRInput
{
    public class GameplayWritableProvider : InputProvider
    {
        private static Dictionary<string, int> actionPriorities;

        /// <summary>
        /// These fields are readonly, so the objects registered and handed to descriptions in the
        /// constructor stay the same for the provider's whole life. The 1f argument is identical
        /// for all four axes.
        /// </summary>
        public readonly AxisWritable Steering               = new AxisWritable(1f);
        public readonly AxisWritable Gas                    = new AxisWritable(1f);
        public readonly AxisWritable Reverse                = new AxisWritable(1f);
        public readonly AxisWritable Brake                  = new AxisWritable(1f);
        public readonly ButtonWritable AttackLeft           = new ButtonWritable();
        public readonly ButtonWritable AttackRight          = new ButtonWritable();
        public readonly ButtonWritable Kick                 = new ButtonWritable();
        public readonly ButtonWritable Deflect              = new ButtonWritable();
        public readonly ButtonWritable SelectWeaponLeft     = new ButtonWritable();
        public readonly ButtonWritable SelectWeaponUp       = new ButtonWritable();
        public readonly ButtonWritable SelectWeaponRight    = new ButtonWritable();
        public readonly ButtonWritable SelectWeaponDown     = new ButtonWritable();

        public GameplayWritableProvider(InputActions actions)
        {
            // This must come before the loop, which reads InputActions.Descriptions. If the
            // actions argument is null, that loop throws a NullReferenceException.
            InputActions = actions;

            // Each writable is added exactly once to the axes and buttons lists inherited from
            // InputProvider.
            axes.Add(Steering);
            axes.Add(Gas);
            axes.Add(Reverse);
            axes.Add(Brake);
            buttons.Add(AttackLeft);
            buttons.Add(AttackRight);
            buttons.Add(Kick);
            buttons.Add(Deflect);
            buttons.Add(SelectWeaponLeft);
            buttons.Add(SelectWeaponUp);
            buttons.Add(SelectWeaponRight);
            buttons.Add(SelectWeaponDown);

            // Descriptions with no case below, such as Camera, Nitro, Fire or Pause, are passed
            // over because the switch has no default. Those actions get no writable from this
            // provider.
            foreach (InputActionDescription description in InputActions.Descriptions)
            {
                // The case labels are the const keys from GameplayInputActions. A description
                // whose saveKey matches no case is ignored, and a repeated key calls Set again
                // with the same writable.
                switch (description.saveKey)
                {
                    case GameplayInputActions.SteeringKey: description.Set(InputActions, Steering); break;
                    case GameplayInputActions.GasKey: description.Set(InputActions, Gas); break;
                    case GameplayInputActions.ReverseKey: description.Set(InputActions, Reverse); break;
                    case GameplayInputActions.BrakeKey: description.Set(InputActions, Brake); break;
                    case GameplayInputActions.AttackLeftKey: description.Set(InputActions, AttackLeft); break;
                    case GameplayInputActions.AttackRightKey: description.Set(InputActions, AttackRight); break;
                    case GameplayInputActions.KickKey: description.Set(InputActions, Kick); break;
                    case GameplayInputActions.DeflectKey: description.Set(InputActions, Deflect); break;
                    case GameplayInputActions.SelectWeaponLeftKey: description.Set(InputActions, SelectWeaponLeft); break;
                    case GameplayInputActions.SelectWeaponUpKey: description.Set(InputActions, SelectWeaponUp); break;
                    case GameplayInputActions.SelectWeaponRightKey: description.Set(InputActions, SelectWeaponRight); break;
                    case GameplayInputActions.SelectWeaponDownKey: description.Set(InputActions, SelectWeaponDown); break;
                }
            }
        }

        public override bool IsConnected
        {
            // This returns true no matter what hardware is present, because the inputs come from
            // code and not from a device.
            get { return true; }
        }

        // Code writes this provider's inputs; no binding makes one.
        protected override IButton CreateButtonWithBinding(InputBinding binding, InputActionDescription description)
        {
            return null;
        }

        protected override IAxis CreateAxisWithBinding(InputBinding binding, InputActionDescription description)
        {
            // This is the axis counterpart of the button factory above, and it likewise returns
            // null for every binding.
            return null;
        }
    }
}
