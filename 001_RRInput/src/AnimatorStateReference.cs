using System;
using UnityEngine;

/// <summary>
/// A state of an Animator, picked in the inspector by name; nameHash is what Animator.Play takes.
/// </summary>
[Serializable]
public class AnimatorStateReference
{
	[SerializeField] private string stateName;

	public int nameHash
	{
		get { return string.IsNullOrEmpty(stateName) ? 0 : Animator.StringToHash(stateName); }
	}
}
