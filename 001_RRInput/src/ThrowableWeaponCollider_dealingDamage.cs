using UnityEngine;

public class ThrowableWeaponCollider_dealingDamage : MonoBehaviour
{
    //This class is assigned to the attacking colliders of the sheild. It calls tells the sheild when something greater than an OBSTACLE has been bonked.
    public ThrowableMeleeWeapon associatedWeaponScript;

    void OnTriggerEnter(Collider otherCollider)
    {
        associatedWeaponScript.ShieldHitSomethingWithHealth(this.transform.position, otherCollider);
    }
}
