using UnityEngine;

namespace BradaNo.Tools
{
	/// <summary>
	/// Shows a field in the inspector under another label.
	/// </summary>
	public class RenameAttribute : PropertyAttribute
	{
		public readonly string label;

		public RenameAttribute(string label)
		{
			this.label = label;
		}
	}
}
