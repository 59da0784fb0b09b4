using UnityEngine;

// The part of MarioShellWeapon that its other piece uses: the shell's last place on the road and on the enemy it stuck to.
public partial class MarioShellWeapon : MonoBehaviour
{
	protected Vector3 currentPosition;
	protected Vector3 forwardDirection;
	Vector3 previousLocalPosition;
}
