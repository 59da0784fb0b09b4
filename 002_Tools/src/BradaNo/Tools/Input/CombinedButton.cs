/*
 * Merges several buttons into one that is pressed, released or down whenever any of its buttons
 * is. Null or empty input becomes one new Unity.Button, and nested CombinedButton instances are
 * spread into their sub-buttons. UpdateButton updates every button in array order and ORs their
 * flags together.
 */
using System;
using UnityEngine;

namespace BradaNo.Tools.Input {
	public class CombinedButton : IButton {
		#region Fields
		private readonly IButton[] buttons;
		#endregion Fields

		#region Properties
		public bool Pressed { get; private set; }
		public bool Released { get; private set; }
		public bool IsDown { get; private set; }
		#endregion Properties

		#region Constructors
		public CombinedButton(params IButton[] buttons) {
			if (buttons == null) {
				buttons = new Unity.Button[] { new Unity.Button() };
				Debug.LogWarning("Buttons array is null. No input will be received.");
			}
			else if (buttons.Length == 0) {
				buttons = new Unity.Button[] { new Unity.Button() };
				Debug.LogWarning("Buttons array is empty. No input will be received.");
			}
			else if (buttons.Length == 1 && !(buttons[0] is CombinedButton)) {
				Debug.LogWarning("Buttons only contains a single button. This is pointless.");
			}
			
			/* Flatten array if it contains any CombinedButtons */
			int numFlattenedButtons = 0;
			for (int i = 0; i < buttons.Length; i++) {
				var combinedButton = buttons[i] as CombinedButton;
				if (combinedButton != null) {
					numFlattenedButtons += combinedButton.buttons.Length;
				}
				else {
					numFlattenedButtons++;
				}
			}

			// The copy happens only when the counts differ. A nested CombinedButton holding one
			// button leaves the count unchanged and stays nested.
			if (numFlattenedButtons != buttons.Length) {
				int toIndex = 0;
				var flattenedList = new IButton[numFlattenedButtons];
				for (int buttonIndex = 0; buttonIndex < buttons.Length; buttonIndex++) {
					var combinedButton = buttons[buttonIndex] as CombinedButton;
					if (combinedButton != null) {
						for (int subButtonIndex = 0; subButtonIndex < combinedButton.buttons.Length; subButtonIndex++) {
							flattenedList[toIndex++] = combinedButton.buttons[subButtonIndex];
						}
					}
					else {
						flattenedList[toIndex++] = buttons[buttonIndex];
					}
				}
				buttons = flattenedList;
			}
			this.buttons = buttons;
		}
		#endregion Constructors

		#region Public methods
		public bool UpdateButton() {
			Pressed = false;
			Released = false;
			IsDown = false;
			for (int i = 0; i < buttons.Length; i++) {
				// Every button is updated even after an earlier one has set Pressed, so none
				// misses its per-frame update.
				buttons[i].UpdateButton();
				Pressed |= buttons[i].Pressed;
				Released |= buttons[i].Released;
				IsDown |= buttons[i].IsDown;
			}
			return Pressed;
		}

		public void Reset() {
			Pressed = false;
			Released = false;
			IsDown = false;

			for (int i = 0; i < buttons.Length; i++) {
				buttons[i].Reset();
			}
		}

		public InputBinding ToBinding() {
			throw new NotSupportedException();
		}
		#endregion Public methods
	}
}
