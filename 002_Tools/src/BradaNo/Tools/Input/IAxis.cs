namespace BradaNo.Tools.Input
{
	/// <summary>
	/// An analog input action, with its dead zone, sensitivity and inversion applied.
	/// </summary>
	public interface IAxis
	{
		float Value { get; set; }
		float RawValue { get; }
		float LastValue { get; }
		float LastNonZeroValue { get; }
		float DeadZone { get; }
		float Sensitivity { get; }
		bool Invert { get; set; }

		/// <summary>Reads the axis' source; returns whether its value is not zero.</summary>
		bool UpdateAxis();
		void Reset();
		InputBinding ToBinding();
	}
}
