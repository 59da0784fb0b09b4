/*
 * Reacts to a bullet hit on a practice target when run as a coroutine. The hit sound plays every
 * time, but only a hit while the target is not already marked grants 20 nitro and stops any
 * MovingPracticeTargetScript. Such a hit also shows the billboard for TimeBeforeBillBoardReset
 * seconds before clearing the mark.
 */
using UnityEngine;
using System.Collections;

public class PracticeTargetScript : MonoBehaviour
{

	public bool DidTargetHit { get; private set;}
	public GameObject TargetHitBillboard;
	public AudioClip TargetHitSound;
	public AudioSource TargetHitSoundSource;
	public float TimeBeforeBillBoardReset = 50;

	public IEnumerator BulletHit (Vector3 spotOnTargetHit, PlayerStats playerStats)
	{

		TargetHitSoundSource.Play ();

		// Later hits during the billboard time only play the sound.
		if (DidTargetHit) {

		}

		else
		{

			playerStats.AddToNitro(20f);

			if (GetComponent<MovingPracticeTargetScript> ()) {
			
				GetComponent<MovingPracticeTargetScript> ().TargetShot ();


			}

			DidTargetHit = true;



			TargetHitBillboard.SetActive (true);

			yield return new WaitForSeconds (TimeBeforeBillBoardReset);


			TargetHitBillboard.SetActive (false);

			DidTargetHit = false;
		}

	}





}
