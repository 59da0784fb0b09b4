/*
 * Animator state behaviour holding a string; entering the state does nothing.
 */
using UnityEngine;

public class RiderAnimationState : StateMachineBehaviour
{
    public string myString;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
