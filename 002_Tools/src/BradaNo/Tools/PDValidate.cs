/*
 * Validation checks that return whether the condition held. On failure they call Failed with the
 * message and context. IsFalse negates its condition and reuses IsTrue. Unlike PDAssert, a context
 * argument is required.
 */
using System.Diagnostics;
using UnityEngine;

namespace BradaNo.Tools {

public static class PDValidate {

	[DebuggerStepThrough]
	public static bool IsTrue(bool condition, string message, Object context)
	{
		if( !condition )
		{
			Failed( message, context );

			return false;
		}
		else
		{
			return true;
		}
	}

	[DebuggerStepThrough]
	public static bool IsFalse(bool condition, string message, Object context)
	{
		return IsTrue( !condition, message, context );
	}

	[DebuggerStepThrough]
	public static bool IsNotNull<T>(T obj, string message, Object context) where T : class
	{
		if( obj == null )
		{
			Failed( message, context );

			return false;
		}
		else
		{
			return true;
		}
	}

	[DebuggerStepThrough]
	private static void Failed(string message, Object context)
	{

	}

}

}
