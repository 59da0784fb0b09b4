namespace BradaNo.Tools.Presentation
{
	/// <summary>
	/// Something shown that knows when what it shows has changed.
	/// </summary>
	public interface IDisplayable
	{
		bool IsDirty { get; }
		void SetDirty();
	}
}
