using UnityEngine;

namespace BradaNo.Tools {
public static class ComponentExtensions {
	
	/**
	 * Returns the first of the existing component. Or if none exist, returns a new one.
	 */
	public static T GetOrAddComponent<T>(this Component existingComponent) where T : Component
	{
		return existingComponent.gameObject.GetOrAddComponent< T >();
	}

	/**
	 * Returns the first of the existing component. Or if none exist, returns a new one.
	 * @param addedComponent: Set to true if this function had to add the component, otherwise set to false.
	 */
	public static T GetOrAddComponent<T>(this Component existingComponent, out bool addedComponent) where T : Component
	{
		return existingComponent.gameObject.GetOrAddComponent< T >( out addedComponent );
	}

	/**
	 * Same as GetComponentInParent except allows you to decide to ignore inactive components.
	 */ 
	public static T GetComponentInParent<T>(this Component component, bool includeInactive) where T : Component
	{
		return component.gameObject.GetComponentInParent< T >( includeInactive );
	}

}

}
