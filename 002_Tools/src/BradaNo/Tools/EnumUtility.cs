using System;

namespace BradaNo.Tools {

/**
 * Allows parsing the enum values by the name of the member in the enum.
 */
public class EnumUtility : EnumParseUtils< Enum > {

	public EnumUtility() : base()
	{

	}

}

}
