using UnityEngine;

namespace BradaNo.Tools {
public static class GameObjectExtensions {

	/**
	 * Creates an empty game object and adds it as a child of this game object. Assigns a name and other default values (optional).
	 */
	public static GameObject AddNewChild(this GameObject gObj, string name, Vector3? localPosition = null, Quaternion? localRotation = null, Vector3? localScale = null)
	{
		return gObj.transform.AddNewChild( name, localPosition, localRotation, localScale ).gameObject;
	}

	/**
	 * Sets this transform as the parent of `child`.
	 */
	public static void AddChild(this GameObject gObj, GameObject child, Vector3? localPosition = null, Quaternion? localRotation = null, Vector3? localScale = null)
	{
		gObj.transform.AddChild( child.transform, localPosition, localRotation, localScale );
	}

	/**
	 * Sets this transform as the parent of `child`, and optionally resets the transform values to their defaults.
	 */
	public static void AddChild(this GameObject gObj, GameObject child, bool resetTransformValues)
	{
		gObj.transform.AddChild( child.transform, resetTransformValues );
	}

	/**
	 * Returns the first of the existing component. Or if none exist, returns a new one.
	 */
	public static T GetOrAddComponent<T>(this GameObject gObj) where T : Component
	{
		bool wasAdded;
		
		return gObj.GetOrAddComponent< T >( out wasAdded );
	}

	/**
	 * Returns the first of the existing component. Or if none exist, returns a new one.
	 * @param addedComponent: Set to true if this function had to add the component, otherwise set to false.
	 */
	public static T GetOrAddComponent<T>(this GameObject gObj, out bool addedComponent) where T : Component
	{
		T existingComponent = gObj.GetComponent< T >();

		if( existingComponent == null )
		{
			addedComponent = true;

			existingComponent = gObj.AddComponent< T >();
		}
		else
		{
			addedComponent = false;
		}

		return existingComponent;
	}

	/**
	 * Same as GetComponentInParent except allows you to decide to ignore inactive components.
	 */
	public static T GetComponentInParent<T>(this GameObject gObj, bool includeInactive) where T : Component
	{
		for( Transform trans = gObj.transform; trans != null; trans = trans.parent )
		{
			T component = trans.GetComponent< T >();
			if( component != null && ( trans.gameObject.activeInHierarchy || includeInactive ) )
			{
				return component;
			}
		}
		
		return null;
	}

	/**
	 * Sets the layer of this game object and all of its children's layers. 
	 */
	public static void SetLayerRecursive(this GameObject gObj, int layer)
	{
		gObj.layer = layer;

		for( int i = 0; i < gObj.transform.childCount; i++ )
		{
			gObj.transform.GetChild( i ).gameObject.SetLayerRecursive( layer );
		}
	}

}
}
