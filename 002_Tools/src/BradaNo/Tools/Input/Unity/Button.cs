/*
 * An IButton that reads one Unity KeyCode each frame through GetKeyDown, GetKeyUp and GetKey. A
 * missing key code is stored as KeyCode 0, which UpdateButton treats as unbound and never polls.
 */
using UnityEngine;

namespace BradaNo.Tools.Input.Unity
{
	public class Button : IButton
	{
		public Button(KeyCode? keyCode = null, int? joystickNumber = null)
		{
			this.keyCode = ((keyCode == null) ? ((KeyCode)0) : keyCode.Value);
			// An any-joystick key is turned into the key for the given joystick; other keys are
			// kept as given.
			if (joystickNumber != null && InputUtility.IsAnyJoystickKey(this.keyCode))
			{
				this.keyCode = InputUtility.ToSpecificJoystickKey(this.keyCode, joystickNumber.Value);
			}
		}

		public bool Pressed
		{
			get;
			private set;
		}

		public bool Released
		{
			get;
			private set;
		}

		public bool IsDown
		{
			get;
			private set;
		}

		public bool UpdateButton()
		{
			if (keyCode == (KeyCode)0)
			{
				return false;
			}
			Pressed = UnityEngine.Input.GetKeyDown(keyCode);
			Released = UnityEngine.Input.GetKeyUp(keyCode);
			IsDown = UnityEngine.Input.GetKey(keyCode);
			// Only the press frame is returned, so holding the key does not keep AnyButton true.
			return Pressed;
		}

		public void Reset()
		{
			Pressed = false;
			Released = false;
			IsDown = false;
		}

		public InputBinding ToBinding()
		{
			// The key is converted back to its any-joystick form.
			KeyCode input = InputUtility.ToAnyJoystickKey(keyCode);
			return new InputBinding(null, input, null, false, false, false);
		}

		private readonly KeyCode keyCode;
	}
}
