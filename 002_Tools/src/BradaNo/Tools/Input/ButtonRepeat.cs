/*
 * Wraps a button so that holding it produces repeated presses. While the inner button is down,
 * UpdateButton raises Pressed and Released together each time repeatDelay has passed since
 * timeOfLastPress. The first repeat of a hold is pushed back by repeatStartDelay. Releasing sets
 * timeOfLastPress negative, so the next hold fires at once.
 */
using UnityEngine;

namespace BradaNo.Tools.Input {
	public class ButtonRepeat : IButton {

		#region Constants
		public const float DefaultRepeatStartDelay = 0.25f;
		public const float DefaultRepeatRate = 40f;
		#endregion Constants

		#region Fields
		public readonly IButton button;
		private readonly float repeatStartDelay;
		private readonly float repeatDelay;

		private float timeOfLastPress;
		#endregion Fields

		#region Properties
		public bool Pressed { get; private set; }
		public bool Released { get; private set; }
		public bool IsDown { get; private set; }
		#endregion Properties

		#region Constructors
		public ButtonRepeat (IButton button, float repeatStartDelay = DefaultRepeatStartDelay, float repeatRate = DefaultRepeatRate) {
			if (button == null) {
				button = new Unity.Button();
				Debug.LogWarning("Provided axis is null. No input will be received.");
			}
			this.button = button;


			// Example: the default rate of 40 per second gives a delay of 0.025 seconds between
			// repeats.
			repeatDelay = 1f / repeatRate;
			// Need to minus an extra time-step - buttons won't receive their presses until the next input check
			this.repeatStartDelay = Mathf.Min(repeatStartDelay, repeatStartDelay - repeatDelay);
		}
		#endregion Constructors

		#region Public methods
		public bool UpdateButton() {
			button.UpdateButton();

			Pressed = button.Pressed;
			Released = button.Released;
			IsDown = button.IsDown;

			if (button.IsDown) {
				if (Time.unscaledTime >= timeOfLastPress + repeatDelay) {
					Pressed = true;
					Released = true;
					// A negative timeOfLastPress marks the first press of a hold. Setting it ahead
					// by repeatStartDelay pushes the next repeat back. With the defaults, the
					// start delay is min(0.25, 0.225) = 0.225, so the second press comes 0.225 +
					// 0.025 = 0.25 s after the first.
					if (timeOfLastPress < 0f) {
						timeOfLastPress = Time.unscaledTime + repeatStartDelay;
					}
					else {
						timeOfLastPress = Time.unscaledTime;
					}
				}
			}
			else {
				// Setting it to -repeatDelay means that on the next hold Time.unscaledTime is at
				// least 0, so the first check passes immediately.
				timeOfLastPress = -repeatDelay;
			}

			return Pressed;
		}

		public void Reset() {
			button.Reset();
			Pressed = false;
			Released = false;
			IsDown = false;
			timeOfLastPress = -repeatDelay;
		}

		public InputBinding ToBinding() {
			InputBinding binding = button.ToBinding();
			return binding;
		}
		#endregion Public methods
	}
}
