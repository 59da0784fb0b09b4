/*
 * Trigger volume that flags a bike's AI controller while the bike is inside: entering sets
 * IsAIInStayOnRoadZone, leaving clears it.
 */
using UnityEngine;

public class StayOnRoadZone : TriggerZone
{
    /// <summary>
    /// Drawn red in the editor.
    /// </summary>
    protected override Color GizmoColor { get { return new Color(1, 0, 0, 0.3f); } }
    
    private void OnTriggerEnter(Collider other)
    {
        var thisBike = other.transform.GetComponent<RRBike>();
        if (thisBike != null)
        {
            thisBike.AIBikeController.IsAIInStayOnRoadZone = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        var thisBike = other.transform.GetComponent<RRBike>();
        if (thisBike != null)
        {
            thisBike.AIBikeController.IsAIInStayOnRoadZone = false;
        }
    }
}
