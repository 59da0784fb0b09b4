// Stand-in for the engine's Component, Behaviour and MonoBehaviour (UnityEngine): the messages (Awake, OnEnable,
// Start, OnDisable, OnDestroy; the frame messages come from Player), coroutines, Invoke and InvokeRepeating.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject owner;
		internal bool awoken;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner == null ? null : owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool CompareTag(string tag) { return owner.tag == tag; }
		public override string name { get { return owner == null ? base.name : owner.name; } set { if (owner == null) base.name = value; else owner.name = value; } }

		internal void AttachTo(GameObject go)
		{
			owner = go;
			awoken = false;
			isDestroyed = destroyQueued = false;
			ResetEngineState();
			go.components.Add(this);
		}
		/// <summary>Clears what the engine keeps per instance, for a copy made by Instantiate.</summary>
		internal virtual void ResetEngineState() { }

		/// <summary>Called when the component's object is (or becomes) active in the hierarchy.</summary>
		internal virtual void Activate()
		{
			if (!owner.activeInHierarchy) return;
			if (!awoken) { awoken = true; Player.SendMessageTo(this, "Awake"); }
		}
		internal virtual void Deactivate() { }

		internal override void DestroyNow()
		{
			if (isDestroyed) return;
			Deactivate();
			if (awoken) Player.SendMessageTo(this, "OnDestroy");
			owner.components.Remove(this);
			isDestroyed = true;
		}

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return owner.GetComponentsInChildren(type, includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(owner.GetComponentsInChildren<T>(includeInactive)); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return owner.GetComponentsInParent<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, null, options); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool enabledMessageSent;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (!awoken || isDestroyed) return;
				if (value) Activate(); else SendDisable();
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; } }

		internal override void Activate()
		{
			base.Activate();
			if (isEnabled && awoken && !enabledMessageSent && gameObject.activeInHierarchy && !isDestroyed)
			{
				enabledMessageSent = true;
				Player.SendMessageTo(this, "OnEnable");
			}
		}
		internal override void Deactivate() { SendDisable(); }
		internal override void ResetEngineState() { enabledMessageSent = false; }
		void SendDisable()
		{
			if (!enabledMessageSent) return;
			enabledMessageSent = false;
			Player.SendMessageTo(this, "OnDisable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal bool startCalled;

		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (isDestroyed || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			coroutines.Add(coroutine);
			coroutine.Step(null);
			return coroutine;
		}
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var method = Player.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			return StartCoroutine((IEnumerator)method.Invoke(this, value == null ? null : new[] { value }));
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (c.Runs(routine)) c.Stop(); }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.MethodName == methodName) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Action run = null;
			run = () =>
			{
				if (isDestroyed || !invokes.Contains(run)) return;
				if (repeatRate < 0f) invokes.Remove(run);
				else Player.Schedule(Time.time + Mathf.Max(repeatRate, 0.0001f), run);
				Player.SendMessageTo(this, methodName);
			};
			invokeNames[run] = methodName;
			invokes.Add(run);
			Player.Schedule(Time.time + time, run);
		}
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(a => invokeNames[a] == methodName); }
		public bool IsInvoking(string methodName) { return invokes.Any(a => invokeNames[a] == methodName); }
		public bool IsInvoking() { return invokes.Count > 0; }
		List<Action> invokes = new List<Action>();
		Dictionary<Action, string> invokeNames = new Dictionary<Action, string>();
		internal override void ResetEngineState()
		{
			base.ResetEngineState();
			startCalled = false;
			coroutines = new List<Coroutine>();
			invokes = new List<Action>();
			invokeNames = new Dictionary<Action, string>();
		}

		public static void print(object message) { Debug.Log(message); }

		internal override void Deactivate()
		{
			base.Deactivate();
			if (isDestroyed || gameObject == null || !gameObject.activeInHierarchy || destroyQueued) StopAllCoroutines();
		}
		internal override void DestroyNow()
		{
			StopAllCoroutines();
			CancelInvoke();
			base.DestroyNow();
		}
	}
}
