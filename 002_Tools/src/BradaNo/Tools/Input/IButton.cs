namespace BradaNo.Tools.Input
{
	/// <summary>
	/// A digital input action: pressed this update, released this update, or held.
	/// </summary>
	public interface IButton
	{
		bool Pressed { get; }
		bool Released { get; }
		bool IsDown { get; }

		/// <summary>Reads the button's source; returns whether it was pressed this update.</summary>
		bool UpdateButton();
		void Reset();
		InputBinding ToBinding();
	}
}
