using UnityEngine;

/// <summary>
/// Carried by the animator's weapon swing states: entering one, the rider is swinging his melee weapon.
/// </summary>
public class MecanimWeaponSwingAttack : MecanimAttack
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        associatedActor.UnchangingElements.myMeleeCombatScript.currentlyPerformingMeleeWeaponAttack = true;
    }
}
