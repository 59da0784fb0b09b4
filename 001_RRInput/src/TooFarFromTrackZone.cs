/*
 * When a local player's rider enters this trigger, shows a too-far-from-track message and, after a
 * delay, puts the bike back where it entered the zone. A static per-player flag shared by every
 * zone blocks repeat triggers until the return coroutine clears it. Online, network-controlled
 * riders are ignored, as is the end of race. A put-back request from the pause menu overrides the
 * automatic return.
 */
using System.Collections;
using UnityEngine;

public class TooFarFromTrackZone : TriggerZone
{
    /// <summary>
    /// Indexed by playerIndex and sized for 4 players. It is shared across all zones, so a player
    /// who triggered any zone is ignored by all of them until ReturnToTrack resets that player's
    /// slot.
    /// </summary>
    private static bool[] zoneTriggered = new bool[4] { false, false, false, false };

    [SerializeField] private float timeToWaitBeforeRespawnOnTrack = 3.0f;	/// Contains the time to wait before respawning at this zone.
    private Vector3 entryLocation;	/// Where the rider left the track, to put them back there.

    protected override Color GizmoColor
    {
        get { return new Color(0.1f, 1f, 1f, 0.3f); }
    }

    private void OnTriggerEnter(Collider other) {
        RRActorUnchangingElements ue = other.GetComponent<RRActorUnchangingElements>();
        if (ue != null && ue.actor != null && ue.actor.IsPlayer) {
            RRPlayer p = ue.actor.AssociatedPlayer;
            if (OnlineMultiplayerController.onlineModeOn) {
                if (p.actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK || OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.END_OF_RACE) {
                    return;
                }
            }
            if (p.IsRRActuated && !zoneTriggered[p.playerIndex] && p.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.SPEEDRACER) {
                p.rrHUD.DisplayTooFarFromTrackMessage();
                // Taken from this zone's own bounds, so the respawn lands on the zone edge nearest
                // the rider at the moment of entry.
                entryLocation = GetComponent<Collider>().ClosestPointOnBounds(other.transform.position);
                StartCoroutine(ReturnToTrack(ue.myBikeScript.ActorController.AssociatedActor.AssociatedPlayer));
                zoneTriggered[p.playerIndex] = true;
            }
        }
    }
    private IEnumerator ReturnToTrack(RRPlayer player) {
        if (player != null && player.actor != null) {
            yield return new WaitForSeconds(timeToWaitBeforeRespawnOnTrack);
            // Online at the start of a race, the wait ends with only the flag cleared, and no
            // respawn happens.
            if (OnlineMultiplayerController.onlineModeOn && OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.START_OF_RACE) {
                zoneTriggered[player.playerIndex] = false;
                yield break;
            } else {
                if (player.actor.IsParticipantRRActuated) {
                    // A put-back requested through the pause menu is consumed here, and the
                    // automatic respawn is skipped.
                    if (PauseMenu.PutMeBackOnTheTrackHasBeenClicked) {
                        PauseMenu.PutMeBackOnTheTrackHasBeenClicked = false;
                        zoneTriggered[player.playerIndex] = false;
                        yield break;
                    } else {
                        player.actor.Bike.PutThisBikerBackOnTheTrack(false, entryLocation);
                        zoneTriggered[player.playerIndex] = false;
                    }
                }
                else {
                    PauseMenu.PutMeBackOnTheTrackHasBeenClicked = false;
                    zoneTriggered[player.playerIndex] = false;
                }
            }
        }
    }
}
