/*
 * Base class for a device-specific input source that turns InputBinding records into live controls
 * on an InputActions object and polls them. Remap must run before polling: it nulls every action
 * property and builds controls through the subclass factories. It then merges repeated bindings
 * for one action and gives actions that are still unbound a control built from an empty binding.
 * UpdateInputProvider polls the controls held in the three lists and records whether anything was
 * active, and Reset clears their state. GetDisplayInfo turns a binding into sprite and label
 * names, handling standard gamepad keys here and passing other keys to the subclass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BradaNo.Tools.Input
{
    public abstract class InputProvider
    {
        /// <summary>
        /// Assigned by subclasses; Remap reads its Descriptions and writes its properties, so it
        /// must be set before the first Remap call.
        /// </summary>
        public InputActions InputActions { get; protected set; }
        public virtual bool AnyInput { get; protected set; }
        public virtual bool AnyButton { get; protected set; }
        public virtual bool IsConnected { get; protected set; }
        /// <summary>
        /// Holds the array passed to the last Remap call; GetDisplayInfo(string) searches it by
        /// action name.
        /// </summary>
        protected InputBinding[] bindings;
        /// <summary>
        /// Returning null marks the binding as failed and Remap skips it. Remap also calls this
        /// with a default InputBinding, whose action and input are null, for every action left
        /// unbound, so implementations need to handle that case.
        /// </summary>
        protected abstract IButton CreateButtonWithBinding(InputBinding binding,
                                                           InputActionDescription description);
        protected abstract IAxis CreateAxisWithBinding(InputBinding binding, InputActionDescription description);

        /// <summary>
        /// Holds only controls that Remap built from real bindings; the placeholders for unbound
        /// actions are assigned to their properties but never added here, so they are not polled or
        /// reset.
        /// </summary>
        protected List<IButton> buttons = new List<IButton>();
        protected List<IAxis> axes = new List<IAxis>();
        protected List<Axis2D> axes2D = new List<Axis2D>();

        public virtual bool UpdateInputProvider()
        {
            AnyInput = false;
            AnyButton = false;
            for (int i = 0; i < buttons.Count; i++)
            {
                // The inner assignment accumulates AnyButton, and its result is also ORed into
                // AnyInput. Because | does not short-circuit, every button is still updated after
                // one reports true. Example: results false, true, false leave both flags true,
                // with all three buttons updated.
                AnyInput = AnyInput | (AnyButton = AnyButton | buttons[i].UpdateButton());
            }

            for (int i = 0; i < axes.Count; i++)
            {
                // Axes and 2D axes can set AnyInput but never AnyButton.
                AnyInput = AnyInput | axes[i].UpdateAxis();
            }

            for (int i = 0; i < axes2D.Count; i++)
            {
                AnyInput = AnyInput | axes2D[i].Update2dAxis();
            }

            return AnyInput;
        }

        public virtual bool CheckForAnyButtonIncludingUnbound()
        {
            return false;
        }

        public virtual void Reset()
        {
            AnyInput = false;
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].Reset();
            }

            for (int i = 0; i < axes.Count; i++)
            {
                axes[i].Reset();
            }

            for (int i = 0; i < axes2D.Count; i++)
            {
                axes2D[i].Reset();
            }
        }

        /// <summary>
        /// These device hooks do nothing by default; providers with rumble or connection handling
        /// override them.
        /// </summary>
        public virtual void EnableRumble(float strength, float duration)
        {
        }

        public virtual void DisableRumble()
        {
        }

        public virtual void Teardown()
        {
        }

        public virtual void Remap(InputBinding[] bindings)
        {
            // The array is kept by reference, so later changes to it affect display lookups until
            // the next Remap.
            this.bindings = bindings;
            buttons.Clear();
            axes.Clear();
            axes2D.Clear();

            // Every action property is cleared first. A non-null Get later in this call therefore
            // means an earlier binding in the same array filled it, and duplicates are combined
            // with each other rather than with controls left over from a previous Remap.
            var descriptions = InputActions.Descriptions;
            for (int saveKey = 0; saveKey < descriptions.Count; saveKey++)
            {
                descriptions[saveKey].Set(InputActions, null);
            }

            for (int b = 0; b < bindings.Length; b++)
            {
                InputBinding binding = bindings[b];
                if (!binding.IsValid)
                {
                    continue;
                }

                // Linear search for the first description whose saveKey equals the action string
                // exactly (case-sensitive ordinal comparison).
                int actionIndex = -1;
                for (int i = 0; i < descriptions.Count; i++)
                {
                    if (descriptions[i].saveKey == binding.action)
                    {
                        actionIndex = i;
                        break;
                    }
                }

                if (actionIndex == -1)
                {
                    // A binding whose action has no description is logged and skipped, and the
                    // remaining bindings are still processed.
                    PDLogger.LogWarningFormat("Failed to bind action '{0}'. Action not found on {1}", binding.action,
                                              GetType());
                    continue;
                }

                InputActionDescription description = descriptions[actionIndex];
                if (description.inputType == typeof(IButton))
                {
                    IButton button = CreateButtonWithBinding(binding, description);
                    if (button == null)
                    {
                        PDLogger.LogErrorFormat("Failed to create button from binding\n" + binding);
                        continue;
                    }

                    // The double-tap wrapper is applied before combining, so each binding keeps
                    // its own double-tap behaviour inside a combined button.
                    if (binding.doubleTap)
                    {
                        button = new ButtonDoubleTap(button);
                    }

                    // Example: bindings Space then A for one action. The first sets the property
                    // to the Space button. The second wraps A and Space in a CombinedButton,
                    // removes Space from the list and adds the wrapper, so only the wrapper is
                    // polled. A third binding would wrap that wrapper again.
                    IButton existingButton = (IButton)description.Get(InputActions);
                    if (existingButton != null)
                    {
                        button = new CombinedButton(button, existingButton);
                        buttons.Remove(existingButton);
                    }

                    description.Set(InputActions, button);
                    buttons.Add(button);
                }
                else if (description.inputType == typeof(IAxis))
                {
                    IAxis axis = CreateAxisWithBinding(binding, description);
                    if (axis == null)
                    {
                        PDLogger.LogErrorFormat("Failed to create axis from binding\n" + binding);
                        continue;
                    }

                    // Axes are merged the same way as buttons, with the newest binding as the
                    // first argument of CombinedAxis.
                    IAxis existingAxis = (IAxis)description.Get(InputActions);
                    if (existingAxis != null)
                    {
                        axis = new CombinedAxis(axis, existingAxis);
                        axes.Remove(existingAxis);
                    }

                    description.Set(InputActions, axis);
                    axes.Add(axis);
                }
                else if (description.inputType == typeof(Axis2D))
                {
                    // A 2D action needs two axes from one binding: the positive axis uses input
                    // and invert as given.
                    InputBinding binding1 = binding;
                    IAxis positiveAxis = CreateAxisWithBinding(binding1, description);

                    if (positiveAxis == null)
                    {
                        PDLogger.LogErrorFormat("Failed to create axis from binding\n" + binding);
                        continue;
                    }

                    binding1 = binding;
                    // The negative axis reuses the action but takes negativeInput and
                    // negativeInvert and drops doubleTap; a missing negativeInput reaches the
                    // factory as a null input.
                    InputBinding negativeBinding = new InputBinding()
                    {
                        action = binding1.action,
                        input = binding1.negativeInput,
                        invert = binding1.negativeInvert
                    };

                    IAxis negativeAxis = CreateAxisWithBinding(negativeBinding, description);

                    if (negativeAxis == null)
                    {
                        PDLogger.LogErrorFormat("Failed to create axis from binding\n" + binding);
                        continue;
                    }

                    Axis2D axis2D = new Axis2D(positiveAxis, negativeAxis);
                    // A later binding for the same 2D action replaces the earlier pair instead of
                    // combining with it; the old pair is removed from the polled list before the
                    // new one is added.
                    axes2D.Remove((Axis2D)description.Get(InputActions));
                    description.Set(InputActions, axis2D);
                    axes2D.Add(axis2D);
                }
                else
                {
                    PDLogger.LogErrorFormat("Unimplemented {0}: {1}", description.inputType, description.inputType.GetType());
                }
            }

            //See if any actions still aren't bound
            for (int i = 0; i < descriptions.Count; i++)
            {
                // Actions that no binding filled get a control from the factories built with an
                // empty binding, so the property is non-null whenever the subclass returns a
                // control for that case.
                if (descriptions[i].Get(InputActions) == null)
                {
                    InputBinding unboundBinding = new InputBinding();
                    if (descriptions[i].inputType == typeof(IButton))
                    {
                        descriptions[i].Set(InputActions, CreateButtonWithBinding(unboundBinding, descriptions[i]));
                    }
                    else if (descriptions[i].inputType == typeof(IAxis))
                    {
                        descriptions[i].Set(InputActions, CreateAxisWithBinding(unboundBinding, descriptions[i]));
                    }
                    else if (descriptions[i].inputType == typeof(Axis2D))
                    {
                        // Each direction gets its own axis instance built from the same empty
                        // binding.
                        descriptions[i].Set(InputActions, new Axis2D(CreateAxisWithBinding(unboundBinding, descriptions[i]),
                                                                     CreateAxisWithBinding(unboundBinding, descriptions[i])));
                    }
                    else
                    {
                        PDLogger.LogErrorFormat("Unimplemented {0}: {1}", descriptions[i].inputType.GetType(), descriptions[i].inputType);
                    }
                }
            }
        }

        public BindingDisplayInfo GetDisplayInfo(string action)
        {
            // Looks up this action's binding in the last remapped array and uses the default
            // joystick number of -1.
            return GetDisplayInfo(InputUtility.FindBinding(action, bindings));
        }

        public virtual BindingDisplayInfo GetDisplayInfo(InputBinding binding, int joystickNumber = -1)
        {
            if (!binding.IsValid)
            {
                return new BindingDisplayInfo();
            }

            // A is only a starting value; the conversion may overwrite it and may also change the
            // binding, since both are passed by ref. When the conversion fails, the subclass's
            // GetDisplayInfoInternal handles the binding instead.
            StandardJoystick standardKey = StandardJoystick.A;
            bool usePS4 = InputUtility.IsThisASonyGamepad(joystickNumber);
            if (InputUtility.ConvertPlatformKeyToStandardKey(ref binding, ref standardKey, usePS4))
            {
                return GetDisplayInfo(standardKey, binding, usePS4);
            }

            return GetDisplayInfoInternal(binding);
        }

        public BindingDisplayInfo GetDisplayInfo(StandardJoystick standardKey, InputBinding binding, bool usePS4)
        {
            BindingDisplayInfo bindingDisplayInfo;
            // Face buttons share one background sprite; a Sony pad gets an overlay sprite and no
            // text, while other pads get a letter. Example: B with usePS4 gives the background
            // plus "..._02" and no text, and without usePS4 gives the background plus the text
            // "B".
            switch (standardKey)
            {
                case StandardJoystick.A:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_facebutton_background",
                                                                usePS4 ? "icon_input_PS4gamepad_facebutton_03" : null,
                                                                usePS4 ? null : "A");
                    break;
                case StandardJoystick.B:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_facebutton_background",
                                                                usePS4 ? "icon_input_PS4gamepad_facebutton_02" : null,
                                                                usePS4 ? null : "B");
                    break;
                case StandardJoystick.X:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_facebutton_background",
                                                                usePS4 ? "icon_input_PS4gamepad_facebutton_04" : null,
                                                                usePS4 ? null : "X");
                    break;
                case StandardJoystick.Y:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_facebutton_background",
                                                                usePS4 ? "icon_input_PS4gamepad_facebutton_01" : null,
                                                                usePS4 ? null : "Y");
                    break;
                case StandardJoystick.RightShoulder:
                    // Shoulder, trigger and stick-click buttons use one sprite and only change the
                    // label between pad families.
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_bumper_right", null, usePS4 ? "R1" : "RB");
                    break;
                case StandardJoystick.LeftShoulder:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_bumper_left", null, usePS4 ? "L1" : "LB");
                    break;
                case StandardJoystick.DPadRight:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_dpad_right", null, null);
                    break;
                case StandardJoystick.DPadLeft:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_dpad_left", null, null);
                    break;
                case StandardJoystick.DPadUp:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_dpad_up", null, null);
                    break;
                case StandardJoystick.DPadDown:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_dpad_down", null, null);
                    break;
                case StandardJoystick.RightAnalogClick:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_stick_click", null,
                                                                usePS4 ? "R3" : "RS");
                    break;
                case StandardJoystick.LeftAnalogClick:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_stick_click", null,
                                                                usePS4 ? "L3" : "LS");
                    break;
                // Start and Back use the same sprites whatever the pad family.
                case StandardJoystick.Start:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_facebutton_background",
                                                                "icon_input_gamepad_menubutton", null);
                    break;
                case StandardJoystick.Back:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_facebutton_background",
                                                                "icon_input_gamepad_viewbutton", null);
                    break;
                // Both branches give the same label for the analog sticks.
                case StandardJoystick.LeftAnalogX:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_stick_LeftRight", null, usePS4 ? "LS" : "LS");
                    break;
                case StandardJoystick.LeftAnalogY:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_stick_UpDown", null, usePS4 ? "LS" : "LS");
                    break;
                case StandardJoystick.RightAnalogX:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_stick_LeftRight", null, usePS4 ? "RS" : "RS");
                    break;
                case StandardJoystick.RightAnalogY:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_stick_UpDown", null, usePS4 ? "RS" : "RS");
                    break;
                case StandardJoystick.LeftTrigger:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_trigger_left", null, usePS4 ? "L2" : "LT");
                    break;
                case StandardJoystick.RightTrigger:
                    bindingDisplayInfo = new BindingDisplayInfo("icon_input_gamepad_trigger_right", null, usePS4 ? "R2" : "RT");
                    break;
                // An unknown key is logged and returns the error message as overlay text with no
                // sprites; this case skips the double-tap copy below.
                default:
                    string error = string.Format("Unimplemented {0}: {1}", standardKey.GetType(), standardKey);
                    PDLogger.LogError(error);
                    return new BindingDisplayInfo(null, null, error);
            }

            // The constructors above leave isDoubleTap false, so the binding's flag is copied here
            // for every handled key.
            bindingDisplayInfo.isDoubleTap = binding.doubleTap;
            return bindingDisplayInfo;
        }

        /// <summary>
        /// The default throws NotImplementedException, so a provider whose bindings can fail the
        /// standard gamepad conversion must override this.
        /// </summary>
        protected virtual BindingDisplayInfo GetDisplayInfoInternal(InputBinding binding)
        {
            throw new NotImplementedException("GetDisplayInfo not implemented on type " + GetType());
        }
    }
}
