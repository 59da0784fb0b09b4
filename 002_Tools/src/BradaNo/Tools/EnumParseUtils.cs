/*
 * Parses strings into enum values by member name through Enum.Parse. The TEnum : struct, TClass
 * constraint, with TClass fixed to Enum by a derived class, limits TEnum to enum types.
 */
using System;

namespace BradaNo.Tools {

[Obsolete( "This only exists to support EnumUtility. It is not meant for public use." )]
public abstract class EnumParseUtils< TClass > where TClass : class {

	protected EnumParseUtils() : base()
	{

	}

	public static TEnum Parse< TEnum >(string value) where TEnum : struct, TClass
	{
		return ( TEnum )Enum.Parse( typeof( TEnum ), value );
	}

	/// <summary>
	/// Any exception from Enum.Parse, for example on a null or unknown name, is caught. In that
	/// case result keeps its old value and false is returned.
	/// </summary>
	public static bool TryParse< TEnum >(string value, ref TEnum result) where TEnum : struct, TClass
	{
		try
		{
			result = ( TEnum )Enum.Parse( typeof( TEnum ), value );
			return true;
		}
		catch
		{
			return false;
		}
	}

}

}
