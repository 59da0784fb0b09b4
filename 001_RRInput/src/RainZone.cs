/*
 * Offline, swaps a player's camera rain for this zone's own rain object while they ride through
 * it. A static per-player counter, indexed by player index, tracks how many rain zones a moving
 * player is in. When the last one is left, camera rain comes back and this zone's rain switches
 * off after 1.5 seconds. While the player is inside, the zone's rain is hidden if the camera stops
 * using rain.
 */
using System.Collections;
using UnityEngine;

public class RainZone : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if (OnlineMultiplayerController.onlineModeOn)
		{
			return;
		}
		RRBike bike = collider.GetComponent<RRBike>();
		if (bike != null && bike.IsRRBikeRRActuated && bike.AssociatedActor.IsPlayer)
		{
			RRPlayer associatedPlayer = bike.AssociatedActor.AssociatedPlayer;
			RRCamera rrcamera = associatedPlayer.rrCamera;
			if (rrcamera.Settings.usingRain)
			{
				// Only moving entries are counted, but exit decrements only while the count is
				// above zero, so it never goes negative.
				if (bike.AssociatedActor.CurrentForwardSpeed > 0f)
				{
					RainZone.zoneCount[associatedPlayer.playerIndex]++;
				}
				if (rrcamera.RainParticleSys != null)
				{
					rrcamera.RainParticleSys.SetActive(false);
				}
				this.myRain.gameObject.SetActive(true);
			}
		}
	}

	private void OnTriggerStay(Collider collider)
	{
		if (OnlineMultiplayerController.onlineModeOn)
		{
			return;
		}
		RRBike bike = collider.GetComponent<RRBike>();
		if (bike != null && bike.IsRRBikeRRActuated && bike.AssociatedActor.IsPlayer)
		{
			RRPlayer associatedPlayer = bike.AssociatedActor.AssociatedPlayer;
			RRCamera rrcamera = associatedPlayer.rrCamera;
			if (!rrcamera.Settings.usingRain)
			{
				this.myRain.gameObject.SetActive(false);
			}
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if (OnlineMultiplayerController.onlineModeOn)
		{
			return;
		}
		RRBike bike = collider.GetComponent<RRBike>();
		if (bike != null && bike.AssociatedActor.IsPlayer && bike.IsRRBikeRRActuated)
		{
			RRPlayer associatedPlayer = bike.AssociatedActor.AssociatedPlayer;
			RRCamera rrcamera = associatedPlayer.rrCamera;
			if (rrcamera.Settings.usingRain)
			{
				if (RainZone.zoneCount[associatedPlayer.playerIndex] > 0)
				{
					RainZone.zoneCount[associatedPlayer.playerIndex]--;
				}
				// A count already at 0, for example after an entry made while stopped, still
				// restores camera rain on exit.
				if (RainZone.zoneCount[associatedPlayer.playerIndex] == 0)
				{
					if (rrcamera.RainParticleSys != null)
					{
						rrcamera.RainParticleSys.SetActive(true);
					}
					base.StartCoroutine(this.DeactivateRain());
				}
			}
		}
	}

	private IEnumerator DeactivateRain()
	{
		yield return new WaitForSeconds(1.5f);
		this.myRain.gameObject.SetActive(false);
		yield break;
	}

	[SerializeField]
	private GameObject myRain;

	/// <summary>
	/// Four slots indexed by playerIndex, so indices run from 0 to 3.
	/// </summary>
	private static int[] zoneCount = new int[4];
}
