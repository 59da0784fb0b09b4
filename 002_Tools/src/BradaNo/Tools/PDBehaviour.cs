/*
 * Base component that forwards Unity's lifecycle messages to protected virtual On* hooks.
 * Subclasses override these hooks instead of declaring the private messages themselves.
 */
using UnityEngine;

namespace BradaNo.Tools {

public class PDBehaviour : MonoBehaviour {

	protected virtual void OnValidate()
	{

	}

	/// <summary>
	/// OnReset runs before OnValidate, so defaults set in the reset hook are validated at once.
	/// </summary>
	private void Reset()
	{
		OnReset();
		OnValidate();
	}

	protected virtual void OnReset()
	{

	}

	private void Awake()
	{
		OnAwake();
	}

	protected virtual void OnAwake()
	{

	}

	private void Start()
	{
		OnStart();
	}

	protected virtual void OnStart()
	{

	}

	private void Update()
	{
		OnUpdate();
	}

	protected virtual void OnUpdate()
	{

	}

	private void FixedUpdate()
	{
		OnFixedUpdate();
	}

	protected virtual void OnFixedUpdate()
	{

	}

	private void LateUpdate()
	{
		OnLateUpdate();
	}

	protected virtual void OnLateUpdate()
	{

	}

}

}
