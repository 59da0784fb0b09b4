/*
 * Merges several axes into one by taking, for each reading, the value of largest magnitude among
 * them. The constructor swaps a null or empty array for one new Unity.Axis and spreads any nested
 * CombinedAxis into its sub-axes. UpdateAxis updates every sub-axis and picks RawValue, Value,
 * LastValue and LastNonZeroValue separately, so these may come from different axes.
 */
using System;
using UnityEngine;

namespace BradaNo.Tools.Input {
	public class CombinedAxis : IAxis {

		#region Fields
		private readonly IAxis[] axes;
		#endregion Fields

		#region Properties
		public float RawValue { get; private set; }
		public float Value { get; set; }
		public float LastValue { get; private set; }
		public float LastNonZeroValue { get; private set; }
		public bool Invert { get; set; }
		public float Sensitivity { get; private set; }
		public float DeadZone { get; private set; }
		#endregion Properties

		#region Constructors
		public CombinedAxis(params IAxis[] axes) {
			if (axes == null) {
				axes = new Unity.Axis[] { new Unity.Axis() };
				Debug.LogWarning("Axes array is null. No input will be received.");
			}
			else if (axes.Length == 0) {
				axes = new Unity.Axis[] { new Unity.Axis() };
				Debug.LogWarning("Axes array is empty. No input will be received.");
			}
			else if (axes.Length == 1) {
				Debug.LogWarning("Axes only contains a single axis. This is pointless.");
			}
			
			/* Flatten array if it contains any CombinedAxes */
			int numFlattenedAxes = 0;
			for (int i = 0; i < axes.Length; i++) {
				var combinedAxis = axes[i] as CombinedAxis;
				if (combinedAxis != null) {
					numFlattenedAxes += combinedAxis.axes.Length;
				}
				else {
					numFlattenedAxes++;
				}
			}

			// The copy is made only when the counts differ. A nested CombinedAxis holding a single
			// axis leaves the count unchanged and so stays nested.
			if (numFlattenedAxes != axes.Length) {
				int toIndex = 0;
				var flattenedList = new IAxis[numFlattenedAxes];
				for (int axisIndex = 0; axisIndex < axes.Length; axisIndex++) {
					var combinedAxis = axes[axisIndex] as CombinedAxis;
					if (combinedAxis != null) {
						for (int subAxisIndex = 0; subAxisIndex < combinedAxis.axes.Length; subAxisIndex++) {
							flattenedList[toIndex++] = combinedAxis.axes[subAxisIndex];
						}
					}
					else {
						flattenedList[toIndex++] = axes[axisIndex];
					}
				}
				axes = flattenedList;
			}
			this.axes = axes;
		}
		#endregion Constructors

		#region Public methods
		public bool UpdateAxis() {
			// All four values restart at 0 so that the magnitude comparison below starts from
			// nothing on every update.
			RawValue = 0f;
			Value = 0f;
			LastValue = 0f;
			LastNonZeroValue = 0f;
			for (int i = 0; i < axes.Length; i++) {
				axes[i].UpdateAxis();

				// Ties keep the earlier value, so the first axis wins among equal magnitudes. For
				// example, readings of -0.8 and 0.5 give -0.8, keeping the sign.
				RawValue = MaxMagnitude(RawValue, axes[i].RawValue);
				Value = MaxMagnitude(Value, axes[i].Value);
				LastValue = MaxMagnitude(LastValue, axes[i].LastValue);
				LastNonZeroValue = MaxMagnitude(LastNonZeroValue, axes[i].LastNonZeroValue);
			}
			return (Value != 0f);
		}

		public void Reset() {
			RawValue = 0f;
			Value = 0f;
			LastValue = 0f;
			LastNonZeroValue = 0f;

			for (int i = 0; i < axes.Length; i++) {
				axes[i].Reset();
			}
		}

		public InputBinding ToBinding() {
			throw new NotSupportedException();
		}
		#endregion Public methods

		#region Private methods
		private float MaxMagnitude(float a, float b) {
			return (Mathf.Abs(b) > Mathf.Abs(a) ? b : a);
		}
		#endregion Private methods
	}
}
