using UnityEngine;

// The part of ThrowableMeleeWeapon that its other piece uses: the thrown shield's goal points, directions and the bike's velocity at the throw.
public partial class ThrowableMeleeWeapon : SwingableMeleeWeapon
{
    [SerializeField]
    [Tooltip("World rotation (Euler angles) the thrown weapon turns toward while flying, so that it lies flat")]
    private Vector3 goalRotationWhenInTheAir = Vector3.zero;

    private Vector3 initShieldGoalPoint_ifNoAutoAimTarget;
    private Vector3 finalShieldThrowGoalPoint_ifNoAutoAimTarget;
    private Vector3 initialShieldThrowDirection;
    private Vector3 currentShieldMovementDirection;
    private Vector3 initBikeVelocityWhenShieldLeavesRiderHand;
}
