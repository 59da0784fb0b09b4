/*
 * Helpers for reusing a GUIContent. IsEmpty is true only when text, tooltip and image are all
 * unset. Both Reset overloads overwrite all three fields in place and return the same instance, so
 * calls can be chained.
 */
using UnityEngine;

namespace BradaNo.Tools.Editor.Presentation {
	public static class GUIContentExtensions {
		
		public static bool IsEmpty(this GUIContent content)
		{
			return string.IsNullOrEmpty( content.text ) && string.IsNullOrEmpty( content.tooltip ) && content.image == null;
		}
		
		public static GUIContent Reset(this GUIContent content, string text = "", string tooltip = "", Texture image = null)
		{
			content.text = text;
			content.tooltip = tooltip;
			content.image = image;
			return content;
		}

		public static GUIContent Reset(this GUIContent content, GUIContent other)
		{
			content.text = other.text;
			content.tooltip = other.tooltip;
			content.image = other.image;
			return content;
		}
		
	}
}
