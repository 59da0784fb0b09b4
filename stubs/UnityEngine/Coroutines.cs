// Stand-in for the engine's coroutines and yield instructions (UnityEngine): null, WaitForSeconds,
// WaitForSecondsRealtime, WaitForFixedUpdate, WaitForEndOfFrame, nested coroutines and enumerators, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Action onActivate;
		internal bool activated;
		/// <summary>When the load is ready to be activated (unscaled time).</summary>
		internal float readyAt;
		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get { return activated; } }
		public float progress { get { return activated ? 1f : 0.9f * Mathf.Clamp01(1f - (readyAt - Time.unscaledTime) / SceneManagement.SceneManager.AsyncLoadTime); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Now, NextFrame, Seconds, FixedUpdate, EndOfFrame, Condition }
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Wait waitKind;
		internal float resumeAt;
		internal Func<bool> resumeWhen;
		internal bool done;
		int waitFrame;
		internal readonly string MethodName;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
			string typeName = routine.GetType().Name;
			MethodName = typeName.StartsWith("<") ? typeName.Substring(1, Math.Max(0, typeName.IndexOf('>') - 1)) : typeName;
		}

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		/// <summary>Resumes the coroutine if it waits for the given moment (null: started now).</summary>
		internal void Step(Wait? moment)
		{
			if (done) return;
			if (moment != null)
			{
				if (moment.Value != Wait.EndOfFrame && waitFrame == Time.frameCount && waitKind != Wait.FixedUpdate) return;
				if (moment.Value == Wait.NextFrame)
				{
					if (waitKind == Wait.Seconds && Time.time < resumeAt) return;
					if (waitKind == Wait.Condition && resumeWhen()) return;
					if (waitKind != Wait.NextFrame && waitKind != Wait.Seconds && waitKind != Wait.Condition) return;
				}
				else if (moment.Value != waitKind) return;
			}
			if (!owner || !owner.gameObject.activeInHierarchy) { Stop(); return; }
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, owner); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				if (SetWait(top.Current)) return;
			}
			Stop();
		}

		/// <summary>Sets what to wait for; false when the yielded value was pushed to run at once.</summary>
		bool SetWait(object yielded)
		{
			resumeWhen = null;
			waitFrame = Time.frameCount;
			if (yielded is WaitForSeconds) { waitKind = Wait.Seconds; resumeAt = Time.time + ((WaitForSeconds)yielded).seconds; }
			else if (yielded is WaitForFixedUpdate) waitKind = Wait.FixedUpdate;
			else if (yielded is WaitForEndOfFrame) waitKind = Wait.EndOfFrame;
			else if (yielded is Coroutine) { var other = (Coroutine)yielded; waitKind = Wait.Condition; resumeWhen = () => !other.done; }
			else if (yielded is AsyncOperation) { var op = (AsyncOperation)yielded; waitKind = Wait.Condition; resumeWhen = () => !op.isDone; }
			else if (yielded is CustomYieldInstruction) { var custom = (CustomYieldInstruction)yielded; waitKind = Wait.Condition; resumeWhen = () => custom.keepWaiting; }
			else if (yielded is IEnumerator) { stack.Push((IEnumerator)yielded); return false; }
			else waitKind = Wait.NextFrame;
			return true;
		}
	}
}
