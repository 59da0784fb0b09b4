/*
 * Serializable data tying a GameObject to a rope joint index, joint type and hinge axis.
 */
using UnityEngine;

[System.Serializable]
public class RopeAttachedObject {
	public GameObject go;
	public RopeAttachmentJointType jointType;
	public int jointIndex;
	public Joint jointRef;
	public Vector3 hingeAxis = Vector3.forward;
}
