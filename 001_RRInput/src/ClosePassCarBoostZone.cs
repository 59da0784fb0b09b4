/*
 * Awards nitro to a player's bike when it leaves this trigger while still riding, then shows a
 * popup and plays the pickup sound. Online, bikes controlled over the network and bikes that have
 * finished the race get nothing, and the close pass is recorded in the local online stats before
 * the award. The HANS profile gets a flat 2; every other profile gets NitroToAward.
 */
using BradaNo.Tools;
using UnityEngine;

public class ClosePassCarBoostZone : MonoBehaviour
{
	private float NitroToAward
	{
		get
		{
			if (OnlineMultiplayerController.onlineModeOn)
			{
				// Online, the base award is scaled by the class nitro gain and floored, then
				// multiplied by 1 + position / 9 and floored again. For example, base 12 with gain
				// 1 at position 3 gives 12 × 4/3 = 16.
				float baseNitroAward = Mathf.Floor((float)Manager<RROverseer>.Instance.GeneralData.OnlineNitroAwardForClosePassZone * (float)OnlineMultiplayerController.Instance.localActorOnThisComputer.RiderAttributes.onlineClassBonuses.nitroGain);
				float syncRacePosition = (float)OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.syncRacePosition;
				float racePositionMultiplier = 1f + syncRacePosition / 9f;
				float nitroAward = baseNitroAward * racePositionMultiplier;
				nitroAward = (float)Mathf.FloorToInt(nitroAward);
				return nitroAward;
			}
			return (float)Manager<RROverseer>.Instance.GeneralData.NitroAwardForClosePassZone;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		// The bike is looked up on the collider's attached Rigidbody, so a collider without one is
		// ignored.
		if (other.attachedRigidbody != null)
		{
			RRBike bike = other.attachedRigidbody.GetComponent<RRBike>();
			if (bike != null && bike.AssociatedActor.IsPlayer && !bike.IsKnockedOffBike)
			{
				if (OnlineMultiplayerController.onlineModeOn)
				{
					if (bike.AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
					{
						return;
					}
					if (bike.AssociatedActor.myMultiplayerActorControllerScript.syncFinishedRace)
					{
						return;
					}
					OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.localPlayerOnlineStats.CallCmdAddCloseCarPass();
				}
				// IsPlayer was already checked above, so only the profile decides between the flat
				// award and the calculated one.
				if (bike.AssociatedActor.IsPlayer && bike.AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.HANS)
				{
					((PlayerStats)bike.AssociatedActor.actorStats).AddToNitro(2f);
					PopupNumberCanvas.CreateNewPopup(bike.AssociatedActor.VehicleTransform.TransformPoint(new Vector3(0.2f, 1.125f, 0f)), bike.AssociatedActor, "Close call! +2", PopupNumberCanvas.nitroPopupColor, false, 0f);
				}
				else
				{
					((PlayerStats)bike.AssociatedActor.actorStats).AddToNitro(this.NitroToAward);
					PopupNumberCanvas.CreateNewPopup(bike.AssociatedActor.VehicleTransform.TransformPoint(new Vector3(0.2f, 1.125f, 0f)), bike.AssociatedActor, "Close call! +" + this.NitroToAward, PopupNumberCanvas.nitroPopupColor, false, 0f);
				}
				Manager<RROverseer>.Instance.nitroPickupAudio.Play();
			}
		}
	}
}
