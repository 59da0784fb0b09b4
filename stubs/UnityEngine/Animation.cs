// Stand-in for the engine's animation (UnityEngine): the Animator keeps its parameters, layer weights and IK goals;
// no state machine runs and no transition is ever in progress: the animator stays in its controller's first state until
// Play enters another one of its base layer (as the engine's state machine would), which tells the states' behaviours.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public struct AnimatorStateInfo
	{
		readonly AnimatorState state;
		internal AnimatorStateInfo(AnimatorState state) { this.state = state; }
		public float normalizedTime { get { return 0f; } }
		public int shortNameHash { get { return state == null ? 0 : Animator.StringToHash(state.name); } }
		/// <summary>0 for an untagged state, as in the engine.</summary>
		public int tagHash { get { return state == null || state.tag == "" ? 0 : Animator.StringToHash(state.tag); } }
		public bool IsName(string name) { return state != null && state.name == name; }
		public bool IsTag(string tag) { return state != null && state.tag == tag; }
	}

	/// <summary>A state of a controller's base layer, as the controller asset holds it: its name, tag and behaviours.</summary>
	public class AnimatorState
	{
		public string name = "";
		public string tag = "";
		public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
	}

	public class RuntimeAnimatorController : Object
	{
		/// <summary>The states of the base layer, the default state first (an asset holds them; the start builds them).</summary>
		public AnimatorState[] states = new AnimatorState[0];
	}
	public class AnimatorOverrideController : RuntimeAnimatorController { }

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		// An animator's own state: a clone gets its own (Instantiate copies the fields of an engine part as they are).
		Animator stateOwner;
		Dictionary<int, object> parameters;
		Dictionary<int, float> layerWeights;
		RuntimeAnimatorController controller;
		AnimatorState current;
		Dictionary<StateMachineBehaviour, StateMachineBehaviour> behaviours;

		void OwnState()
		{
			if (stateOwner == this) return;
			stateOwner = this;
			parameters = new Dictionary<int, object>();
			layerWeights = new Dictionary<int, float>();
			UseController(controller);
		}

		// Each animator has its own copy of its controller's behaviours, and starts in the default state.
		void UseController(RuntimeAnimatorController value)
		{
			controller = value;
			behaviours = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();
			if (value != null)
				foreach (AnimatorState state in value.states)
					foreach (StateMachineBehaviour b in state.behaviours) behaviours[b] = Instantiate(b);
			current = value != null && value.states.Length > 0 ? value.states[0] : null;
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set { OwnState(); UseController(value); }
		}
		public T GetBehaviour<T>() where T : StateMachineBehaviour { return GetBehaviours<T>().FirstOrDefault(); }
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour { OwnState(); return behaviours.Values.OfType<T>().ToArray(); }
		public AnimatorUpdateMode updateMode { get; set; }
		public bool isInitialized { get { return enabledMessageSent; } }

		/// <summary>A stable hash of the name (the same name always gives the same id).</summary>
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name) hash = (hash ^ c) * 16777619;
			return (int)hash;
		}

		T Get<T>(int id) { OwnState(); object value; return parameters.TryGetValue(id, out value) && value is T ? (T)value : default(T); }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { OwnState(); parameters[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { OwnState(); parameters[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		// A trigger stays set until reset (no state machine consumes it here).
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { OwnState(); parameters[id] = true; }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { OwnState(); parameters[id] = false; }

		public void SetLayerWeight(int layerIndex, float weight) { OwnState(); layerWeights[layerIndex] = weight; }

		Vector3 lookAtPosition;
		float lookAtWeight;
		public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
		public void SetLookAtWeight(float weight) { lookAtWeight = weight; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { OwnState(); return new AnimatorStateInfo(layerIndex == 0 ? current : null); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
		public bool IsInTransition(int layerIndex) { return false; }
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
		/// <summary>Enters the base layer's state of that name at once: the behaviours of the state left and of the state entered are told.</summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			OwnState();
			AnimatorState next = controller == null || layer > 0 ? null : controller.states.FirstOrDefault(s => StringToHash(s.name) == stateNameHash);
			if (next == null) return;
			AnimatorState left = current;
			current = next;
			if (left != null)
				foreach (StateMachineBehaviour b in left.behaviours) behaviours[b].OnStateExit(this, new AnimatorStateInfo(left), 0);
			foreach (StateMachineBehaviour b in next.behaviours) behaviours[b].OnStateEnter(this, new AnimatorStateInfo(next), 0);
		}
		public void StartPlayback() { }
		public void Update(float deltaTime) { }
	}
}
