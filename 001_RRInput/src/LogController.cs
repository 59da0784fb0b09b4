/*
 * Deactivates a log once it has fallen from a truck and drifted out of play. A release call starts
 * the coroutine, which polls until no player vehicle is near and the log is off camera, then hides
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LogController : MonoBehaviour {

	private const float DistanceFromPlayersToAutoCull = 60f;
	private const float TimeBeforeFirstAutoCullAttempt = 6f;
	private const float TimeBetweenAutoCullAttempts = 2f;


	public void ReleasedFromLogTruck(){
		StartCoroutine (AutoCullCoroutine ());
	}


	IEnumerator AutoCullCoroutine(){
		yield return new WaitForSeconds (TimeBeforeFirstAutoCullAttempt);

		if (!RRGameMode.IsCurrentPlaythroughInitialized)
			yield break;

		bool bCulled = false;
		// Polls every 2 seconds. Distance is compared squared, so 60 units becomes 3600, and any
		// one player inside that range keeps the log alive for another round.
		while (!bCulled && gameObject != null) {
			bool bCloseToPlayers = false;
			System.Collections.ObjectModel.ReadOnlyCollection<RRPlayer> allPlayers = RRGameMode.Current.Players;
			for (int i = 0; i < allPlayers.Count; i++){
				if ((allPlayers[i].actor.VehicleTransform.position - transform.position).sqrMagnitude < DistanceFromPlayersToAutoCull * DistanceFromPlayersToAutoCull) {
					bCloseToPlayers = true;
					break;
				}
			}

			if (!bCloseToPlayers && RRUtility.IsPointNotOnCamera_Simple(transform.position)) {
				bCulled = true;
				gameObject.SetActive(false);
			}


			yield return new WaitForSeconds (TimeBetweenAutoCullAttempts);

			if (!RRGameMode.IsCurrentPlaythroughInitialized)
				yield break;
		}
	}

}
