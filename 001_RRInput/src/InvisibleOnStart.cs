/*
 * On Start, hides the MeshRenderer on this object if there is one. The object stays active and its
 * colliders are untouched.
 */
using UnityEngine;

public class InvisibleOnStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
		MeshRenderer mesh = GetComponent<MeshRenderer>();
		
		if (mesh != null)
			mesh.enabled = false;
		
	}
}
