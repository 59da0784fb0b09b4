// Stand-in for the engine's animation (UnityEngine): the Animator keeps its parameters, layer weights and IK goals and
// runs its controller's base layer each frame (Player): a transition from any state or from the current state whose
// trigger and bool conditions hold is taken at once and consumes its triggers (one with exit time waits for the end of
// the state's clip), and the clip's events are sent to the animator's object at their times; Play enters a state too.
// Entering and leaving a state tells its behaviours. No transition is ever in progress and nothing is blended.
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

	/// <summary>An event of a clip: the message sent to the animator's object when the clip reaches its time.</summary>
	public class AnimationEvent
	{
		public string functionName = "";
		public float time;
	}

	public class AnimationClip : Object
	{
		public float length;
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	public enum AnimatorConditionMode { If = 1, IfNot = 2 }

	/// <summary>A condition of a transition: the trigger or bool parameter is set (If) or not (IfNot).</summary>
	public struct AnimatorCondition
	{
		public AnimatorConditionMode mode;
		public string parameter;
	}

	public class AnimatorStateTransition
	{
		public AnimatorState destinationState;
		public AnimatorCondition[] conditions = new AnimatorCondition[0];
		/// <summary>Taken only once the clip of the state it leaves has played to its end.</summary>
		public bool hasExitTime;
	}

	/// <summary>A state of a controller's base layer, as the controller asset holds it: its name, tag, clip, transitions and behaviours.</summary>
	public class AnimatorState
	{
		public string name = "";
		public string tag = "";
		public AnimationClip motion;
		public AnimatorStateTransition[] transitions = new AnimatorStateTransition[0];
		public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
	}

	public class RuntimeAnimatorController : Object
	{
		/// <summary>The states of the base layer, the default state first (an asset holds them; the start builds them).</summary>
		public AnimatorState[] states = new AnimatorState[0];
		/// <summary>The transitions taken from whichever state the base layer is in.</summary>
		public AnimatorStateTransition[] anyStateTransitions = new AnimatorStateTransition[0];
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
		HashSet<int> triggers;
		Dictionary<int, float> layerWeights;
		RuntimeAnimatorController controller;
		AnimatorState current;
		float stateTime;
		Dictionary<StateMachineBehaviour, StateMachineBehaviour> behaviours;

		void OwnState()
		{
			if (stateOwner == this) return;
			stateOwner = this;
			parameters = new Dictionary<int, object>();
			triggers = new HashSet<int>();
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
			stateTime = 0f;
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
		// A trigger stays set until a transition consumes it or it is reset.
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { OwnState(); parameters[id] = true; triggers.Add(id); }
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
			if (next != null) Enter(next);
		}

		void Enter(AnimatorState next)
		{
			AnimatorState left = current;
			current = next;
			stateTime = 0f;
			if (left != null)
				foreach (StateMachineBehaviour b in left.behaviours) behaviours[b].OnStateExit(this, new AnimatorStateInfo(left), 0);
			foreach (StateMachineBehaviour b in next.behaviours) behaviours[b].OnStateEnter(this, new AnimatorStateInfo(next), 0);
		}
		public void StartPlayback() { }
		/// <summary>
		/// Runs the base layer for that time: the current state's clip plays on and sends the events it reaches to the
		/// components of the animator's object; then the first transition whose conditions hold is taken.
		/// </summary>
		public void Update(float deltaTime)
		{
			OwnState();
			if (current == null) return;
			AnimationClip clip = current.motion;
			float before = stateTime;
			stateTime += deltaTime;
			if (clip != null)
				foreach (AnimationEvent e in clip.events.Where(e => e.time >= before && e.time < stateTime))
					foreach (MonoBehaviour part in GetComponents<MonoBehaviour>()) Player.SendMessageTo(part, e.functionName);
			AnimatorStateTransition taken = controller.anyStateTransitions.Concat(current.transitions).FirstOrDefault(t =>
				(!t.hasExitTime || clip != null && stateTime >= clip.length) && t.conditions.All(c => Get<bool>(StringToHash(c.parameter)) == (c.mode == AnimatorConditionMode.If)));
			if (taken == null) return;
			foreach (AnimatorCondition c in taken.conditions)
				if (triggers.Contains(StringToHash(c.parameter))) parameters[StringToHash(c.parameter)] = false;
			Enter(taken.destinationState);
		}
	}
}
