using System;

/// <summary>
/// Thrown when a step of the staged life cycle can't go on: a reference or piece of data it needs is missing.
/// </summary>
public class ActivationException : Exception
{
	public ActivationException(string message) : base(message)
	{
	}
}
