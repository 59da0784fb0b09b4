/*
 * Captures a transform's parent, position and rotation, in local or world space, and writes them
 * back with Apply. Scale is not stored.
 */
using System;
using UnityEngine;

/**
 * Can be used to cache and apply the transfom of a transform.
 */
[Serializable]
public struct TransformCache {
	
	public bool local;
	public Transform parent;
	public Vector3 position;
	public Quaternion rotation;

	public TransformCache(Vector3 position, Quaternion rotation, Transform parent = null, bool local = true)
	{
		this.local = local;
		this.parent = parent;
		this.position = position;
		this.rotation = rotation;
	}

	public TransformCache(Transform transform, bool local = true)
	{
		this.local = local;
		this.parent = transform.parent;

		if( local )
		{
			this.position = transform.localPosition;
			this.rotation = transform.localRotation;
		}
		else
		{
			this.position = transform.position;
			this.rotation = transform.rotation;
		}
	}

	public void Apply(Transform transform, bool applyParent = true)
	{
		if( applyParent )
		{
			// The parent is set before the local values, so they are read relative to the restored
			// parent.
			transform.parent = parent;
		}

		if( local )
		{
			transform.localPosition = position;
			transform.localRotation = rotation;
		}
		else
		{
			transform.position = position;
			transform.rotation = rotation;
		}
	}

	/// <summary>
	/// Reset leaves the local flag unchanged, so a reset cache still applies in the same space.
	/// </summary>
	public void Reset()
	{
		parent = null;
		position = Vector3.zero;
		rotation = Quaternion.identity;
	}

}
