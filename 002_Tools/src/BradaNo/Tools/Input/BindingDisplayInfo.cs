/*
 * Holds what a prompt needs to draw one binding: a background sprite name, an optional overlay
 * sprite or text, and whether the binding is a double tap.
 */
namespace BradaNo.Tools.Input
{
	public struct BindingDisplayInfo
	{
		public BindingDisplayInfo(string backgroundSpriteName, string overlaySpriteName, string overlayText, bool isDoubleTap = false)
		{
			this.backgroundSpriteName = backgroundSpriteName;
			this.overlaySpriteName = overlaySpriteName;
			this.overlayText = overlayText;
			this.isDoubleTap = isDoubleTap;
		}

		public string backgroundSpriteName;

		public string overlaySpriteName;

		public string overlayText;

		public bool isDoubleTap;
	}
}
