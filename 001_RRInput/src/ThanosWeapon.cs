/*
 * Lets the gauntlet weapon pulse its controller's MeleeAttackLeft animator trigger: the trigger is
 * set, needToOpenHand is raised for CallOpenHandTriggerCoroutine to clear, and the trigger is
 * reset after 0.04 real seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BradaNo.Tools;
public class ThanosWeapon : WeaponBase
{
    [SerializeField] ThanosSnapCombatController thanosCombatController;

    public void CallSetMeleeAttackTrigger()
    {
        StartCoroutine(SetMeleeAttackTrigger());
    }
    IEnumerator SetMeleeAttackTrigger()
    {
        thanosCombatController.thanosWeaponAnimator.SetTrigger("MeleeAttackLeft");
        thanosCombatController.needToOpenHand = true;
        yield return new WaitForSecondsRealtime(0.04f);
        thanosCombatController.thanosWeaponAnimator.ResetTrigger("MeleeAttackLeft");
    }
}
