/*
 * Wraps a button so it reports a press only on the second tap of a quick double tap. UpdateButton
 * updates the inner button and advances a four-state machine. A first press starts the timer, its
 * release waits for a second press, and a second press within doubleTapSpeed seconds of the first
 * sets Pressed and IsDown until the inner button is released. Waiting too long drops back to
 * Unpressed, or treats a late press as a new first tap.
 */
using UnityEngine;

namespace BradaNo.Tools.Input {
	public class ButtonDoubleTap : IButton {

		#region Nested types
		private enum State {
			Unpressed,
			FirstPress,
			FirstRelease,
			SecondPress
		}
		#endregion Nested types

		#region Constants
		public const float DefaultDoubleTapSpeed = 0.5f;
		#endregion Constants

		#region Fields
		private readonly float doubleTapSpeed;
		private readonly IButton button;

		private State state;
		private float timeOfFirstTap = 0f;
		float lastRealtime;

		private bool isBroken;
		#endregion Fields

		#region Properties
		public bool Pressed { get; private set; }
		public bool Released { get; private set; }
		public bool IsDown { get; private set; }
		#endregion Properties

		#region Constructors
		public ButtonDoubleTap(IButton button, float doubleTapSpeed = DefaultDoubleTapSpeed) {
			if (button == null) {
				button = new Unity.Button();
				Debug.LogWarning("Provided button is null. No input will be received.");
			}
			this.button = button;

			this.doubleTapSpeed = doubleTapSpeed;
		}
		#endregion Constructors

		#region Public methods
		public bool UpdateButton() {
			if (isBroken) {
				return false;
			}

			button.UpdateButton();

			// The window is measured from the time stored at the end of the previous call, so it
			// lags one update behind the current moment.
			bool timeoutCheck = (lastRealtime - timeOfFirstTap <= doubleTapSpeed);
			switch (state) {
				case State.Unpressed:
					Released = false;
					if (button.Pressed) {
						state = State.FirstPress;
						timeOfFirstTap = Time.realtimeSinceStartup;
					}
					break;
				case State.FirstPress:
					if (button.Released) {
						state = State.FirstRelease;
					}
					else if (!timeoutCheck) {
						state = State.Unpressed;
					}
					break;
				case State.FirstRelease:
					if (button.Pressed) {
						if (timeoutCheck) {
							state = State.SecondPress;
							Pressed = true;
							IsDown = true;
						}
						else {
							// A press after the window has closed is not discarded but starts a
							// new first tap with a new timer.
							state = State.FirstPress;
							timeOfFirstTap = Time.realtimeSinceStartup;
						}
					}
					else if (!timeoutCheck) {
						state = State.Unpressed;
					}
					break;
				case State.SecondPress:
					// Pressed is raised only for the single update in which the second press is
					// seen.
					Pressed = false;
					if (button.Released) {
						state = State.Unpressed;
						Released = true;
						IsDown = false;
					}
					break;
				default:
					// An unknown state resets the button first and then marks it broken. From then
					// on UpdateButton returns false at once and Reset does nothing.
					Reset();
					isBroken = true;
					PDLogger.LogErrorFormat("Unimplemented {0}: {1}", state.GetType(), state);
					break;
			}

			lastRealtime = Time.realtimeSinceStartup;
			return Pressed;
		}

		public void Reset() {
			if (isBroken) {
				return;
			}

			Pressed = false;
			Released = false;
			IsDown = false;
			timeOfFirstTap = 0f;
			state = State.Unpressed;
			button.Reset();
		}

		public InputBinding ToBinding() {
			InputBinding binding = button.ToBinding();
			// The doubleTap flag is what tells the binding apart from the inner button's binding.
			binding.doubleTap = true;
			return binding;
		}
		#endregion Public methods
	}
}
