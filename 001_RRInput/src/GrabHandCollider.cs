using UnityEngine;

/// <summary>
/// A rider's hand collider during grab moves: what it touches is handed to the rider's melee combat script.
/// </summary>
public class GrabHandCollider : MonoBehaviour {

    private MeleeCombatScript meleeCombatScript;

    public void SetMeleeCombatScript(MeleeCombatScript combatScript) {
        meleeCombatScript = combatScript;
    }

    private void OnTriggerEnter(Collider thingWeTouched) {
        if (meleeCombatScript != null && meleeCombatScript.IsMeleeCombatRRActuated) {
            meleeCombatScript.GrabbedSomething(thingWeTouched);
        }
    }
}
