/*
 * Carries no logic; only an optional rigidbody reference other code can read.
 */
using UnityEngine;

public class TAGAcceptExplosionForce : MonoBehaviour
{
	[Tooltip("If this collider doesn't have a rigidbody on it directly, we can place a rigidbody here for the explosion force to be applied to.")] public Rigidbody OptionalRigidbody;
}
