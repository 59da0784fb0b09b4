namespace BradaNo.Tools
{
	/// <summary>
	/// An object that can go back to its starting state, as pooled objects do when they are recycled.
	/// </summary>
	public interface IResetable
	{
		void Reset();
	}
}
