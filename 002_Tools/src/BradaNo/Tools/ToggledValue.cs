using UnityEngine;

namespace BradaNo.Tools
{
	/// <summary>
	/// Base class for all <see cref="ToggledValue{T}"/> types. Used primarily to simplify the process of searching for generic types.
	/// </summary>
	public abstract class ToggledValue { }

	/// <summary>
	/// Allows for the data drawer to be used across all custom drawers
	/// </summary>
	public abstract class ToggledValue<T> : ToggledValue
	{
		public bool enabled;
		public T value;

		public ToggledValue(bool enabled = false)
			: this(default(T), enabled) { }

		public ToggledValue(T value, bool enabled = false)
		{
			this.value = value;
			this.enabled = enabled;
		}
	}

	/// <summary>
	/// An <see langword="int"/> field which can be quickly enabled/disabled via a checkbox field
	/// </summary>
	[System.Serializable]
	public class ToggledInt : ToggledValue<int> { public ToggledInt(int value = 0, bool enabled = false) : base(value, enabled) { } }

	/// <summary>
	/// A <see langword="float"/> field which can be quickly enabled/disabled via a checkbox field
	/// </summary>
	[System.Serializable]
	public class ToggledFloat : ToggledValue<float> { public ToggledFloat(float value = 0, bool enabled = false) : base(value, enabled) { } }

	/// <summary>
	/// A <see cref="FloatRange"/> field which can be quickly enabled/disabled via a checkbox field
	/// </summary>
	[System.Serializable]
	public class ToggledFloatRange : ToggledValue<FloatRange>
	{
		public float lowerBound;
		public float upperBound;

		public ToggledFloatRange(FloatRange value, float lowerBound, float upperBound, bool enabled = false) : base(value, enabled)
		{
			this.lowerBound = lowerBound;
			this.upperBound = upperBound;
		}
	}

	/// <summary>
	/// Contains a min and a max <see langword="float"/> field
	/// </summary>
	[System.Serializable]
	public struct FloatRange
	{
		public float min;
		public float max;

		public FloatRange(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	/// <summary>
	/// Contains a min and a max <see langword="int"/> field
	/// </summary>
	[System.Serializable]
	public struct IntRange
	{
		public int min;
		public int max;

		public IntRange(int min, int max)
		{
			this.min = min;
			this.max = max;
		}
	}

	/// <summary>
	/// A <see langword="bool"/> field which can be quickly enabled/disabled via a checkbox field
	/// </summary>
	[System.Serializable]
	public class ToggledBool : ToggledValue<bool> { public ToggledBool(bool value = false, bool enabled = false) : base(value, enabled) { } }

	/// <summary>
	/// A <see langword="string"/> field which can be quickly enabled/disabled via a checkbox field
	/// </summary>
	[System.Serializable]
	public class ToggledString : ToggledValue<string> { public ToggledString(string value = "", bool enabled = false) : base(value, enabled) { } }

	/// <summary>
	/// A <see cref="Vector2"/> field which can be quickly enabled/disabled via a checkbox field
	/// </summary>
	[System.Serializable]
	public class ToggledVector2 : ToggledValue<Vector2> { public ToggledVector2(Vector2 value = default, bool enabled = false) : base(value, enabled) { } }

	/// <summary>
	/// A <see cref="Vector3"/> field which can be quickly enabled/disabled via a checkbox field
	/// </summary>
	[System.Serializable]
	public class ToggledVector3 : ToggledValue<Vector3> { public ToggledVector3(Vector3 value = default, bool enabled = false) : base(value, enabled) { } }

	/// <summary>
	/// A <see cref="Color"/> field which can be quickly enabled/disabled via a checkbox field
	/// </summary>
	[System.Serializable]
	public class ToggledColor : ToggledValue<Color>
	{
		public ToggledColor(bool enabled = false) : base(Color.white, enabled) { }
		public ToggledColor(Color value, bool enabled = false) : base(value, enabled) { }
	}

	/// <summary>
	/// A <see cref="Gradient"/> field which can be quickly enabled/disabled via a checkbox field
	/// </summary>
	[System.Serializable]
	public class ToggledGradient : ToggledValue<Gradient> { public ToggledGradient(Gradient value = null, bool enabled = false) : base(value, enabled) { } }
} //End namespace
