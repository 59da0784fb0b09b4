/*
 * A button driven from code. Press, Release and PressAndRelease queue a state, and the next
 * UpdateButton publishes it. Publishing clears the one-shot pressed and released flags but keeps
 * isDown.
 */
using System;

namespace BradaNo.Tools.Input {
	public class ButtonWritable : IButton {

		#region Nested Types
		private struct State {
			public bool pressed;
			public bool released;
			public bool isDown;

			public void Reset() {
				pressed = false;
				released = false;
				isDown = false;
			}
		}
		#endregion Nested Types

		#region Properties
		public bool Pressed { get; private set; }
		public bool Released { get; private set; }
		public bool IsDown { get; private set; }
		#endregion Properties

		#region Fields
		private State queuedState;
		#endregion Fields

		#region Public methods
		public bool UpdateButton() {
			/* Make sure Release is still fired on the first frame after a PressAndRelease */
			Released = (Pressed && !IsDown) || queuedState.released;

			Pressed = queuedState.pressed;
			IsDown = queuedState.isDown;

			// isDown survives the clear, so a pressed button stays down on every later update
			// until Release is queued.
			bool isDown = queuedState.isDown;
			queuedState.Reset();
			queuedState.isDown = isDown;
			return Pressed;
		}

		public void Reset() {
			Pressed = false;
			Released = false;
			IsDown = false;
			queuedState.Reset();
		}

		public void Press() {
			queuedState.pressed = true;
			queuedState.isDown = true;
		}

		public void Release() {
			queuedState.released = true;
			queuedState.isDown = false;
		}

		/// <summary>
		/// PressAndRelease yields Pressed and Released on the next update. The update after that
		/// reports Released again, because Pressed was true while IsDown was false.
		/// </summary>
		public void PressAndRelease() {
			queuedState.pressed = true;
			queuedState.released = true;
			queuedState.isDown = false;
		}

		public InputBinding ToBinding() {
			throw new NotSupportedException();
		}
		#endregion Public methods
	}
}
