using System;
using UnityEngine;

namespace BradaNo.Tools
{
	/// <summary>
	/// A float that animates toward its Target over Duration seconds of unscaled time (so it runs while the game is
	/// paused), calling its setter with the new value on each step. Setting Value jumps there at once.
	/// </summary>
	public class AnimatedFloat
	{
		private readonly Action<float> onValueChanged;
		private float value;
		private float target;
		private float startValue;
		private float elapsed;
		private bool isAnimating;

		public AnimatedFloat(float initialValue, Action<float> onValueChanged, float duration = 0.5f)
		{
			this.onValueChanged = onValueChanged;
			value = initialValue;
			target = initialValue;
			Duration = duration;
		}

		public float Duration { get; set; }

		public float Value
		{
			get { return value; }
			set
			{
				IsAnimating = false;
				this.value = value;
				target = value;
				Changed();
			}
		}

		public float Target
		{
			get { return target; }
			set
			{
				target = value;
				startValue = this.value;
				elapsed = 0f;
				IsAnimating = true;
				if (Duration <= 0f || this.value == target)
				{
					Step(0f);
				}
			}
		}

		public bool IsAnimating
		{
			get { return isAnimating; }
			set
			{
				if (isAnimating == value)
				{
					return;
				}
				isAnimating = value;
				if (isAnimating)
				{
					MonoBehaviourProxy.onUpdate += Update;
				}
				else
				{
					MonoBehaviourProxy.onUpdate -= Update;
				}
			}
		}

		private void Update()
		{
			Step(Time.unscaledDeltaTime);
		}

		private void Step(float deltaTime)
		{
			elapsed += deltaTime;
			float t = Duration <= 0f ? 1f : Mathf.Clamp01(elapsed / Duration);
			value = t >= 1f ? target : Mathf.Lerp(startValue, target, t);
			if (t >= 1f)
			{
				IsAnimating = false;
			}
			Changed();
		}

		private void Changed()
		{
			if (onValueChanged != null)
			{
				onValueChanged(value);
			}
		}
	}
}
