using UnityEngine;

// The part of RagdollController that its other piece and RRBike use: the limbs that reach for their goals, and the crashed bike's damping.
public partial class RagdollController : MonoBehaviour
{
	public const float NaturalCrashBikeLinearDamp = 0.2f;
	public const float NaturalCrashBikeAngularDamp = 1f;

	/// <summary>
	/// A ragdoll part that is pushed toward its goal while the ragdoll flies.
	/// </summary>
	[System.Serializable]
	public class AnimGoal
	{
		public Transform animObj;
		public Transform goal;
		Rigidbody body;

		public void OnValidate(Transform animObj, Transform goal)
		{
			this.animObj = animObj;
			this.goal = goal;
		}

		public void Initialize()
		{
			body = animObj != null ? animObj.GetComponent<Rigidbody>() : null;
		}

		public void UpdatePhysicsAnimation()
		{
			if (body == null || goal == null)
				return;
			body.AddForce((goal.position - body.position) * RagdollAnimationForce, ForceMode.Acceleration);
		}

		public void OnDrawGizmos()
		{
			if (animObj != null && goal != null)
				Gizmos.DrawLine(animObj.position, goal.position);
		}
	}

	public AnimGoal KneeL = new AnimGoal();
	public AnimGoal KneeR = new AnimGoal();
	public AnimGoal HandL = new AnimGoal();
	public AnimGoal HandR = new AnimGoal();
	public AnimGoal FootL = new AnimGoal();
	public AnimGoal FootR = new AnimGoal();
}
