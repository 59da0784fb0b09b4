// Stand-in for NGUI's tweens (UITweener, TweenAlpha, AnimationOrTween.Direction) and EventDelegate: a tween advances
// with unscaled time from its start (after its delay), samples its subclass each frame, and at the end disables
// itself and runs its onFinished list.
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

public abstract class UITweener : MonoBehaviour
{
	/// <summary>The tween whose onFinished list is running.</summary>
	public static UITweener current;

	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	float sign = 1f;
	bool started;
	float startTime;

	public AnimationOrTween.Direction direction
	{
		get { return sign < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// <summary>Plays from the current point towards the end (forward) or the start; the delay counts again when idle.</summary>
	public void Play(bool forward)
	{
		sign = forward ? 1f : -1f;
		if (!enabled) { started = false; enabled = true; }
	}

	/// <summary>Goes back to the start of the current direction, sampled there.</summary>
	public void ResetToBeginning()
	{
		started = false;
		factor = sign < 0f ? 1f : 0f;
		OnUpdate(factor, false);
	}

	void Update()
	{
		float now = Time.unscaledTime;
		if (!started) { started = true; startTime = now + delay; }
		if (now < startTime) return;
		factor += sign * (duration > 0f ? RealTime.deltaTime / duration : 1f);
		bool finished = sign > 0f ? factor >= 1f : factor <= 0f;
		factor = Mathf.Clamp01(factor);
		OnUpdate(factor, finished);
		if (!finished) return;
		enabled = false;
		UITweener before = current;
		current = this;
		EventDelegate.Execute(onFinished);
		current = before;
	}

	/// <summary>Applies the tween at a point from 0 (start) to 1 (end).</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Gets or adds the tween on an object and plays it forward from the start over the given time.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = NGUITools.AddMissingComponent<T>(go);
		tween.duration = duration;
		tween.sign = 1f;
		tween.factor = 0f;
		tween.started = false;
		tween.enabled = true;
		return tween;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect target;

	/// <summary>The alpha of the object's widget or panel (or the first one under it).</summary>
	public float value
	{
		get { UIRect r = Target; return r != null ? r.alpha : 1f; }
		set { UIRect r = Target; if (r != null) r.alpha = value; }
	}

	UIRect Target
	{
		get
		{
			if (target == null) target = GetComponent<UIRect>() ?? GetComponentInChildren<UIRect>(true);
			return target;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	/// <summary>Fades the object's alpha from its present value to the given one over the given time.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = tween.value;
		tween.to = alpha;
		if (duration <= 0f) { tween.OnUpdate(1f, true); tween.enabled = false; }
		return tween;
	}
}

/// <summary>A callback kept in a list (such as a tween's onFinished); a one-shot one is dropped once run.</summary>
public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;
	readonly bool oneShot;

	EventDelegate(Callback callback, bool oneShot) { this.callback = callback; this.oneShot = oneShot; }

	/// <summary>Adds a callback to the list unless it is there already; returns its entry.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		foreach (EventDelegate d in list)
			if (d.callback == callback) return d;
		var entry = new EventDelegate(callback, oneShot);
		list.Add(entry);
		return entry;
	}

	/// <summary>Runs every callback in the list in order, dropping the one-shot ones.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d.oneShot) list.Remove(d);
			if (d.callback != null) d.callback();
		}
	}
}
