using System.Collections.Generic;
using UnityEngine;

namespace BradaNo.Tools.NGUI
{
	/// <summary>
	/// A container for text fields loaded at start. Also acts as a lookup for text styles by name;
	/// </summary>
	public class TextStylesContainer : ScriptableObject
	{
		/// <summary>
		/// The list of TextStyles contained in this container.
		/// </summary>
		public List<TextStyle> styles = new List<TextStyle>();


		/// <summary>
		/// Finds a styles by name. Null if not found.
		/// </summary>
		/// <returns>The style.</returns>
		/// <param name="styleName">Style name. Must match non-blank text in the GUITextState Unique eq text box or it will not be found</param>
		public TextStyle FindStyle(string styleName)
		{
			for (int i = 0; i < styles.Count; ++i)
			{
				if (styles[i].name == styleName)
				{
					return styles[i];
				}

			}
			return null;
		}

	}
}
