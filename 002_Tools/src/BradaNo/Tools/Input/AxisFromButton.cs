/*
 * Turns a positive and a negative button into an axis from -1 to 1, with optional time-based
 * ramping. Each UpdateAxis call updates both buttons and moves the previous Value into LastValue.
 * It takes the difference of the two buttons' down states. When smoothingTime is not zero, it
 * scales that difference by how long the press has lasted relative to smoothingTime, shaped by
 * smoothingExponent. FromBinding builds such an axis from a binding whose negativeInput names the
 * second button, and ToBinding rebuilds that form.
 */
using System;
using UnityEngine;

namespace BradaNo.Tools.Input {
	public class AxisFromButton : IAxis {

		#region Constants
		public const float DefaultSmoothingTime = 0.35f;
		#endregion Constants

		#region Fields
		private readonly IButton buttonPositive;
		private readonly IButton buttonNegative;
		private readonly float smoothingTime;
		private readonly bool noSmoothingOnRelease;
		private readonly float smoothingExponent;
		private readonly bool snap;

		/// <summary>
		/// These two fields carry the ramp between calls; durationOfPress is clamped to the range 0
		/// to smoothingTime on every smoothed update.
		/// </summary>
		private float lastSmoothingUpdateMoment;
		private float durationOfPress;
		#endregion Fields

		#region Properties
		public float RawValue { get; private set; }
		public float Value { get; set; }
		public float LastValue { get; private set; }
		public float LastNonZeroValue { get; private set; }
		public float Sensitivity { get; private set; }
		public float DeadZone { get; private set; }
		public bool Invert {
			get {
				return false;
			}
			set {
				Debug.LogWarning("Invert.Set is unsupported on AxisFromButton. Morgan should remove this from the interface altogether.");
			}
		}
		#endregion Properties

		#region Constructors
		public AxisFromButton(IButton buttonPositive, IButton buttonNegative, float? sensitivity = null, float? smoothingTime = null, float? smoothingExponent = null, bool? snap = null, bool? ifSmoothingNoSmoothingOnRelease = null) {
			if (buttonPositive == null) {
				buttonPositive = new Unity.Button();
				Debug.LogWarning("ButtonPositive is null. No input will be received.");
			}
			this.buttonPositive = buttonPositive;
			if (buttonNegative == null) {
				buttonNegative = new Unity.Button();
				Debug.LogWarning("ButtonNegative is null. No input will be received.");
			}
			this.buttonNegative = buttonNegative;

			// Options left out fall back to sensitivity 1, DefaultSmoothingTime, exponent 1, snap
			// on and smoothing kept on release.
			Sensitivity = sensitivity.HasValue ? sensitivity.Value : 1f;

			if (smoothingTime.HasValue && smoothingTime < 0f) {
				Debug.LogError("You cannot specifiy a negative smoothing value (" + smoothingTime + "). Defaulting to 0.");
				smoothingTime = 0f;
			}
			this.smoothingTime = smoothingTime.HasValue ? smoothingTime.Value : DefaultSmoothingTime;

			if (smoothingExponent.HasValue && smoothingExponent <= 0f) {
				Debug.LogError("You cannot specify a smoothing exponent <= 0 (" + smoothingExponent + "). Defaulting to 2.");
				smoothingExponent = 1f;
			}
			this.smoothingExponent = smoothingExponent.HasValue ? smoothingExponent.Value : 1f;

			this.snap = (snap.HasValue ? snap.Value : true);
			this.noSmoothingOnRelease = ifSmoothingNoSmoothingOnRelease.HasValue ? ifSmoothingNoSmoothingOnRelease.Value : false;
		}
		#endregion Constructors

		#region Public methods
		public bool UpdateAxis() {
			buttonPositive.UpdateButton();
			buttonNegative.UpdateButton();

			LastValue = Value;
			if (Value != 0f) {
				LastNonZeroValue = Value;
			}

			/* Get unsmoothed value */
			float rawValue = (buttonPositive.IsDown ? 1 : 0) - (buttonNegative.IsDown ? 1 : 0);

			/* Value smoothing */
			if (smoothingTime != 0f) {
				// Time.realtimeSinceStartup ignores the time scale, so the ramp still advances
				// when the game is paused. On the first call lastSmoothingUpdateMoment is 0, but
				// the clamp below caps the resulting large step.
				float now = Time.realtimeSinceStartup;
				float deltaTime = (now - lastSmoothingUpdateMoment);
				lastSmoothingUpdateMoment = now;

				// With noSmoothingOnRelease set, releasing both buttons skips the ramp, so
				// rawValue stays 0 and the value drops at once.
				if (!noSmoothingOnRelease || Mathf.Abs(rawValue) >= 1f) {
					/* If player changes direction, start ramping the force over again */
					if ((buttonPositive.Pressed && (Value == 0f || (snap && Value < 0f))) ||
							(buttonNegative.Pressed && (Value == 0f || (snap && Value > 0f)))) {
						// A fresh press from rest restarts the ramp. With snap on, a press against
						// the current sign does too, so reversing direction starts again from zero
						// instead of easing through it.
						durationOfPress = 0f;
					}

					// With no button held, the axis keeps the sign of its last value and counts
					// the duration down, so it eases back to zero instead of stopping dead.
					if (rawValue == 0f) {
						rawValue = Math.Sign(Value);
						durationOfPress -= deltaTime;
					}
					else {
						durationOfPress += deltaTime;
					}
					durationOfPress = Mathf.Clamp(durationOfPress, 0f, smoothingTime);

					// Example with smoothingTime 0.35 and exponent 2, after holding for 0.175 s:
					// the ratio is 0.5, and 0.5 squared gives 0.25, with the sign put back
					// afterwards.
					rawValue *= durationOfPress / smoothingTime;
					rawValue = Mathf.Sign(rawValue) * Mathf.Pow(Mathf.Abs(rawValue), smoothingExponent);
				}
			}

			RawValue = rawValue;
			if (Invert) {
				RawValue = -RawValue;
			}
			Value = Sensitivity * RawValue;

			return (Value != 0f);
		}

		public void Reset() {
			RawValue = 0f;
			Value = 0f;
			LastValue = 0f;
			LastNonZeroValue = 0f;

			buttonPositive.Reset();
			buttonNegative.Reset();
		}
		#endregion Public methods

		/// <summary>
		/// Returns null when the positive button can't be built. It also returns null when the
		/// negative one can't be built although the binding names a negative input. With no
		/// negative input, a null negative button is passed on and the constructor swaps it for a
		/// new Unity.Button.
		/// </summary>
		public static IAxis FromBinding(InputBinding binding, Func<InputBinding, IButton> createButtonWithBinding) {
			var positionButtonBinding = binding;

			var buttonPositive = createButtonWithBinding(positionButtonBinding);
			if (buttonPositive == null) {
				return null;
			}

			//	If there is no negative input, then the axis will act as a 0-1 ramp for up button but will 
			//	be instantly -1 when down is pressed. Looks a bit worse when you're using axes to control
			//	slower/rounder things - so if there's no negative input.
			var negativeButtonBinding = new InputBinding(binding.action, binding.negativeInput,
				null, false, false, false);

			var buttonNegative = createButtonWithBinding(negativeButtonBinding);
			if (buttonNegative == null && !string.IsNullOrEmpty(negativeButtonBinding.input)) {
				return null;
			}

			return new AxisFromButton(buttonPositive, buttonNegative);
		}

		public InputBinding ToBinding() {
			var positiveBinding = buttonPositive.ToBinding();
			var negativeBinding = buttonNegative.ToBinding();

			// The negative button's input and invert flag are stored in the negative slots of the
			// positive binding, which is the form FromBinding reads back.
			InputBinding binding = positiveBinding;
			binding.negativeInput = negativeBinding.input;
			binding.negativeInvert = negativeBinding.invert;

			return binding;
		}
	}
}
