/*
 * Wraps a callback as a displayable that is never dirty and ignores SetDirty and Refresh. OnGUI
 * runs the callback when it is not null.
 */
using System;
using UnityEngine;

namespace BradaNo.Tools.Presentation {
	public class SimpleDisplayable : IDisplayable, IRefreshable {

		private readonly Action onGUI;

		public SimpleDisplayable(Action onGUI) {
			this.onGUI = onGUI;
		}

		bool IDisplayable.IsDirty {
			get {
				return false;
			}
		}

		void IDisplayable.SetDirty() {
		}

		void IRefreshable.Refresh() {
		}

		public void OnGUI() {
			if (onGUI != null) {
				onGUI();
			}
		}
	}
}
