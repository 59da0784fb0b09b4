using UnityEngine;

/// <summary>
/// The aiming helpers a player's camera carries (RRCamera instantiates them under itself): the trigger box that finds the
/// auto-aim targets in front of the camera.
/// </summary>
public class AimAddonsScript : MonoBehaviour
{
    [Tooltip("The trigger box that collects the auto-aim targets for this camera's player.")]
    public AutoAimTargetManager myAutoAimTargetManager;
}
