// Stand-in for the engine's animation (UnityEngine): the Animator keeps its parameters, layer weights and IK goals;
// no state machine runs, so state infos are default and no transition is ever in progress.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get { return 0f; } }
		public int tagHash { get { return 0; } }
	}

	public class RuntimeAnimatorController : Object { }
	public class AnimatorOverrideController : RuntimeAnimatorController { }

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public bool isInitialized { get { return enabledMessageSent; } }

		/// <summary>A stable hash of the name (the same name always gives the same id).</summary>
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name) hash = (hash ^ c) * 16777619;
			return (int)hash;
		}

		T Get<T>(int id) { object value; return parameters.TryGetValue(id, out value) && value is T ? (T)value : default(T); }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		// A trigger stays set until reset (no state machine consumes it here).
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { parameters[id] = true; }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { parameters[id] = false; }

		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

		Vector3 lookAtPosition;
		float lookAtWeight;
		public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
		public void SetLookAtWeight(float weight) { lookAtWeight = weight; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
		public bool IsInTransition(int layerIndex) { return false; }
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
		public void StartPlayback() { }
		public void Update(float deltaTime) { }
	}
}
