namespace BradaNo.Tools {

public static class ObjectExtensions {

	/**
	 * Null safe way to call ToString() on an object.
	 * Returns string `null` if the object was null, otherwise, object.ToString().
	 */
	public static string NullSafeToString(this object @object)
	{
		return @object == null ? "null" : @object.ToString();
	}

}

}
