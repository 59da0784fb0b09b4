using System;

using BradaNo.Tools.Input.OSX;

using UnityEngine;

using Input = BradaNo.Tools.Input;

namespace BradaNo.Tools.Input.Unity
{
	public sealed class UnityInputProvider : InputProvider
	{
		////////// Private Static Fields \\\\\\\\\\

		static readonly string mouseHorizontalAxisName;
		static readonly string mouseVerticalAxisName;



		////////// Private Fields \\\\\\\\\\

		readonly int? joystickNumber;



		////////// Static Constructor \\\\\\\\\\

		static UnityInputProvider()
		{
			mouseHorizontalAxisName = Input.InputUtility.GetAxisName(Axis.Type.MouseHorizontal);
			mouseVerticalAxisName = Input.InputUtility.GetAxisName(Axis.Type.MouseVertical);
		}



		////////// Constructor \\\\\\\\\\

		public UnityInputProvider(InputBinding[] bindings, InputActions actions, int? joystickNumber, params Axis.Type[] triggers)
		{
			this.joystickNumber = joystickNumber;
			InputActions = actions;
			Remap(bindings);
		}



		////////// Properties \\\\\\\\\\

		/// <summary>
		/// Is this input provider connected to a device?
		/// </summary>
		public override bool IsConnected
		{
			get
			{
				return joystickNumber == null || joystickNumber < Input.InputUtility.ConnectedJoystickNames.Count;
			}

			protected set { }
		}



		////////// Public Methods \\\\\\\\\\

		public override bool UpdateInputProvider()
		{
			base.UpdateInputProvider();

			//Mouse
			if (joystickNumber == null)
			{
				AnyInput |= UnityEngine.Input.GetAxis(mouseHorizontalAxisName) != 0;
				AnyInput |= UnityEngine.Input.GetAxis(mouseVerticalAxisName) != 0;
				AnyInput |= UnityEngine.Input.GetKeyDown(KeyCode.Mouse0);
			}

			return AnyInput;
		}

		public override bool CheckForAnyButtonIncludingUnbound()
		{
			if (joystickNumber == null)
			{
				string scrollwheelAxisName = Input.InputUtility.GetAxisName(Axis.Type.MouseScrollwheel);
				if (UnityEngine.Input.GetAxis(scrollwheelAxisName) != 0)
				{
					return true;
				}

				for (KeyCode currentKey = KeyCode.None; currentKey < KeyCode.JoystickButton0; ++currentKey)
				{
					if (UnityEngine.Input.GetKeyDown(currentKey) && currentKey != KeyCode.Mouse0 && currentKey != KeyCode.Mouse1)
					{
						return true;
					}
				}
			}
			else
			{
				for (KeyCode currentKey = KeyCode.JoystickButton0; currentKey < KeyCode.Joystick1Button0; ++currentKey)
				{
					KeyCode key = Input.InputUtility.ToSpecificJoystickKey(currentKey, joystickNumber.Value);
					if (UnityEngine.Input.GetKeyDown(key))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Create a button associated with an input binding that has already been set.
		/// </summary>
		protected override IButton CreateButtonWithBinding(InputBinding binding, InputActionDescription description)
		{
			if (!binding.IsValid)
			{
				return new Button();
			}

			IButton button = null;

			//Get the text enum of the binding
			KeyCode key = KeyCode.None;
			if (EnumParseUtils<Enum>.TryParse(binding.input, ref key))
			{
				//This is a button
				button = new Button(key, joystickNumber);
			}
			else
			{
				Axis.Type axisType = Axis.Type.AxisX;
				if (EnumParseUtils<Enum>.TryParse(binding.input, ref axisType))
				{
					//This is an axis
					if (axisType == Axis.Type.MouseScrollwheel)
					{
						button = new ScrollwheelButton(binding.invert);
					}
					else
					{
						IAxis axis = CreateAxisWithBinding(binding, description);
						if (axis != null)
						{
							button = new ButtonFromAxis(axis);
						}
					}
				}
			}

			//Make sure this is a repeat-able button if it is a repeatable button
			if (description.repeat && button != null)
			{
				button = new ButtonRepeat(button);
			}

			return button;
		}

		/// <summary>
		/// Create an axis associated with an input binding that has already been set.
		/// </summary>
		protected override IAxis CreateAxisWithBinding(InputBinding binding, InputActionDescription description)
		{
			if (!binding.IsValid)
			{
				return new Axis();
			}

			// Handle the case where the axis is associated with a keycode
			KeyCode key = KeyCode.None;
			if (EnumParseUtils<Enum>.TryParse(binding.input, ref key))
			{
				IButton button1 = CreateButtonWithBinding(binding, description);
				if (button1 != null)
				{
					//We need to create a negative button too if this is an axis
					IButton button2 = CreateButtonWithBinding(new InputBinding(binding.action, binding.negativeInput, null, false), description)
									  ?? new Button();

					//Handle smoothing properly
					float? gravity = null;
					if (description.noSmoothing)
					{
						gravity = 0;
					}

					bool? snap = null;
					if (description.ifSmoothingNoSmoothingOnRelease)
					{
						snap = true;
					}

					IAxis axis = new AxisFromButton(button1, button2, smoothingTime: gravity, snap: snap);
					return axis;
				}

				return null;
			}

			//Get the axis type
			bool invert = binding.invert;

			float? smoothing = null;
			if (description.inputType == typeof(IButton))
			{
				smoothing = 0.5f;
			}

			Axis.Type type = Axis.Type.AxisX;
			if (EnumParseUtils<Enum>.TryParse(binding.input, ref type))
			{
				//Handle the case of the xbox one left/right triggers, which are a single axis or double axis depending on platform respectively
				bool isWindowsTrigger = false;
				bool platformSupportsAxisType = false;
				if (joystickNumber != null)
				{
					platformSupportsAxisType = InputUtility.IsThisASonyGamepad(joystickNumber.Value);
				}

				object buttonName;
				InputUtility.StandardJoystickKeyToPlatformKey function = InputUtility.GetStandardKeyToPlatformKeyFunction(platformSupportsAxisType);
				function(StandardJoystick.LeftTrigger, out buttonName, out platformSupportsAxisType);
				isWindowsTrigger |= buttonName.ToString() == binding.input;
				function(StandardJoystick.RightTrigger, out buttonName, out platformSupportsAxisType);
				isWindowsTrigger |= buttonName.ToString() == binding.input;

				if (isWindowsTrigger)
				{
					smoothing = 0.1f;

#if !BACKBONE_WINDOWS
                    if (Application.platform.IsOSX())
                    {
                        return new OSX.Trigger(type, joystickNumber, invert: invert);
                    }
#endif
                }

                return new Axis(type, joystickNumber, smoothing, invert: invert);
            }


            return new Axis(binding.input, smoothing, invert: invert);
		}

		public override BindingDisplayInfo GetDisplayInfo(InputBinding binding, int joystickNum = -1)
		{
			if (joystickNumber == null)
			{
				return GetDisplayInfoInternal(binding);
			}
			else
			{
				return base.GetDisplayInfo(binding, joystickNumber.Value);
			}
		}

		////////// Protected Methods \\\\\\\\\\

		protected override BindingDisplayInfo GetDisplayInfoInternal(InputBinding binding)
		{
            BindingDisplayInfo info;
			KeyCode key = KeyCode.None;
			Axis.Type axis = Axis.Type.AxisX;
			if (EnumParseUtils<Enum>.TryParse(binding.input, ref key))
			{
				switch (key)
				{
					case KeyCode.None:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, I2.Loc.ScriptLocalization.Input.Unassigned, false);
                        break;

					case KeyCode.Backspace:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", "icon_input_keyboard_backspace", null, false);
                        break;

					case KeyCode.Return:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", "icon_input_keyboard_enter", null, false);
                        break;

					case KeyCode.KeypadEnter:
                        info = new BindingDisplayInfo("icon_input_keyboard_enter_num", null, null, false);
                        break;

					case KeyCode.Space:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Space, false);
                        break;

					case KeyCode.UpArrow:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", "icon_input_keyboard_arrowUp", null, false);
                        break;

					case KeyCode.DownArrow:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", "icon_input_keyboard_arrowDown", null, false);
                        break;

					case KeyCode.RightArrow:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", "icon_input_keyboard_arrowRight", null, false);
                        break;

					case KeyCode.LeftArrow:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", "icon_input_keyboard_arrowLeft", null, false);
                        break;

					case KeyCode.RightCommand:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.RightCommand, false);
                        break;

					case KeyCode.LeftCommand:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.LeftCommand, false);
                        break;

					case KeyCode.RightWindows:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.RightWindows, false);
                        break;

					case KeyCode.LeftWindows:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.LeftWindows, false);
                        break;

					case KeyCode.AltGr:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.AltGr, false);
                        break;

					case KeyCode.Mouse0:
                        info = new BindingDisplayInfo("icon_input_mouse_click_left", null, null, false);
                        break;

					case KeyCode.Mouse1:
                        info = new BindingDisplayInfo("icon_input_mouse_click_right", null, null, false);
                        break;

					case KeyCode.Mouse2:
                        info = new BindingDisplayInfo("icon_input_mouse_click_middle", null, null, false);
                        break;

					case KeyCode.Mouse3:
                        info = new BindingDisplayInfo("icon_input_mouse_btn3", null, null, false);
                        break;

					case KeyCode.Mouse4:
                        info = new BindingDisplayInfo("icon_input_mouse_btn4", null, null, false);
                        break;

					case KeyCode.Mouse5:
                        info = new BindingDisplayInfo("icon_input_mouse_btn5", null, null, false);
                        break;

					case KeyCode.Mouse6:
                        info = new BindingDisplayInfo("icon_input_mouse_btn6", null, null, false);
                        break;

					case KeyCode.RightShift:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.RightShift, false);
                        break;

					case KeyCode.LeftShift:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.LeftShift, false);
                        break;

					case KeyCode.RightAlt:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.RightAlt, false);
                        break;

					case KeyCode.LeftAlt:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.LeftAlt, false);
                        break;

					case KeyCode.RightControl:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.RightControl, false);
                        break;

					case KeyCode.LeftControl:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.LeftControl, false);
                        break;

					case KeyCode.CapsLock:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.CapsLock, false);
                        break;

					case KeyCode.Tab:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, I2.Loc.ScriptLocalization.Input.Tab, false);
                        break;

					case KeyCode.Escape:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, I2.Loc.ScriptLocalization.Input.Escape, false);
                        break;

					case KeyCode.Exclaim:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "!", false);
                        break;

					case KeyCode.DoubleQuote:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "\"", false);
                        break;

					case KeyCode.Hash:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "#", false);
                        break;

					case KeyCode.Dollar:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "$", false);
                        break;

					case KeyCode.Ampersand:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "&", false);
                        break;

					case KeyCode.Quote:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "'", false);
                        break;

					case KeyCode.LeftParen:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "(", false);
                        break;

					case KeyCode.RightParen:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, ")", false);
                        break;

					case KeyCode.Asterisk:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "*", false);
                        break;

					case KeyCode.Plus:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "+", false);
                        break;

					case KeyCode.Comma:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, ",", false);
                        break;

					case KeyCode.Minus:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "-", false);
                        break;

					case KeyCode.Period:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, ".", false);
                        break;

					case KeyCode.Slash:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "/", false);
                        break;

					case KeyCode.Alpha0:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "0", false);
                        break;

					case KeyCode.Alpha1:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "1", false);
                        break;

					case KeyCode.Alpha2:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "2", false);
                        break;

					case KeyCode.Alpha3:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "3", false);
                        break;

					case KeyCode.Alpha4:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "4", false);
                        break;

					case KeyCode.Alpha5:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "5", false);
                        break;

					case KeyCode.Alpha6:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "6", false);
                        break;

					case KeyCode.Alpha7:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "7", false);
                        break;

					case KeyCode.Alpha8:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "8", false);
                        break;

					case KeyCode.Alpha9:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "9", false);
                        break;

					case KeyCode.Colon:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, ":", false);
                        break;

					case KeyCode.Semicolon:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, ";", false);
                        break;

					case KeyCode.Less:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "<", false);
                        break;

					case KeyCode.Equals:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "=", false);
                        break;

					case KeyCode.Greater:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, ">", false);
                        break;

					case KeyCode.Question:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "?", false);
                        break;

					case KeyCode.At:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "@", false);
                        break;

					case KeyCode.Backslash:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "\\", false);
                        break;

					case KeyCode.RightBracket:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "]", false);
                        break;

					case KeyCode.LeftBracket:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "[", false);
                        break;

					case KeyCode.Caret:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "^", false);
                        break;

					case KeyCode.Underscore:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "_", false);
                        break;

					case KeyCode.BackQuote:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, "`", false);
                        break;

					case KeyCode.Delete:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, I2.Loc.ScriptLocalization.Input.Delete, false);
                        break;

					case KeyCode.Keypad0:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " 0", false);
                        break;

					case KeyCode.Keypad1:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " 1", false);
                        break;

					case KeyCode.Keypad2:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " 2", false);
                        break;

					case KeyCode.Keypad3:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " 3", false);
                        break;

					case KeyCode.Keypad4:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " 4", false);
                        break;

					case KeyCode.Keypad5:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " 5", false);
                        break;

					case KeyCode.Keypad6:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " 6", false);
                        break;

					case KeyCode.Keypad7:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " 7", false);
                        break;

					case KeyCode.Keypad8:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " 8", false);
                        break;

					case KeyCode.Keypad9:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " 9", false);
                        break;

					case KeyCode.KeypadPeriod:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " .", false);
                        break;

					case KeyCode.KeypadDivide:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " /", false);
                        break;

					case KeyCode.KeypadMultiply:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " *", false);
                        break;

					case KeyCode.KeypadMinus:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " -", false);
                        break;

					case KeyCode.KeypadPlus:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " +", false);
                        break;

					case KeyCode.KeypadEquals:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Keypad + " =", false);
                        break;

					case KeyCode.Pause:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Pause, false);
                        break;

					case KeyCode.PageUp:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.PageUp, false);
                        break;

					case KeyCode.PageDown:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.PageDown, false);
                        break;

					case KeyCode.Print:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.PrintScreen, false);
                        break;

					case KeyCode.ScrollLock:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.ScrollLock, false);
                        break;

					case KeyCode.Insert:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, I2.Loc.ScriptLocalization.Input.Insert, false);
                        break;

					case KeyCode.Home:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.Home, false);
                        break;

					case KeyCode.End:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, I2.Loc.ScriptLocalization.Input.End, false);
                        break;

					case KeyCode.Numlock:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_rectangle", null, I2.Loc.ScriptLocalization.Input.NumLock, false);
                        break;

					case KeyCode.JoystickButton0:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 0", false);
                        break;

					case KeyCode.JoystickButton1:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 1", false);
                        break;

					case KeyCode.JoystickButton2:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 2", false);
                        break;

					case KeyCode.JoystickButton3:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 3", false);
                        break;

					case KeyCode.JoystickButton4:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 4", false);
                        break;

					case KeyCode.JoystickButton5:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 5", false);
                        break;

					case KeyCode.JoystickButton6:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 6", false);
                        break;

					case KeyCode.JoystickButton7:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 7", false);
                        break;

					case KeyCode.JoystickButton8:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 8", false);
                        break;

					case KeyCode.JoystickButton9:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 9", false);
                        break;

					case KeyCode.JoystickButton10:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 10", false);
                        break;

					case KeyCode.JoystickButton11:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 11", false);
                        break;

					case KeyCode.JoystickButton12:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 12", false);
                        break;

					case KeyCode.JoystickButton13:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 13", false);
                        break;

					case KeyCode.JoystickButton14:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 14", false);
                        break;

					case KeyCode.JoystickButton15:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 15", false);
                        break;

					case KeyCode.JoystickButton16:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 16", false);
                        break;

					case KeyCode.JoystickButton17:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 17", false);
                        break;

					case KeyCode.JoystickButton18:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 18", false);
                        break;

					case KeyCode.JoystickButton19:
                        info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Joystick + " 19", false);
                        break;

					default:
                        info = new BindingDisplayInfo("icon_input_keyboard_background_square", null, key.ToString(), false);
                        break;
				}
			}
			else if (EnumParseUtils<Enum>.TryParse(binding.input, ref axis))
			{
				switch (axis)
				{
					case Axis.Type.MouseHorizontal:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.MouseHorizontal, false);
						break;

					case Axis.Type.MouseVertical:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.MouseVertical, false);
						break;

					case Axis.Type.MouseScrollwheel:
						info = binding.invert ? (new BindingDisplayInfo("icon_input_mouse_scroll_down", null, null, false)) : (new BindingDisplayInfo("icon_input_mouse_scroll_up", null, null, false));
						break;

					case Axis.Type.AxisX:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " X", false);
						break;

					case Axis.Type.AxisY:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " Y", false);
						break;

					case Axis.Type.Axis3:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 3", false);
						break;

					case Axis.Type.Axis4:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 4", false);
						break;

					case Axis.Type.Axis5:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 5", false);
						break;

					case Axis.Type.Axis6:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 6", false);
						break;

					case Axis.Type.Axis7:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 7", false);
						break;

					case Axis.Type.Axis8:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 8", false);
						break;

					case Axis.Type.Axis9:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 9", false);
						break;

					case Axis.Type.Axis10:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 10", false);
						break;

					case Axis.Type.Axis11:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 11", false);
						break;

					case Axis.Type.Axis12:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 12", false);
						break;

					case Axis.Type.Axis13:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 13", false);
						break;

					case Axis.Type.Axis14:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 14", false);
						break;

					case Axis.Type.Axis15:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 15", false);
						break;

					case Axis.Type.Axis16:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 16", false);
						break;

					case Axis.Type.Axis17:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 17", false);
						break;

					case Axis.Type.Axis18:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 18", false);
						break;

					case Axis.Type.Axis19:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 19", false);
						break;

					case Axis.Type.Axis20:
						info = new BindingDisplayInfo(null, null, I2.Loc.ScriptLocalization.Input.Axis + " 20", false);
						break;

					default:
						info = new BindingDisplayInfo(null, null, axis.ToString(), false);
						break;
				}

				if (!string.IsNullOrEmpty(info.overlayText))
				{
					info.overlayText += binding.invert ? " -" : " +";
				}
			}
			else
			{
                info = new BindingDisplayInfo();
			}

            info.isDoubleTap = binding.doubleTap;

            return info;
		}
	}
}
