using UnityEngine;
namespace BradaNo.Tools.Presentation
{
	/// <summary>
	/// Enables the float to be displayed as a roughly sorted sprite depth.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public class DepthAttribute : PropertyAttribute { }

	/// <summary>
	/// Hides a field from displaying when the object is displayed in the inspector.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public class HiddenFieldAttribute : PropertyAttribute { }

	/// <summary>
	/// Enables a help box which displays text above the changes fields within the inspector.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public class InfoBoxAttribute : PropertyAttribute
	{
		/// <summary>
		/// The text to display directly above the relevant fields in the inspector.
		/// </summary>
		public string infoText;

		/// <summary>
		/// Constructor
		/// </summary>
		public InfoBoxAttribute(string infoText)
			=> this.infoText = infoText;
	}

	/// <summary>
	/// Enables a dropdown to be displayed within the inspector, containing all available layers from the Tags and Layers project setting menu.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class LayerFieldAttribute : PropertyAttribute { }

	/// <summary>
	/// Allows a string field to be displayed with multi-line support in the inspector.<br/>
	/// <c>NOTE:</c> This is not the "C#" only attribute found in System.Diagnostics, this is a Unity specific attribute
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class MultilineAttribute : PropertyAttribute
	{
		public readonly int minLines;
		public readonly int? maxLines;

		/// <summary>
		/// Constructor
		/// </summary>
		public MultilineAttribute(int minLines = 3)
			: this(minLines, null) { }

		/// <summary>
		/// Constructor
		/// </summary>
		public MultilineAttribute(int minLines, int maxLines)
			: this(minLines, (int?)maxLines) { }

		private MultilineAttribute(int minLines, int? maxLines)
		{
			if (minLines < 1)
				minLines = 1;

			if (maxLines < minLines)
				maxLines = minLines;

			if (maxLines < 3)
				maxLines = 3;

			this.minLines = minLines;
			this.maxLines = maxLines;
		}
	}

	/// <summary>
	/// Adds a title heading above the targeted field in the inspector.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public class PDHeaderAttribute : PropertyAttribute
	{
		/// <summary>
		/// The text to display directly above the relevant fields in the inspector.
		/// </summary>
		public readonly string text;

		/// <summary>
		/// Constructor
		/// </summary>
		public PDHeaderAttribute(string text)
			=> this.text = text;
	}

	/// <summary>
	/// Adds a separating line between the targeted field and the preceding fields in the inspector.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public class SeparatorAttribute : PropertyAttribute { }

} //End namespace
