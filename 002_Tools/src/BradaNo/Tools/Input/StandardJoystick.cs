namespace BradaNo.Tools.Input
{
	/// <summary>
	/// The keys and axes of a gamepad, named the same on every platform; InputUtility maps them to the platform's names.
	/// </summary>
	public enum StandardJoystick
	{
		A,
		B,
		X,
		Y,
		Back,
		Start,
		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight,
		LeftAnalogX,
		LeftAnalogY,
		LeftAnalogClick,
		RightAnalogX,
		RightAnalogY,
		RightAnalogClick,
		LeftShoulder,
		RightShoulder,
		LeftTrigger,
		RightTrigger
	}
}
