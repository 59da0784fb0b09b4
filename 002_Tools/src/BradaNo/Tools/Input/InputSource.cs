namespace BradaNo.Tools.Input
{
	/// <summary>
	/// The device that drives a player or the GUI.
	/// </summary>
	public enum InputSource
	{
		Writeable,
		MouseAndKeyboard,
		Joystick1,
		Joystick2,
		Joystick3,
		Joystick4,
		AllJoysticks
	}
}
