using System.ComponentModel;

namespace BradaNo.Tools.NGUI
{
	/// <summary>
	/// A UI language; its description is the language's name as the localization system calls it.
	/// </summary>
	public enum Language
	{
		[Description("English")]
		English
	}
}
