/*
 * Empty component that exists only as a detectable type.
 */
using UnityEngine;

public class TAGRagdollAnimationObj : MonoBehaviour {}
