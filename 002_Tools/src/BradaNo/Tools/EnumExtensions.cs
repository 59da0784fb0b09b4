/*
 * Reads attributes from the field behind an enum value to get its display strings. Both methods
 * find that field through the value's name. They fall back to ToString when the value has no
 * single named member (such as a combined flags value), when the field is missing, or when the
 * attribute is absent.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace BradaNo.Tools {

public static class EnumExtensions {

	/**
	 * Returns every name of the enum entry.
	 * This is an array of the AlternateNamesAttribute names with the enum's name to string last.
	 */
	public static string[] GetNames(this Enum value)
	{
		Type type = value.GetType();
		string name = Enum.GetName( type, value );

		if( name != null )
		{
			FieldInfo fi = type.GetField( name );
			if( fi != null )
			{
				AlternateNamesAttribute attrs = Attribute.GetCustomAttribute( fi, typeof( AlternateNamesAttribute ) ) as AlternateNamesAttribute;
				if( attrs != null )
				{
					// Alternate names come first and the enum's own name last. For
					// [AlternateNames("A", "B")] on Foo, the result is { "B", "A", "Foo" }.
					return attrs.names.Concat( new string[] { value.ToString() } ).ToArray();
				}
			}
		}

		return new string[] { value.ToString() };
	}

	public static string GetDescription(this Enum value)
	{
		Type type = value.GetType();
		string name = Enum.GetName( type, value );

		if( name != null )
		{
			FieldInfo fi = type.GetField( name );
			if( fi != null )
			{
				DescriptionAttribute attrs = Attribute.GetCustomAttribute( fi, typeof( DescriptionAttribute ) ) as DescriptionAttribute;
				if( attrs != null )
				{
					return attrs.Description;
				}
			}
		}

		return value.ToString();
	}

}

}
