/*
 * Combines a horizontal and a vertical axis into one two-dimensional input with a radial dead
 * zone. The constructor swaps a null axis for a new Unity.Axis and settles the dead zone once.
 * Update2dAxis must then run each frame: it updates both axes, rescales their values through
 * ApplyDeadZone when a dead zone is active, and recomputes Magnitude from the final values. Reset
 * clears Magnitude and both axes, and ToBinding packs the two axis bindings into one.
 */
using UnityEngine;

namespace BradaNo.Tools.Input {
	public class Axis2D {

		#region Constants
		public const float DefaultDeadZone = 0.15f;
		#endregion Constants

		#region Fields
		private readonly bool useDeadZone;
		private readonly float deadZone;
		#endregion Fields

		#region Properties
		public IAxis Horizontal { get; private set; }
		public IAxis Vertical { get; private set; }
		public float Magnitude { get; private set; }
		#endregion Properties

		#region Constructors
		public Axis2D(IAxis axisHorizontal, IAxis axisVertical, float? deadZone = null) {
			if (axisHorizontal == null) {
				axisHorizontal = new Unity.Axis();
				Debug.LogWarning("AxisHorizontal is null. No input will be received.");
			}
			this.Horizontal = axisHorizontal;

			if (axisVertical == null) {
				axisVertical = new Unity.Axis();
				Debug.LogWarning("AxisVertical is null. No input will be received.");
			}
			this.Vertical = axisVertical;

			// An explicit dead zone below 0 or at least 1 makes the constructor return here, so
			// deadZone stays 0 and useDeadZone stays false. Without an explicit value, the larger
			// of the two axes' own dead zones is used.
			if (deadZone.HasValue) {
				if (deadZone < 0f) {
					PDLogger.LogWarning("Ignoring deadzone < 0");
					return;
				}
				if (deadZone >= 1f) {
					PDLogger.LogWarning("Ignoring deadzone >= 1");
					return;
				}
			} else {
				deadZone = Mathf.Max(axisHorizontal.DeadZone, axisVertical.DeadZone);
			}
			this.deadZone = deadZone ?? 0f;

			useDeadZone = (this.deadZone != 0f);
			// ApplyDeadZone rescales from RawValue and writes Value without Sensitivity, so any
			// sensitivity other than 1 on either axis turns the dead zone off entirely.
			if (useDeadZone) {
				if (axisHorizontal.Sensitivity != 1f || axisVertical.Sensitivity != 1f) {
					PDLogger.LogWarning("You should not use axes with sensitivity != 1 in "+typeof(Axis2D)+". This will screw up the deadzone calculation. Disabling deadzone.");
					this.deadZone = 0f;
					useDeadZone = false;
				}
			}
		}
		#endregion Constructors

		#region Public methods
		public bool Update2dAxis() {
			bool receivedInput = false;
			// The non-short-circuiting |= makes sure the vertical axis is updated even when the
			// horizontal one already reported input.
			receivedInput |= Horizontal.UpdateAxis();
			receivedInput |= Vertical.UpdateAxis();

			if (useDeadZone) {
				ApplyDeadZone();
			}

			Magnitude = Mathf.Sqrt((Horizontal.Value * Horizontal.Value) + (Vertical.Value * Vertical.Value));
			return receivedInput;
		}

		public void Reset() {
			Magnitude = 0f;
			Horizontal.Reset();
			Vertical.Reset();
		}

		public InputBinding ToBinding() {
			var horizontalBinding = Horizontal.ToBinding();
			var verticalBinding = Vertical.ToBinding();

			// The vertical axis's input and invert flag go into the negative slots of the
			// horizontal binding, so both axes fit in one binding.
			InputBinding binding = horizontalBinding;
			binding.negativeInput = verticalBinding.input;
			binding.negativeInvert = verticalBinding.invert;
			return binding;
		}

		#endregion Public methods

		#region Private methods
		/// <summary>
		/// Example with deadZone 0.2 and raw input (0.6, 0): magnitude 0.6 maps to (0.6 - 0.2) /
		/// 0.8 = 0.5, which is then divided by 0.6 to give a scale of about 0.833, so
		/// Horizontal.Value becomes 0.5 and the direction is kept. Update2dAxis then recomputes
		/// Magnitude as 0.5 from these scaled values.
		/// </summary>
		private void ApplyDeadZone() {
			float magnitude = Mathf.Sqrt((Horizontal.RawValue * Horizontal.RawValue) + (Vertical.RawValue * Vertical.RawValue));
			if (magnitude > deadZone) {
				Magnitude = (magnitude - deadZone) / (1f - deadZone);
				if (Magnitude > 1f) {
					Magnitude = 1f;
				}
			}
			else {
				Magnitude = 0f;
			}
			// Dividing only when Magnitude is positive avoids dividing by a zero raw magnitude
			// inside the dead zone.
			if (Magnitude > 0f) {
				Magnitude /= magnitude;
			}
			Horizontal.Value = Magnitude * Horizontal.RawValue;
			Vertical.Value = Magnitude * Vertical.RawValue;
		}
		#endregion Private methods
	}
}
