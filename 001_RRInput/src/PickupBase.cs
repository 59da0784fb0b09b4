/*
 * Places a collectible on a road node in the editor and, at runtime, hands its resource to a
 * player whose bike enters its trigger. Editor placement runs from SnapToNearestRoadNode into
 * OnValidate, which recomputes the world pose from roadPlacement and lifts it by
 * RoadPlacementOffset. On pickup, sound and VFX play if assigned, then GiveResourceToPlayer runs;
 * subclasses can override it and the eligibility check. The base reward only hides root and the
 * collider for a delay, then restores both.
 */
using UnityEngine;
using System.Collections;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;

public partial class PickupBase : MonoBehaviour
{
    [PDHeader("Road Placement")]
    [Tooltip("When this is checked, road placement will update the transform position")]
    [SerializeField] protected bool useRoadPlacement;
    [Tooltip("Use this to place an object on the road")]
    [SerializeField] protected RoadPlacement roadPlacement;
    [SerializeField] protected AudioSource pickupSound;
    [SerializeField] protected GameObject pickupVFX;
	[SerializeField] protected GameObject root;

	public PickupBase()
	{
		// Default lift of two units above the road surface, added to the placed position in
		// OnValidate.
		RoadPlacementOffset = Vector3.up * 2f;
	}

	[UnityEngine.ContextMenu("Snap To Nearest Road Node")]
	protected virtual void SnapToNearestRoadNode()
	{
		useRoadPlacement = true;

		// Falls back to the scene's main road when no target road is set; the road and its guid
		// are then stored below, so later validation uses the same road.
		RoadData road = roadPlacement.targetRoad ?? RRSceneManager.Instance.mainRoad;
		RoadNode[] nodes = road.nodes;
		// Searches the whole node range, from index 0 to Length - 1.
		int index = RRUtility.FindClosestRoadNode(transform.position, nodes, 0, nodes.Length - 1);
		roadPlacement.nodeIndex = index;

		if (roadPlacement.targetRoad == null)
		{
			roadPlacement.targetRoad = road;
			roadPlacement.roadGUID = road.guid;
		}

		// Calls OnValidate directly so the transform moves as soon as the snap is done.
		OnValidate();
	}

	private void OnValidate()
    {
        if (useRoadPlacement)
        {
			roadPlacement.hideLanes = false;

			// Restrict pick-ups to the mission in which they're placed
			var missions = GetComponentsInParent<RRMission>(true);
			// Only a single enclosing mission is recorded; with none or several, restrictToMission
			// keeps its earlier value.
			if (missions != null && missions.Length == 1)
            {
				roadPlacement.restrictToMission = missions[0];
            }

			roadPlacement.UpdateWorldPlacement(this);

            transform.position = roadPlacement.worldPlacement.position + RoadPlacementOffset;
            transform.rotation = roadPlacement.worldPlacement.rotation;
        }
    }

    public virtual void OnDrawGizmosSelected()
    {
    }

    void OnTriggerEnter(Collider collider)
    {
        RRBike bike = collider.GetComponent<RRBike>();

        if (bike != null)
        {
            RRPlayer player = bike.AssociatedActor.AssociatedPlayer;

            if(player != null)
            {
                // Online, AI bikes and network-controlled actors are skipped, so only locally
                // controlled players collect; the eligibility check below runs only offline.
                if (OnlineMultiplayerController.onlineModeOn)
                {
                    if (bike.AssociatedActor.IsOnlineAI)
                    {
                        return;
                    }

                    if(player.actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
                    {
                        return;
                    }
                }

                if (OnlineMultiplayerController.onlineModeOn == false)
                {
                    if(CheckIfPlayerIsEligibleForResource(player) == false)
                    {
                        return;
                    }
                }

                if(pickupSound != null)
                {
					pickupSound.Play();
                }
                else
				{
					PDLogger.LogWarningFormat(this, "Pickup sound not assigned.\nPickup: '{0}'", this.name);
                }

                if(pickupVFX != null)
                {
                    player.actor.SpawnProvidedPickupParticleEffect(pickupVFX);
                }
                else
				{
					PDLogger.LogWarningFormat(this, "Pickup VFX not assigned.\nPickup: '{0}'", this.name);
                }

                // Runs whether or not the sound and VFX were assigned, since missing ones only log
                // a warning.
                GiveResourceToPlayer(player);
				
            }


        }
    }

	protected virtual bool CheckIfPlayerIsEligibleForResource(RRPlayer player)
	{
		return true;
	}

	protected virtual void GiveResourceToPlayer(RRPlayer player)
	{
		StartCoroutine (EnableDisableCoroutine ());
	}

	public RoadPlacement RoadPlacement { get { return roadPlacement; } }
	public AudioSource PickupSoundSource { get { return pickupSound; } }
	public bool UsePlacement { get { return useRoadPlacement; } }

	protected IEnumerator EnableDisableCoroutine()
    {
		root.SetActive (false);
		GetComponent<Collider> ().enabled = false;
		// Respawn delay is 4 seconds, or 2.5 seconds for a weapon pickup in online mode.
		float timeToWait = 4f;

		if(OnlineMultiplayerController.onlineModeOn)
        {
			if(gameObject.GetComponent<WeaponPickup>() != null)
            {
				timeToWait = 2.5f;
            }

        }

		yield return new WaitForSeconds (timeToWait);

		GetComponent<Collider> ().enabled = true;
		root.SetActive (true);

    }

}
