using UnityEngine;

/// <summary>
/// A trigger box in front of a player's camera: aim-assist targets (TAGAimAssistTarget) that enter it become potential
/// auto-aim targets of the player's camera pivot, and stop being ones when they leave. The player's own colliders are
/// never targets.
/// </summary>
public class AutoAimTargetManager : MonoBehaviour
{
    /// <summary>The pivot of the camera whose targets this collects; set when the camera is set up.</summary>
    [System.NonSerialized] public PlayerCameraPivot cameraPivot;
    /// <summary>The player's own colliders.</summary>
    [System.NonSerialized] public DontHurtYourselfScript dontHurtYourself;

    private void OnTriggerEnter(Collider other)
    {
        if (cameraPivot == null || !IsTargetOfSomeoneElse(other))
        {
            return;
        }
        // Entering twice (e.g. after the trigger was turned off and on) mustn't count the target twice.
        cameraPivot.RemovePotentialAutoAimTarget(other.transform);
        cameraPivot.NewPotentialAutoAimTarget(other.transform);
    }

    private void OnTriggerExit(Collider other)
    {
        if (cameraPivot == null || other.GetComponent<TAGAimAssistTarget>() == null)
        {
            return;
        }
        cameraPivot.RemovePotentialAutoAimTarget(other.transform);
    }

    private bool IsTargetOfSomeoneElse(Collider other)
    {
        if (other.GetComponent<TAGAimAssistTarget>() == null)
        {
            return false;
        }
        if (dontHurtYourself == null)
        {
            return true;
        }
        AutoAimHelperScript helper = other.GetComponent<AutoAimHelperScript>();
        Collider standsFor = helper == null ? null : helper.AssociatedCollider;
        Collider[] selfColliders = dontHurtYourself.selfColliders;
        for (int i = 0; i < selfColliders.Length; i++)
        {
            if (selfColliders[i] == other || (standsFor != null && selfColliders[i] == standsFor))
            {
                return false;
            }
        }
        return true;
    }
}
