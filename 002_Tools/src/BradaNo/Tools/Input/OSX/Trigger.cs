/*
 * An IAxis that reads a Unity input axis for a trigger, remaps its -1..1 range to 0..1 and scales
 * it by sensitivity, with an optional dead zone. Until the axis reads a non-zero value once,
 * UpdateAxis returns false and leaves Value unchanged, so a resting reading of 0 before first use
 * is not treated as input. Reset restores that waiting state.
 */
using UnityEngine;

namespace BradaNo.Tools.Input.OSX
{
	public class Trigger : IAxis
	{
		//Axis
		public Trigger(BradaNo.Tools.Input.Unity.Axis.Type input, int? joystickNumber = null, float? deadZone = null, float? sensitivity = null, bool? invert = null)
		{
			inputAxisName = InputUtility.GetAxisName(input, joystickNumber);
			Sensitivity = sensitivity ?? 1f;
			Invert = invert ?? false;
			// An out-of-range dead zone is logged and the constructor returns early. Sensitivity
			// and Invert are already set, but useDeadZone and the dead zone values stay at their
			// defaults, so the trigger uses the plain remap.
			if (deadZone.HasValue)
			{
				if (deadZone < 0f)
				{
					PDLogger.LogWarning("Ignoring deadzone < 0");
					return;
				}
				if (deadZone >= 1)
				{
					PDLogger.LogWarning("Ignoring deadzone >= 1");
					return;
				}
			}
			else
			{
				// With no value given, the dead zone defaults to 0.25; an explicit 0 leaves
				// useDeadZone false.
				deadZone = 0.25f;
			}
			useDeadZone = deadZone.HasValue && deadZone > 0f;
			this.deadZone = deadZone.Value;
			DeadZone = deadZone.Value;
		}

		//Fields
		private readonly string inputAxisName;
		private readonly bool useDeadZone;
		private readonly float deadZone;
		private bool hasBeenTouched = false;

		//Properties
		public float RawValue { get; private set; }
		public float Value { get; set; }
		public float LastValue { get; private set; }
		public float LastNonZeroValue { get; private set; }
		public bool Invert { get; set; }
		public float Sensitivity { get; private set; }
		public float DeadZone { get; private set; }

		//Functions
		public bool UpdateAxis()
		{
			if (Value != 0f)
			{
				LastNonZeroValue = Value;
			}
			LastValue = Value;
			RawValue = UnityEngine.Input.GetAxis(inputAxisName);
			// LastValue and LastNonZeroValue are already updated at this point, so an untouched
			// trigger still shifts them before the early return.
			if (!hasBeenTouched)
			{
				if (RawValue == 0f)
				{
					return false;
				}
				hasBeenTouched = true;
			}
			// Inversion happens before the remap, so an inverted trigger maps raw 1 to 0 and raw
			// -1 to 1.
			if (Invert)
			{
				RawValue = -RawValue;
			}
			if (useDeadZone)
			{
				ApplyDeadZone();
			}
			else
			{
				// Without a dead zone, raw -1 gives 0, raw 0 gives 0.5 and raw 1 gives 1.
				RawValue = 0.5f * (RawValue + 1.0f);
			}
			Value = Sensitivity * RawValue;
			return Value != 0f;
		}

		/// <summary>
		/// Clearing hasBeenTouched makes the trigger wait again for a non-zero reading before it
		/// reports values.
		/// </summary>
		public void Reset()
		{
			RawValue = 0f;
			Value = 0f;
			LastValue = 0f;
			LastNonZeroValue = 0f;
			hasBeenTouched = false;
		}

		public InputBinding ToBinding()
		{
			// The axis name is converted back to its any-joystick form; the binding has no action
			// and no negative input.
			string input = InputUtility.ToAnyJoystickAxis(inputAxisName);
			return new InputBinding(null, input, null, Invert);
		}

		//Implementation
		private void ApplyDeadZone()
		{
			//Normalize
			RawValue = 0.5f * (RawValue + 1.0f);

			//Apply deathzone
			if (RawValue > deadZone)
			{
				// Example with dead zone 0.25: raw 0.5 normalizes to 0.75, minus 0.25 gives 0.5,
				// divided by 0.75 gives about 0.667. Raw -0.6 normalizes to 0.2, which is inside
				// the dead zone and gives 0.
				RawValue -= deadZone;
			}
			else
			{
				RawValue = 0.0f;
				return;
			}

			//Rescale the value
			RawValue = Mathf.Clamp01(RawValue / (1.0f - deadZone));
		}
	}
}
