/*
 * Each physics step, turns this object toward cible. If cible is unset, Awake takes the
 * MainCamera-tagged object, or else any Camera.
 */
using UnityEngine;

// A simple utility script that constantly looks at a target, but only rotates horizontally

public class LookAtHorizontal : MonoBehaviour
{
	public Transform cible;

	void Awake()
	{
		if (cible == null)
		{
			if (GameObject.FindGameObjectWithTag("MainCamera") != null)
			{
				cible = GameObject.FindGameObjectWithTag("MainCamera").transform;
			}
			else
			{
				Camera cam = (Camera) FindObjectOfType(typeof(Camera));
				if (cam != null)
				{
					cible = cam.transform;
				}
			}
		}
	}

	void FixedUpdate()
	{
		if (cible != null)
		{

			// The target point uses this object's own height, so its facing stays level even when
			// the target is higher or lower.
			transform.LookAt(new Vector3(cible.position.x, transform.position.y, cible.position.z));

		}
	}

}
