using UnityEngine;

/// <summary>
/// Carried by the animator's kick states: entering one, the rider is kicking.
/// </summary>
public class MecanimKickAttack : MecanimAttack
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        associatedActor.UnchangingElements.myMeleeCombatScript.currentlyKicking = true;
    }
}
