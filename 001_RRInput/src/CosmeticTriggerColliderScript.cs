using UnityEngine;
using BradaNo.Tools;

/// <summary>
/// Cosmetic trigger collider script, needs to not do anything if we are not in RR actuated space.
/// RR actuated space is for gameplay. Moved out this script from CosmeticColliderScript for easier management.
/// </summary>
public class CosmeticTriggerColliderScript : CosmeticOnlyColliderScript
{
    private void OnTriggerEnter(Collider other)
    {
        if (!OnlineMultiplayerController.onlineModeOn && !Manager<RRSceneManager>.Instance.IsRRActuatedForGameplay)
        {
            return;
        }
        
        CheckForOnTriggerEnterCosmeticImpactEffect(other);
    }
}
