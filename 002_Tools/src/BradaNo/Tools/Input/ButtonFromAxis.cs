using System;
using UnityEngine;

namespace BradaNo.Tools.Input {
	public class ButtonFromAxis : IButton {

		#region Constants
		public const float DefaultResetThreshold = 0.1f;
		#endregion Constants

		#region Fields
		private readonly IAxis axis;
		private readonly float resetThreshold;

		/* Highest value since press */
		private float highestValueDuringPress = 0f;
		private float lowestValueSincePress = 0f;
		#endregion Fields

		#region Properties
		public bool Pressed { get; private set; }
		public bool Released { get; private set; }
		public bool IsDown { get; private set; }
		#endregion Properties

		#region Constructors
		public ButtonFromAxis(IAxis axis, float resetThreshold = DefaultResetThreshold) {
			if (axis == null) {
				axis = new Unity.Axis();
				Debug.LogWarning("Provided axis is null. No input will be received.");
			}
			this.axis = axis;
			this.resetThreshold = resetThreshold;
		}
		#endregion Constructors

		#region Public methods
		public bool UpdateButton() {
			axis.UpdateAxis();

			Pressed = false;
			Released = false;

			float value = axis.Value;
			if (value >= 0f) {
				if (IsDown == false) {
					/* Get reset point (after raw value dips down a bit when button is released) */
					lowestValueSincePress = Mathf.Min(value, lowestValueSincePress);

					/* Press button when normal-press threshold is reached */
					if (value >= (lowestValueSincePress + resetThreshold) || value > highestValueDuringPress) {
						Pressed = true;
						IsDown = true;
						highestValueDuringPress = value;
					}
				}
				else {
					/* Continually get highest raw value since press began */
					highestValueDuringPress = Mathf.Max(value, highestValueDuringPress);

					/*	Set button as released if:
					 *		Value is 0, 
					 *	OR	Value has dipped below reset threshold (Tiered to min value since press, and all-time-high value)
					 *	Then reset lowest-point around button-up signal to establish new lowest-point
					 */
					if (value == 0f || value < highestValueDuringPress - resetThreshold) {
						Released = true;
						IsDown = false;
						lowestValueSincePress = value;
					}
				}

				/* Always reset highest value since just before raw value goes to 0 */
				if (value == 0f) {
					highestValueDuringPress = 0f;
				}
			}
			
			return Pressed;
		}

		public void Reset() {
			Pressed = false;
			Released = false;
			IsDown = false;

			axis.Reset();
		}

		public static IButton FromBinding(InputBinding binding, Func<InputBinding, IAxis> createAxisWithBinding) {
			var axis = createAxisWithBinding(binding);
			if (axis == null) {
				return null;
			}

			return new ButtonFromAxis(axis, DefaultResetThreshold);
		}

		public InputBinding ToBinding() {
			InputBinding binding = axis.ToBinding();
			return binding;
		}
		#endregion Public methods
	}
}
