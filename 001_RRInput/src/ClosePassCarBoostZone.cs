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
				float num = Mathf.Floor((float)Manager<RROverseer>.Instance.GeneralData.OnlineNitroAwardForClosePassZone * (float)OnlineMultiplayerController.Instance.localActorOnThisComputer.RiderAttributes.onlineClassBonuses.nitroGain);
				float syncRacePosition = (float)OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.syncRacePosition;
				float num2 = 1f + syncRacePosition / 9f;
				float num3 = num * num2;
				num3 = (float)Mathf.FloorToInt(num3);
				return num3;
			}
			return (float)Manager<RROverseer>.Instance.GeneralData.NitroAwardForClosePassZone;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.attachedRigidbody != null)
		{
			RRBike component = other.attachedRigidbody.GetComponent<RRBike>();
			if (component != null && component.AssociatedActor.IsPlayer && !component.IsKnockedOffBike)
			{
				if (OnlineMultiplayerController.onlineModeOn)
				{
					if (component.AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
					{
						return;
					}
					if (component.AssociatedActor.myMultiplayerActorControllerScript.syncFinishedRace)
					{
						return;
					}
					OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.localPlayerOnlineStats.CallCmdAddCloseCarPass();
				}
				if (component.AssociatedActor.IsPlayer && component.AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.HANS)
				{
					((PlayerStats)component.AssociatedActor.actorStats).AddToNitro(2f);
					PopupNumberCanvas.CreateNewPopup(component.AssociatedActor.VehicleTransform.TransformPoint(new Vector3(0.2f, 1.125f, 0f)), component.AssociatedActor, "Close call! +2", PopupNumberCanvas.nitroPopupColor, false, 0f);
				}
				else
				{
					((PlayerStats)component.AssociatedActor.actorStats).AddToNitro(this.NitroToAward);
					PopupNumberCanvas.CreateNewPopup(component.AssociatedActor.VehicleTransform.TransformPoint(new Vector3(0.2f, 1.125f, 0f)), component.AssociatedActor, "Close call! +" + this.NitroToAward, PopupNumberCanvas.nitroPopupColor, false, 0f);
				}
				Manager<RROverseer>.Instance.nitroPickupAudio.Play();
			}
		}
	}
}
