using System;
using System.Linq;

namespace BradaNo.Tools {

/**
 * The string passed as the first parameter is placed last in the names. If this attribute is not specified, the member's name is used.
 */
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class AlternateNamesAttribute : Attribute {

	public string[] names;

	public AlternateNamesAttribute(string name, params string[] names) : base()
	{
		this.names = names.Concat( new string[] { name } ).ToArray();
	}

}

}
