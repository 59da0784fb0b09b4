/*
 * Abstract base for rider body areas, holding one ragdoll rigidbody reference.
 */
using UnityEngine;

public abstract class TAGRiderPart : MonoBehaviour
{
    [Tooltip("The grappling hook will need to know what rigidbody to tug on when it hits this body part")]
    public Rigidbody associatedRagdollRigidbody;
}
