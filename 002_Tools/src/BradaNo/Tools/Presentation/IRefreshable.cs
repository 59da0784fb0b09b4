namespace BradaNo.Tools.Presentation
{
	/// <summary>
	/// Something shown that can bring its display up to date.
	/// </summary>
	public interface IRefreshable
	{
		void Refresh();
	}
}
