using UnityEngine;

/// <summary>
/// The named bones of a rider or of its ragdoll, so poses can be copied from one to the other.
/// </summary>
[System.Serializable]
public struct RagdollBones {
    public Transform parent;
    public Transform hips;
    public Transform spine1;
    public Transform head;
    public Transform leftArm;
    public Transform leftForeArm;
    public Transform rightArm;
    public Transform rightForeArm;
    public Transform leftUpLeg;
    public Transform leftLeg;
    public Transform rightUpLeg;
    public Transform rightLeg;
}
