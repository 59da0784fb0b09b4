/*
 * An axis whose value is written from code instead of read from a device. RawValue and Value share
 * one storage. UpdateAxis only records the current value into LastValue, and into LastNonZeroValue
 * when it is non-zero, then reports whether it is non-zero.
 */
using System;
using UnityEngine;

namespace BradaNo.Tools.Input {
	public class AxisWritable : IAxis {

		#region Properties
		public float Value { get; set; }
		public float LastValue { get; set; }
		public float LastNonZeroValue { get; set; }
		public float Sensitivity { get; private set; }
		public float DeadZone { get; private set; }

		public float RawValue {
			get {
				return Value;
			}
			set {
				Value = value;
			}
		}

		public bool Invert {
			get {
				return false;
			}
			set {
				Debug.LogError("You shouldn't be trying to invert a " + typeof(AxisWritable));
			}
		}
		#endregion Properties

		#region Constructors
		public AxisWritable(float sensitivity = 1f) {
			Sensitivity = sensitivity;
		}
		#endregion Constructors

		#region Public methods
		public bool UpdateAxis() {
			if (Value != 0f) {
				LastNonZeroValue = Value;
			}
			LastValue = Value;
			return (Value != 0f);
		}

		public void Reset() {
			Value = 0f;
			LastValue = 0f;
			LastNonZeroValue = 0f;
		}

		/// <summary>
		/// This axis has no binding form, so asking for one throws.
		/// </summary>
		public InputBinding ToBinding() {
			throw new NotSupportedException();
		}
		#endregion Public methods
	}
}
