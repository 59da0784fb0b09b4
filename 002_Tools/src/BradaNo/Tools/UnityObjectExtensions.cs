using UnityEngine;

namespace BradaNo.Tools
{
	/// <summary>
	/// Extensions for <see cref="UnityEngine.Object"/>
	/// </summary>
	public static class UnityObjectExtensions
	{
		/// <summary>
		/// Returns the name of the object, unless the object is null, in which case it returns the string "null".<br/>
		/// <c>NOTE:</c> This is useful primarily for null checks related to destroyed objects, as <c>destroyedObject == null</c>
		/// returns true for destroyed objects, but you can still access the object's name property.
		/// </summary>
		public static string NullSafeName(this Object obj)
		{
			if (obj == null)
				return "null";
			else
				return obj.name;
		}

		/// <summary>
		/// Checks whether the given object is a prefab. Always returns false in this build.
		/// </summary>
		public static bool IsPrefab(this Object obj) => false;

		/// <summary>
		/// Checks whether the given object is an instance of a prefab. Always returns false in this build.
		/// </summary>
		public static bool IsPrefabInstance(this Object obj) => false;

		/// <summary>
		/// HideFlags can be used to change how the object is shown in the inspector, whether it should be locked or not, 
		/// if it should be saved to a scene and so on. HideFlags can be combined using the bitwise OR operator ("|").
		/// </summary>
		public static bool HasHideFlag(this Object obj, HideFlags hideFlag) => (obj.hideFlags & hideFlag) == hideFlag;
	} //End class

} //End namespace
