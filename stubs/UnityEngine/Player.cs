// Stand-in for the engine's player loop (UnityEngine): runs frames with a fixed time step (fixed steps, Start,
// Update, Invoke timers, coroutines, the animators, LateUpdate, end of frame, the destroy queue, scene loads), finds
// messages by reflection and logs an exception thrown from a message while the frame goes on; quitting sends OnApplicationQuit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>The unscaled length of one frame, in seconds.</summary>
		public const float FrameTime = 1f / 60f;

		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
		static readonly List<Action> endOfFrame = new List<Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Whether the player runs as a development build (Debug.isDebugBuild); set before the game starts.</summary>
		public static bool IsDevelopmentBuild { get; set; }

		/// <summary>Set when the game asks to quit (Application.Quit).</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Calls every method marked [RuntimeInitializeOnLoadMethod] in the given assemblies.</summary>
		public static void RunInitializeOnLoadMethods(params Assembly[] assemblies)
		{
			foreach (Assembly assembly in assemblies)
				foreach (Type type in assembly.GetTypes())
					foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.GetCustomAttributes(typeof(RuntimeInitializeOnLoadMethodAttribute), false).Length > 0)
							Call(() => m.Invoke(null, null), null);
		}

		/// <summary>Quits as the engine does: each behaviour is sent OnApplicationQuit, then the player loop ends.</summary>
		public static void Quit()
		{
			if (QuitRequested) return;
			foreach (MonoBehaviour b in Behaviours()) if (b) SendMessageTo(b, "OnApplicationQuit");
			QuitRequested = true;
		}

		/// <summary>Runs n frames.</summary>
		public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Frame()
		{
			Time.BeginFrame(FrameTime);
			Input.BeginFrame();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.BeginFixedStep();
				ForEachBehaviour("FixedUpdate");
				ForEachCoroutine(Coroutine.Wait.FixedUpdate);
				Time.EndFixedStep();
			}
			foreach (MonoBehaviour b in Behaviours())
				if (!b.startCalled && b.isActiveAndEnabled) { b.startCalled = true; SendMessageTo(b, "Start"); }
			ForEachBehaviour("Update");
			RunTimers();
			ForEachCoroutine(Coroutine.Wait.NextFrame);
			foreach (Animator animator in Object.FindObjectsOfType<Animator>()) animator.Update(Time.deltaTime);
			ForEachBehaviour("LateUpdate");
			Application.RaiseBeforeRender();
			ForEachCoroutine(Coroutine.Wait.EndOfFrame);
			foreach (Action a in endOfFrame.ToArray()) { endOfFrame.Remove(a); Call(a, null); }
			FlushDestroyQueue();
			SceneManagement.SceneManager.FinishPendingLoads();
			FlushDestroyQueue();
		}

		internal static void QueueDestroy(Object obj)
		{
			if (obj.destroyQueued) return;
			obj.destroyQueued = true;
			destroyQueue.Add(obj);
		}

		internal static void FlushDestroyQueue()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o) Call(o.DestroyNow, o);
			}
		}

		internal static void Schedule(float time, Action action) { timers.Add(new KeyValuePair<float, Action>(time, action)); }
		internal static void AtEndOfFrame(Action action) { endOfFrame.Add(action); }

		static void RunTimers()
		{
			foreach (KeyValuePair<float, Action> timer in timers.Where(t => t.Key <= Time.time).ToArray())
			{
				timers.Remove(timer);
				Call(timer.Value, null);
			}
		}

		// The behaviours of the active objects: each active root object, then its active children, depth first.
		static IEnumerable<MonoBehaviour> Behaviours()
		{
			var active = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.all.ToArray())
				if (go && go.transform.parent == null && go.activeInHierarchy) AddActive(go, active);
			return active;
		}

		static void AddActive(GameObject go, List<MonoBehaviour> active)
		{
			foreach (Component c in go.components)
				if (c is MonoBehaviour) active.Add((MonoBehaviour)c);
			foreach (Transform child in go.transform.children)
				if (child.gameObject.activeSelf && !child.gameObject.isDestroyed) AddActive(child.gameObject, active);
		}

		static void ForEachBehaviour(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b && b.startCalled && b.isActiveAndEnabled) SendMessageTo(b, message);
		}

		static void ForEachCoroutine(Coroutine.Wait moment)
		{
			foreach (MonoBehaviour b in Behaviours())
				foreach (Coroutine c in b.coroutines.ToArray()) c.Step(moment);
		}

		/// <summary>Finds a message method by name on a type or its bases, private ones too.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			string key = type.FullName + ":" + name + ":" + parameterCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethod);
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a message on a target if it has it; a coroutine message is started. False when it has none.</summary>
		public static bool SendMessageTo(object target, string message, object argument = null)
		{
			MethodInfo method = argument == null ? FindMethod(target.GetType(), message, 0) : null;
			object[] args = null;
			if (method == null)
			{
				method = FindMethod(target.GetType(), message, 1);
				if (method == null) return argument == null ? false : FindMethod(target.GetType(), message, 0) != null && SendMessageTo(target, message);
				args = new[] { argument };
			}
			Call(() =>
			{
				object result = method.Invoke(target, args);
				if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
			}, target as Object);
			return true;
		}

		static void Call(Action action, Object context)
		{
			try { action(); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, context); }
			catch (Exception e) { Debug.LogException(e, context); }
		}
	}
}
