/*
 * Trigger volume that starts its linked summoner when something enters, or only when a player's
 * bike enters, and can snap itself onto the road through a RoadPlacement. In the editor it draws
 * lines to the summoner's participants.
 */
using UnityEngine;
using BradaNo.Tools;

public class RRSummonerTriggerZone : TriggerZone
{
    [Tooltip("When this is checked, road placement will update the transform position")]
    public bool useRoadPlacement;
    [Tooltip("Use this to place an object on the road")]
    public RoadPlacement roadPlacement;
    [Tooltip("The summoner that this triggerzone will trigger.")]
    [SerializeField] private RRSummonerBase summoner;
    [Tooltip("If this is true then only a player will be able to trigger the associated summoner")]
    [SerializeField] private bool playerTriggersOnly = true; //players only by default

    protected override Color GizmoColor { get { return new Color(0.1f, 0.7f, 0.27f, 0.3f); } }

    private void OnTriggerEnter(Collider other)
    {
        if (summoner == null)
        {
            PDLogger.LogWarning(this, "RRSummonerTriggerZone isn't associated with an object spawnwer.");
            return;
        }

        if (playerTriggersOnly)
        {
            // The player check needs a TAGBike on the collider and expects
            // RRActorUnchangingElements on the same object.
            if (other.GetComponent<TAGBike>() != null && other.GetComponent<RRActorUnchangingElements>().actor.IsPlayer)
            {
                summoner.RRActuateSummoner();
            }
        }
        else
        {
            summoner.RRActuateSummoner();
         }
    }

    public virtual void OnValidate()
    {
        // If the road placement is toggled on then just update the transform from it.
        if (useRoadPlacement)
        {
            // Includes inactive parents; the placement is restricted to a mission only when
            // exactly one RRMission is found, otherwise it warns and places anyway.
            var missions = GetComponentsInParent<RRMission>(true);
            if (missions != null && missions.Length == 1)
            {
                roadPlacement.restrictToMission = missions[0];
            }
            else
            {
                Debug.LogWarning("Could not find parent RRMission.");
            }

            roadPlacement.UpdateWorldPlacement(this);

            // Copies the computed road pose onto this transform, so while useRoadPlacement is on,
            // hand edits to the transform are overwritten.
            transform.position = roadPlacement.worldPlacement.position;
            transform.rotation = roadPlacement.worldPlacement.rotation;
        }
    }

    protected override void OnDrawGizmos()
    {
        if (summoner == null)
        {
            return;
        }

        Gizmos.color = new Color(0.057f, 0.67f, 0.010f, 0.3f);
        // Draws a line to every RRParticipant under the summoner, including one on the summoner
        // object itself.
        RRParticipant[] objectsToBeSpawned = summoner.GetComponentsInChildren<RRParticipant>();
        for (int i = 0; i < objectsToBeSpawned.Length; i++)
        {
            Gizmos.DrawLine(transform.position, objectsToBeSpawned[i].transform.position);
        }
        base.OnDrawGizmos();
    }

    /// <summary>
    /// Quick convenience function to snap the trigger zone to the nearest road node.
    /// </summary>
    public void SnapToNearestRoadNode()
    {
        // Turning this on makes the OnValidate call below apply the placement; the search covers
        // the whole main road, from index 0 to the last node.
        useRoadPlacement = true;
        RoadNode[] roadNodes = Manager<RRSceneManager>.Instance.mainRoad.nodes;
        var closestNodeIndex = RRUtility.FindClosestRoadNode(transform.position, roadNodes, 0, roadNodes.Length - 1);
        roadPlacement.nodeIndex = closestNodeIndex;
        OnValidate();
    }
}
