/*
 * Rider part adding nothing beyond the inherited ragdoll rigidbody reference.
 */
using UnityEngine;

public class TAGRiderHeadArea : TAGRiderPart {}
