/*
 * Assertion checks that return whether they passed, so callers can assert and branch in one step.
 * On failure, each check builds a message that includes the context object and passes it to
 * MakeSomeNoise. MakeSomeNoise logs it as an error and pauses the editor. DebuggerStepThrough
 * keeps the debugger from stepping into these helpers.
 */
using System;
using System.Diagnostics;
using Object = UnityEngine.Object;

namespace BradaNo.Tools {

public static class PDAssert {

	[DebuggerStepThrough]
	public static bool IsTrue(bool condition, string message, Object context = null)
	{
		if( !condition )
		{
			message = string.Format( "Assertion Failed!\n{0}; Context: {1}",
			                         message,
			                         context );
			MakeSomeNoise( message, context );
			return false;
		}
		else
		{
			return true;
		}
	}

	[DebuggerStepThrough]
	public static bool IsFalse(bool condition, string message, Object context = null)
	{
		if( condition )
		{
			message = string.Format( "Assertion Failed!\n{0}; Context: {1}",
				message,
				context );
			MakeSomeNoise( message, context );
			return false;
		}
		else
		{
			return true;
		}
	}

	[DebuggerStepThrough]
	public static bool IsNotNull<T>(T obj, string message, Object context = null) where T : class
	{
		if( obj == null )
		{
			message = string.Format( "Assertion Failed!\n{0}; Context: {1}",
				message,
				context );
			MakeSomeNoise( message, context );
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Compared as UnityEngine.Object, == uses Unity's equality, which also treats a destroyed
	/// object as null.
	/// </summary>
	[DebuggerStepThrough]
	public static bool IsNotNull(Object obj, string message, Object context = null)
	{
		if( obj == null )
		{
			message = string.Format( "Assertion Failed!\n{0}; Context: {1}",
				message,
				context );
			MakeSomeNoise( message, context );
			return false;
		}
		else
		{
			return true;
		}
	}

	[DebuggerStepThrough]
	public static void InvalidCodePath(string message, Object context = null)
	{
		message = string.Format( "Invalid Code Path!\n{0}; Context: {1}",
			message,
			context );
		MakeSomeNoise( message, context );
	}

	/// <summary>
	/// The enum value is formatted into the message, for a switch that reached a default case it
	/// should not reach.
	/// </summary>
	[DebuggerStepThrough]
	public static void InvalidDefaultCase(Enum enumValue, Object context = null)
	{
		string message = string.Format( "Invalid Switch Case!\n{0}; Context: {1}",
			enumValue,
			context );
		MakeSomeNoise( message, context );
	}

	[DebuggerStepThrough]
	private static void MakeSomeNoise(string message, Object context)
	{
		// Passing context to LogError lets the console entry select that object. Debug.Break then
		// pauses play mode in the editor.
		UnityEngine.Debug.LogError( message, context );
		UnityEngine.Debug.LogError( "PAUSING GAME BECAUSE AN ASSERTION FAILED" );
		UnityEngine.Debug.Break();
	}

}

}
