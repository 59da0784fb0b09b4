// Stand-in for the QuickRope 2 plug-in (global namespace): CreateNewRope puts a rope on the start object made of
// links (each with a Rigidbody) laid out from start to end. Nothing simulates it here: the links stay where they are.
using System.Collections.Generic;
using UnityEngine;

public enum BasicRopeTypes { NoStiffening }

public enum RopeColliderType { None, ForLooseRopeCollisionOnly }

// The game names no value of this enum; RopeAttachedObject keeps one.
public enum RopeAttachmentJointType { }

public class QuickRope2 : MonoBehaviour
{
	public List<GameObject> Joints = new List<GameObject>();

	// One link per jointSpacing of the distance from start to end (at least two), each a child of the start
	// object with a Rigidbody of jointMass and jointDrag. The collider, width, solver and break settings are
	// for the physics engine, which does not run here.
	public static QuickRope2 CreateNewRope(GameObject start, GameObject end, BasicRopeTypes ropeType, float jointSpacing,
		RopeColliderType colliderType, float ropeWidth, float jointMass, float jointDrag, int solverIterations,
		bool attachEnds, float jointBreakForce, PhysicMaterial material)
	{
		QuickRope2 rope = start.AddComponent<QuickRope2>();
		Vector3 from = start.transform.position, to = end.transform.position;
		float length = Vector3.Distance(from, to);
		int count = jointSpacing > 0f ? Mathf.Max(2, Mathf.RoundToInt(length / jointSpacing) + 1) : 2;
		for (int i = 0; i < count; i++)
		{
			GameObject link = new GameObject("Joint_" + i);
			link.layer = start.layer;
			link.transform.SetParent(start.transform);
			link.transform.position = Vector3.Lerp(from, to, i / (float)(count - 1));
			Rigidbody body = link.AddComponent<Rigidbody>();
			body.mass = jointMass;
			body.drag = jointDrag;
			rope.Joints.Add(link);
		}
		return rope;
	}
}
