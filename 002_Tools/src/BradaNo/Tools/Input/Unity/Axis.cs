/*
 * An IAxis backed by a Unity input manager axis and read with UnityEngine.Input.GetAxis. Both
 * public constructors chain to a private one that validates the dead zone and sets sensitivity,
 * invert and positive-only. The enum constructor then resolves the axis name, gives mouse axes a
 * lower default sensitivity, forces a zero dead zone for mouse and scrollwheel, and otherwise
 * falls back to DefaultStickDeadZone. UpdateAxis applies inversion, positive-only clamping, a
 * symmetric rescaled dead zone and sensitivity, in that order.
 */
using System;
using UnityEngine;

namespace BradaNo.Tools.Input.Unity
{
	public class Axis : IAxis
	{
		public Axis(Axis.Type input, int? joystickNumber = null, float? deadZone = null, float? sensitivity = null,
					bool? isPositiveOnly = null, bool? invert = null)
			: this(deadZone, sensitivity, invert, isPositiveOnly)
		{
			inputAxisName = InputUtility.GetAxisName(input, joystickNumber);
			bool isMouseAxis = input == Axis.Type.MouseHorizontal || input == Axis.Type.MouseVertical;
			bool isScrollwheel = input == Axis.Type.MouseScrollwheel;
			if (sensitivity == null && isMouseAxis)
			{
				Sensitivity = DefaultMouseSensitivity;
			}
			if (isScrollwheel)
			{
				PDLogger.LogWarning("Creating axis with Scrollwheel. This is probably a bug.");
			}
			if (isMouseAxis || isScrollwheel)
			{
				// The warning fires only for a dead zone other than zero; a null or zero value is
				// forced to zero without a warning.
				if (deadZone != null && (deadZone != 0f || deadZone == null))
				{
					PDLogger.LogWarning("Attempting to create an axis from the mouse with a non-zero deadzone. The mouse should never have a deadzone. Forcing it to zero.");
				}
				deadZone = new float?(0f);
			}
			// This overrides the value set by the private constructor: null gives 0.25, values
			// strictly between 0 and 1 are kept, and anything else gives 0. Example: 1.5 was
			// already warned about and becomes 0 here.
			DeadZone = ((deadZone != null) ? ((deadZone > 0f && deadZone < 1f) ? deadZone.Value : 0f) : DefaultStickDeadZone);
			useDeadZone = (DeadZone != 0f);
		}

		public Axis(string input = null, float? deadZone = null, float? sensitivity = null, bool? isPositiveOnly = null, bool? invert = null)
			: this(deadZone, sensitivity, invert, isPositiveOnly)
		{
			// A null or empty name marks the axis broken, so UpdateAxis returns false without
			// reading Unity; this constructor has no default stick dead zone.
			if (string.IsNullOrEmpty(input))
			{
				isBroken = true;
				return;
			}
			inputAxisName = input;
		}

		private Axis(float? deadZone, float? sensitivity, bool? invert, bool? isPositiveOnly)
		{
			// Zero, negative values and values of 1 or more are all logged and treated as no dead
			// zone.
			if (deadZone != null && deadZone <= 0f)
			{
				PDLogger.LogWarning("Ignoring deadzone <= 0");
				deadZone = new float?(0f);
			}
			else if (deadZone != null && deadZone >= 1f)
			{
				PDLogger.LogWarning("Ignoring deadzone >= 1");
				deadZone = new float?(0f);
			}
			DeadZone = ((deadZone != null) ? deadZone.Value : 0f);
			useDeadZone = (DeadZone != 0f);
			Sensitivity = ((sensitivity != null) ? sensitivity.Value : 1f);
			Invert = ((invert != null) ? invert.Value : false);
			this.isPositiveOnly = ((isPositiveOnly != null) ? isPositiveOnly.Value : false);
		}

		public enum Type
		{
			AxisX = 1,
			AxisY,
			Axis3,
			Axis4,
			Axis5,
			Axis6,
			Axis7,
			Axis8,
			Axis9,
			Axis10,
			Axis11,
			Axis12,
			Axis13,
			Axis14,
			Axis15,
			Axis16,
			Axis17,
			Axis18,
			Axis19,
			Axis20,
			MouseHorizontal,
			MouseVertical,
			MouseScrollwheel
		}

		private readonly bool isPositiveOnly;

		private readonly string inputAxisName;

		private readonly bool useDeadZone;

		private bool isBroken;

		public const float DefaultStickDeadZone = 0.25f;

		public const float StickToButtonDeadZone = 0.5f;

		public const float DefaultTriggerDeadZone = 0.1f;

		/// <summary>
		/// Applied only to MouseHorizontal and MouseVertical from the enum constructor, and only
		/// when no sensitivity was passed.
		/// </summary>
		public const float DefaultMouseSensitivity = 0.02f;

		public float RawValue
		{
			get;
			private set;
		}

		public float Value
		{
			get;
			set;
		}

		public float LastValue
		{
			get;
			private set;
		}

		public float LastNonZeroValue
		{
			get;
			private set;
		}

		public bool Invert
		{
			get;
			set;
		}

		public float Sensitivity
		{
			get;
			private set;
		}

		public float DeadZone
		{
			get;
			private set;
		}

		public bool UpdateAxis()
		{
			if (isBroken)
			{
				return false;
			}
			// The previous frame's value is stored before the new read, so LastNonZeroValue holds
			// the most recent non-zero value.
			if (Value != 0f)
			{
				LastNonZeroValue = Value;
			}
			LastValue = Value;
			RawValue = UnityEngine.Input.GetAxis(inputAxisName);
			if (Invert)
			{
				RawValue = -RawValue;
			}
			// Clamping comes after inversion, so an inverted positive-only axis keeps what was the
			// negative direction.
			if (isPositiveOnly)
			{
				RawValue = Mathf.Max(0f, RawValue);
			}
			if (useDeadZone)
			{
				ApplyDeadZone();
			}
			Value = Sensitivity * RawValue;
			return Value != 0f;
		}

		public void Reset()
		{
			RawValue = 0f;
			Value = 0f;
			LastValue = 0f;
			LastNonZeroValue = 0f;
		}

		public InputBinding ToBinding()
		{
			// The axis name is converted back to its any-joystick form, with Invert kept and no
			// action set.
			string input = InputUtility.ToAnyJoystickAxis(inputAxisName);
			return new InputBinding(null, input, null, Invert, false, false);
		}

		private void ApplyDeadZone()
		{
			// Example with DeadZone 0.25: raw 0.625 becomes 0.375, and dividing by 0.75 gives 0.5.
			// Raw -0.2 gives 0, and raw -1 becomes -0.75, which divides to -1.
			if (RawValue < -DeadZone)
			{
				RawValue += DeadZone;
			}
			else if (RawValue > DeadZone)
			{
				RawValue -= DeadZone;
			}
			else
			{
				RawValue = 0f;
				return;
			}
			RawValue = Mathf.Clamp(RawValue / (1f - DeadZone), -1f, 1f);
		}
	}
}
